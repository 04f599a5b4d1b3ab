/*
 * Fills a drop-down with every MAC_PIB value, shown by its Print.Enum name and tagged with the
 * value. Request sends a Request_MAC_PIB for the chosen one through the script and writes the
 * MAC_PIB_Reply text, or the timeout message, into the reply box.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using Scripts;

namespace User_Scripts
{
    /// <summary>
    /// Requests the PRIME MAC PIB chosen and shows the PLC's reply.
    /// </summary>
    public class Request_PRIME_MAC_PIB : ApplicationForm
    {
        private PLC_Script _Script;

        public Request_PRIME_MAC_PIB(PLC_Script script)
        {
            _Script = script;
            InitializeComponent();
            foreach (MAC_PIB pib in Enum.GetValues(typeof(MAC_PIB)))
            {
                comboBox_PIB.Items.Add(new ItemWithTag(Print.Enum(pib), pib));
            }
            // Selecting the first item means a click always has a selection to cast.
            comboBox_PIB.SelectedIndex = 0;
        }

        private void button_Request_Click(object sender, EventArgs e)
        {
            Request_MAC_PIB request = new Request_MAC_PIB();
            request.AttributeIds.Add((MAC_PIB)((ItemWithTag)comboBox_PIB.SelectedItem).Tag);
            // The send and the wait run on the window's thread, which waits until the reply or the
            // timeout.
            _Script.SendMessage(request);
            try
            {
                // A lone "\r" becomes "\r\n", so the multiline box breaks lines.
                textBox_Reply.Text = _Script.WaitForResponse(request.Id, typeof(MAC_PIB_Reply)).ToString().Replace("\r\n", "\r").Replace("\r", "\r\n");
            }
            catch (MessageTimeOutException ex)
            {
                textBox_Reply.Text = ex.Message;
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.comboBox_PIB = new System.Windows.Forms.ComboBox();
            this.button_Request = new System.Windows.Forms.Button();
            this.textBox_Reply = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // comboBox_PIB
            // 
            this.comboBox_PIB.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBox_PIB.Location = new System.Drawing.Point(12, 12);
            this.comboBox_PIB.Name = "comboBox_PIB";
            this.comboBox_PIB.Size = new System.Drawing.Size(300, 21);
            // 
            // button_Request
            // 
            this.button_Request.Location = new System.Drawing.Point(320, 10);
            this.button_Request.Name = "button_Request";
            this.button_Request.Size = new System.Drawing.Size(100, 25);
            this.button_Request.Text = "Request";
            this.button_Request.Click += new System.EventHandler(this.button_Request_Click);
            // 
            // textBox_Reply
            // 
            this.textBox_Reply.Location = new System.Drawing.Point(12, 42);
            this.textBox_Reply.Multiline = true;
            this.textBox_Reply.Name = "textBox_Reply";
            this.textBox_Reply.ReadOnly = true;
            this.textBox_Reply.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Reply.Size = new System.Drawing.Size(408, 200);
            // 
            // Request_PRIME_MAC_PIB
            // 
            this.AcceptButton = this.button_Request;
            this.ClientSize = new System.Drawing.Size(432, 254);
            this.Controls.Add(this.comboBox_PIB);
            this.Controls.Add(this.button_Request);
            this.Controls.Add(this.textBox_Reply);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "Request_PRIME_MAC_PIB";
            this.Text = "Request MAC PIB";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.ComboBox comboBox_PIB;
        private System.Windows.Forms.Button button_Request;
        private System.Windows.Forms.TextBox textBox_Reply;
    }
}
