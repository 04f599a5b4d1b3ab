/*
 * Shows a small form for reading and writing two MAC PIBs, the SAR segment size and the control
 * packet priority. On opening, a background thread queries each PIB in turn and puts the first
 * value of each reply into its text box. The button writes both text boxes back as 16-bit values
 * with Set_MAC_PIB messages, then starts the same read thread to show what the device now holds.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using static System_GUI.Basic;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    public class Set_SAR_and_MAC_Priority_PIB : ApplicationForm
    {
        private Label label1;
        private Label label2;
        private TextBox textBox1;
        private TextBox textBox2;
        private Button button_SetPIB;

        #region Component Designer generated code

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Dispose
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the designer container only when called from Dispose rather than a
            // finalizer, and only if one exists.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Constructor
        public Set_SAR_and_MAC_Priority_PIB()
        {
            InitializeComponent();
            // The PIB reads block on WaitForResponse, so they run off the UI thread to keep the
            // form responsive while it opens.
            new Thread(new ThreadStart(() => Get_PIB_Values()))
            {
                IsBackground = true,
                Name = "Get PIB Values Thread"
            }.Start();
        }
        #endregion

        #region Events 

        private void Get_PIB_Values()
        {
            Request_MAC_PIB info = new Request_MAC_PIB();
            info.AttributeIds.Add(MAC_PIB.SAR_Size);
            try
            {
                BasicForm._sendQueue.QueueMessage(info);
                // A reply of another type casts to null and leaves the box as it was.
                MAC_PIB_Reply reply = BasicForm.WaitForResponse(info.Id) as MAC_PIB_Reply;
                // The Count check guards the [0] index when a reply carries no TLVs.
                if (reply != null && reply.TLV_List.Count > 0)
                {
                    SetText(textBox1, reply.TLV_List[0].ConvertToString());
                }
            }
            catch (MessageTimeOutException)
            {
                MessageBox.Show(String.Format("Message timed out: {0}", Print.Enum(MAC_PIB.SAR_Size)), "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Clearing lets the same request object carry only Control_Packet_Priority, and this
            // second read runs even if the first one timed out.
            info.AttributeIds.Clear();

            info.AttributeIds.Add(MAC_PIB.Control_Packet_Priority);
            try
            {
                BasicForm._sendQueue.QueueMessage(info);
                MAC_PIB_Reply reply = BasicForm.WaitForResponse(info.Id) as MAC_PIB_Reply;
                if (reply != null && reply.TLV_List.Count > 0)
                {
                    SetText(textBox2, reply.TLV_List[0].ConvertToString());
                }
            }
            catch (MessageTimeOutException)
            {
                MessageBox.Show(String.Format("Message timed out: {0}", Print.Enum(MAC_PIB.Control_Packet_Priority)), "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void button_SetPIB_Click(object sender, EventArgs e)
        {
            Set_MAC_PIB SetPibMessage = new Set_MAC_PIB();
            
            MAC_PIB_TLV tlv = new MAC_PIB_TLV();
            tlv.PIB = MAC_PIB.SAR_Size;
            // Length 2 matches the two bytes GetBytes returns for a UInt16; their order follows
            // the machine's byte order, so 512 becomes 0x00 0x02 on a little-endian host.
            tlv.Length = 2;
            tlv.Value = BitConverter.GetBytes((UInt16)ParseTextBox(textBox1));
            SetPibMessage.MAC_TLV_List.Add(tlv);

            BasicForm._sendQueue.QueueMessage(SetPibMessage);
            // This click handler runs on the UI thread, so each 250 ms pause freezes the form.
            Thread.Sleep(250);

            // The same TLV, already in MAC_TLV_List, is changed in place, so the second message
            // holds one TLV for Control_Packet_Priority and keeps Length 2.
            tlv.PIB = MAC_PIB.Control_Packet_Priority;
            tlv.Value = BitConverter.GetBytes((UInt16)ParseTextBox(textBox2));

            BasicForm._sendQueue.QueueMessage(SetPibMessage);
            Thread.Sleep(250);

            // check out the new values
            new Thread(new ThreadStart(() => Get_PIB_Values()))
            {
                IsBackground = true,
                Name = "Get PIB Values Thread"
            }.Start();
        }
        #endregion Events

        #region InitializeComponent

        private void InitializeComponent()
        {
            this.label1 = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox1 = new System.Windows.Forms.TextBox();
            this.textBox2 = new System.Windows.Forms.TextBox();
            this.button_SetPIB = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(70, 17);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(141, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "SAR Segment Size (0x8001)";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(70, 52);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(181, 13);
            this.label2.TabIndex = 1;
            this.label2.Text = "MAC Control Packet Priority (0x8002)";
            // 
            // textBox1
            // 
            this.textBox1.Location = new System.Drawing.Point(268, 13);
            this.textBox1.Name = "textBox1";
            this.textBox1.Size = new System.Drawing.Size(65, 20);
            this.textBox1.TabIndex = 2;
            // 
            // textBox2
            // 
            this.textBox2.Location = new System.Drawing.Point(268, 48);
            this.textBox2.Name = "textBox2";
            this.textBox2.Size = new System.Drawing.Size(65, 20);
            this.textBox2.TabIndex = 3;
            // 
            // button_SetPIB
            // 
            this.button_SetPIB.Location = new System.Drawing.Point(73, 96);
            this.button_SetPIB.Name = "button_SetPIB";
            this.button_SetPIB.Size = new System.Drawing.Size(259, 23);
            this.button_SetPIB.TabIndex = 4;
            this.button_SetPIB.Text = "Set PIBs";
            this.button_SetPIB.UseVisualStyleBackColor = true;
            this.button_SetPIB.Click += new System.EventHandler(this.button_SetPIB_Click);
            // 
            // Set_SAR_and_MAC_Priority_PIB
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(429, 138);
            this.Controls.Add(this.button_SetPIB);
            this.Controls.Add(this.textBox2);
            this.Controls.Add(this.textBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label1);
            this.Name = "Set_SAR_and_MAC_Priority_PIB";
            this.Text = "Set SAR Segment Size and MAC Control Packet Priority";
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion
    }

}
