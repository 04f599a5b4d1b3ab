/*
 * Form that shows the PLC's vendor and product IDs and writes new ones. The constructor starts a
 * background thread that sends a vendor/product info request and waits for the reply with the same
 * header id. It then fills both text boxes. Apply builds a Set_Vendor_Product_Id message from the
 * boxes and sends it on another thread. That thread waits for a status reply and then repeats the
 * info request, so the boxes show what the PLC holds afterwards. All messaging goes through the
 * script passed in.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using Scripts;
using System.Threading;
using System.Text;

namespace User_Scripts
{
    public partial class SetVendorProductId : ApplicationForm
    {
        #region Members
        #region Private Members
        /// <summary>
        /// Used by both worker threads to send messages and wait for replies, so it must be
        /// non-null.
        /// </summary>
        private PLC_Script _Script;
        #endregion
        #endregion

        #region Methods
        #region Public Methods
        #region Delegates
        #endregion
        #endregion

        #region Constructor

        public SetVendorProductId(PLC_Script script)
        {
            _Script = script;

            InitializeComponent();
            this.ValidateNumericTextBox(textBox_VendorId, true);

            // Started after InitializeComponent so the text boxes exist when the reply is written
            // into them.
            Thread vendorProdIdThread = new Thread(() => RequestSysInfo());
            vendorProdIdThread.Name = "Requesting Sys Info Thread";
            vendorProdIdThread.IsBackground = true;
            vendorProdIdThread.Start();
        }

        #endregion

        #region Private Methods
        #region Delegates
        #endregion
        #endregion

        private void RequestSysInfo()
        {
            Get_Info_Request giq = new Get_Info_Request();
            giq.TLV_Id = Get_Info_TLV_Id.Vendor_Product_TLV;
            _Script.SendMessage(giq);
            try
            {
                // A reply of another type becomes null through "as", and the boxes are left
                // unchanged.
                Get_VendorProductId vpi = _Script.WaitForResponse(giq.Header.Id) as Get_VendorProductId;
                if (vpi != null)
                {
                    this.SetText(textBox_VendorId, vpi.VendorId);
                    string str = Encoding.ASCII.GetString(vpi.ProductId.Data);
                    // The product ID buffer is padded with NULs, which are trimmed: "ABC\0\0"
                    // shows as "ABC".
                    string prodid = str.TrimEnd(new char[] { '\0' });
                    this.SetText(textBox_ProductId, prodid);
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve Vendor and Product Ids", "No Vendor/Product Ids", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, "No Vendor/Product Ids", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        #region Event Handlers

        private void button_Apply_Click(object sender, EventArgs e)
        {
            // The parsed value is narrowed to 16 bits by the cast.
            UInt16 vendorId = (UInt16)ParseTextBox(textBox_VendorId);

            // ASCII encoding. The designer limits this box to 15 characters.
            ByteArray productId = new ByteArray(Encoding.ASCII.GetBytes(textBox_ProductId.Text));


            Set_Vendor_Product_Id svpi = new Set_Vendor_Product_Id();
            svpi.VendorId = vendorId;
            // Copies only as many bytes as the text encoded into the start of the message's
            // product buffer.
            Buffer.BlockCopy(productId, 0, svpi.ProductId, 0, productId.Length);

            // Runs on a worker so the form stays responsive while it waits for the status reply.
            Thread setVendorThread = new Thread(() => SetVendor(svpi));
            setVendorThread.Name = "Set Vendor and Product Id Thread";
            setVendorThread.IsBackground = true;
            setVendorThread.Start(); 
        }

        private void SetVendor(Set_Vendor_Product_Id svpi)
        {
            try
            {
                 
                _Script.SendMessage(svpi);
                Status_Reply status = _Script.WaitForResponse(svpi.Header.Id) as Status_Reply;
                // A missing reply or any non-Success status shows a notice, but the flow still
                // continues.
                if (status == null || status.Status != PLC_Message_Library.StatusCode.Success)
                {
                    this.ShowMessage("The PLC software version does not support the Vendor/Product Id Message", "Unable to set the Vendor/Product Ids", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                // Re-reads on this same worker thread, so the boxes show the PLC's values whether
                // or not the set took effect.
                RequestSysInfo();
            }
            catch (MessageTimeOutException)
            {
                // A timeout from sending, from the status wait or from the re-read lands here.
                ShowMessage("Unable to set the Vendor and Product Ids", "Unable to set the Vendor/Product Ids", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
            catch (Exception ex)
            {
                ShowMessage(ex.Message, "Unable to set the Vendor/Product Ids", MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion


    }
}
#endregion
