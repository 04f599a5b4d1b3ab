using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using Scripts;
using System.Text;

namespace User_Scripts
{
    public partial class Set_PSK_Dialog : ApplicationForm
    {
        #region Members
        #region Private Members
        /// <summary>
        /// Supplies the send queue through which the PIB message is sent.
        /// </summary>
        private PLC_Script _Script;
        #endregion
        #endregion

        #region Methods
        #region Public Methods
        /// <summary>
        /// The key PIB the dialog sets.
        /// </summary>
        protected virtual PIB KeyPIB
        {
            // Defaults to ADP_PSK. A subclass can override this to run the same flow for another
            // key PIB.
            get { return G3_MAC_PIB.ADP_PSK; }
        }
        #endregion

        #region Constructor
        /// <summary>
        /// Takes the script whose send queue receives the key message.
        /// </summary>
        public Set_PSK_Dialog(PLC_Script script)
        {
            _Script = script;
            InitializeComponent();
        }
        #endregion

        #region Private Methods
        #region Event Handlers
        /// <summary>
        /// Builds a G3 MAC PIB TLV holding a 16-byte key and queues a Set_G3_MAC_PIB message.
        /// Invalid input shows a message box and sends nothing.
        /// </summary>
        private void button_Send_PSK_Click(object sender, EventArgs e)
        {
            G3_MAC_PIB_TLV pib = new PLC_Host_Message_Library.G3_MAC_PIB_TLV();
            pib.PIB = KeyPIB.ID;
            pib.Index = 0;
            // This is the length of the key PIB
            pib.Length = (UInt16)KeyPIB.ArraySize;

            bool Validated = true;
            // Trimmed and lower-cased only to detect the "0x" prefix and to parse as hex.
            string PSK = textBox_PSK.Text.Trim().ToLower();
            if (PSK.StartsWith("0x"))
            {
                try
                {
                    // Any parse exception is reported as invalid hex below. The default box text
                    // holds 16 byte values.
                    ByteArray val = new ByteArray(PSK, ' ');
                    if (val.Length != 16)
                    {
                        Validated = false;
                        MessageBox.Show(this, "Invalid number of hex digits, must have 16 digits", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    }
                    else
                    {
                        // Rewrites the box in ByteArray's own format.
                        textBox_PSK.Text = val.ToString();
                        pib.Value = val.Data;
                    }
                }
                catch (Exception)
                {
                    Validated = false;
                    MessageBox.Show(this, "Invalid hex digits, must have 16 digits", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }

            }
            else
            {
                // The ASCII branch checks the original, untrimmed text, so spaces count toward the
                // 16. "ABCDEFGHIJKLMNOP" passes and gives 16 bytes.
                if (textBox_PSK.Text.Length != 16)
                {
                    Validated = false;
                    MessageBox.Show(this, "Invalid PSK, must have 16 characters", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                }
                else
                {
                    pib.Value = Encoding.ASCII.GetBytes(textBox_PSK.Text.ToString());
                }
            }

            if (Validated)
            {
                Set_G3_MAC_PIB setMACPIB = new Set_G3_MAC_PIB();
                setMACPIB.G3_MAC_TLV = pib;
                // Queued without waiting for any reply, so success is not confirmed here.
                _Script.SendMessageQueue.QueueMessage(setMACPIB);
            }
        }
        #endregion
        #endregion
        #endregion
    }
}
