/*
 * Parses hex bytes typed into the box and queues them as one byte array on the main window's send
 * queue. It then logs them as spaced uppercase hex. Nothing is sent unless every token parses.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using BF = System_GUI.Basic.BasicForm;

namespace User_Scripts
{
    /// <summary>
    /// Sends the bytes typed (hex, separated by spaces, commas or colons) to the PLC as they are,
    /// through the main window's send queue; whatever they decode to is logged like any message.
    /// </summary>
    public class SendRawDataDialog : ApplicationForm
    {
        public SendRawDataDialog()
        {
            InitializeComponent();
        }

        private void button_Send_Click(object sender, EventArgs e)
        {
            // "0x" is removed anywhere after lowercasing, then the text is split on separators.
            // For example, "0x01, 0xAB:ff" gives "01", "ab" and "ff".
            string[] values = textBox_Data.Text.ToLower().Replace("0x", "").Split(new char[] { ' ', ',', ':', '\r', '\n', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            if (values.Length == 0)
            {
                ShowMessage("Enter the bytes to send", "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                return;
            }
            byte[] data = new byte[values.Length];
            for (int i = 0; i < values.Length; i++)
            {
                try
                {
                    // Base-16 parsing rejects tokens over ff, such as "100", as well as non-hex
                    // characters.
                    data[i] = Convert.ToByte(values[i], 16);
                }
                catch (Exception)
                {
                    ShowMessage("Invalid hex byte: " + values[i], "Invalid Input", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                    // Returning here leaves data unsent, even if earlier tokens parsed.
                    return;
                }
            }
            // The bytes are queued as they are, with nothing added around them.
            BF._sendQueue.QueueMessage(data);
            // BitConverter gives "01-AB-FF", which is logged as "01 AB FF".
            BF._logQueue.QueueMessage("Raw data sent: " + BitConverter.ToString(data).Replace("-", " "));
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label_Data = new System.Windows.Forms.Label();
            this.textBox_Data = new System.Windows.Forms.TextBox();
            this.button_Send = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_Data
            // 
            this.label_Data.AutoSize = true;
            this.label_Data.Location = new System.Drawing.Point(12, 9);
            this.label_Data.Name = "label_Data";
            this.label_Data.Text = "Enter the bytes in hex, i.e. \"0x01 02 ab\"";
            // 
            // textBox_Data
            // 
            this.textBox_Data.Location = new System.Drawing.Point(12, 28);
            this.textBox_Data.Multiline = true;
            this.textBox_Data.Name = "textBox_Data";
            this.textBox_Data.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Data.Size = new System.Drawing.Size(400, 120);
            // 
            // button_Send
            // 
            this.button_Send.Location = new System.Drawing.Point(12, 156);
            this.button_Send.Name = "button_Send";
            this.button_Send.Size = new System.Drawing.Size(400, 25);
            this.button_Send.Text = "Send";
            this.button_Send.Click += new System.EventHandler(this.button_Send_Click);
            // 
            // SendRawDataDialog
            // 
            this.ClientSize = new System.Drawing.Size(424, 191);
            this.Controls.Add(this.label_Data);
            this.Controls.Add(this.textBox_Data);
            this.Controls.Add(this.button_Send);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "SendRawDataDialog";
            this.Text = "Send Raw Data";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_Data;
        private System.Windows.Forms.TextBox textBox_Data;
        private System.Windows.Forms.Button button_Send;
    }
}
