/*
 * Each request turns link quality reports on, queues the control message on BasicForm's send
 * queue, blocks until the first report arrives, fills the three text boxes from it and then turns
 * reports off again. The constructor makes one such request with no catch, while the button makes
 * another and shows a timeout in a message box.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts.UserScriptDialogs
{
    /// <summary>
    /// Asks the PLC for one link quality report (reports on at a 1 second interval until the first
    /// arrives, then off again) and shows its RSSI and SNR and the whole report. Opening it throws
    /// MessageTimeOutException when no report comes.
    /// </summary>
    public class RSSI_Dialog : ApplicationForm
    {
        public RSSI_Dialog()
        {
            InitializeComponent();
            RequestReport();
        }

        private void RequestReport()
        {
            Link_Quality_Control control = new Link_Quality_Control();
            control.ControlMask = LinkQualityControlMask.Enable_Link_Quality_Report;
            control.ReportInterval = 1;
            BasicForm._sendQueue.QueueMessage(control);
            try
            {
                Link_Quality_Report report = (Link_Quality_Report)BasicForm.WaitForResponse(new Link_Quality_Report().Id, typeof(Link_Quality_Report));
                textBox_RSSI.Text = Print.Enum(report.RSSI);
                textBox_SNR.Text = Print.Enum(report.SNR);
                // First makes every CRLF a lone CR, then turns each CR into CRLF, so "a\r\nb\rc"
                // becomes "a\r\nb\r\nc" with no doubled breaks; a multiline TextBox needs CRLF to
                // start a new line.
                textBox_Report.Text = report.ToString().Replace("\r\n", "\r").Replace("\r", "\r\n");
            }
            finally
            {
                // Runs even when the wait throws, so reports are turned off whether or not one
                // came.
                BasicForm.StopLinkQualityReport();
            }
        }

        private void button_Request_Click(object sender, EventArgs e)
        {
            try
            {
                RequestReport();
            }
            catch (MessageTimeOutException ex)
            {
                ShowMessage(ex.Message, "Missing a reply message", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        #region Windows Form Designer generated code

        private void InitializeComponent()
        {
            this.label_RSSI = new System.Windows.Forms.Label();
            this.textBox_RSSI = new System.Windows.Forms.TextBox();
            this.label_SNR = new System.Windows.Forms.Label();
            this.textBox_SNR = new System.Windows.Forms.TextBox();
            this.textBox_Report = new System.Windows.Forms.TextBox();
            this.button_Request = new System.Windows.Forms.Button();
            this.SuspendLayout();
            // 
            // label_RSSI
            // 
            this.label_RSSI.AutoSize = true;
            this.label_RSSI.Location = new System.Drawing.Point(12, 15);
            this.label_RSSI.Name = "label_RSSI";
            this.label_RSSI.Text = "RSSI";
            // 
            // textBox_RSSI
            // 
            this.textBox_RSSI.Location = new System.Drawing.Point(50, 12);
            this.textBox_RSSI.Name = "textBox_RSSI";
            this.textBox_RSSI.ReadOnly = true;
            this.textBox_RSSI.Size = new System.Drawing.Size(120, 20);
            // 
            // label_SNR
            // 
            this.label_SNR.AutoSize = true;
            this.label_SNR.Location = new System.Drawing.Point(190, 15);
            this.label_SNR.Name = "label_SNR";
            this.label_SNR.Text = "SNR";
            // 
            // textBox_SNR
            // 
            this.textBox_SNR.Location = new System.Drawing.Point(225, 12);
            this.textBox_SNR.Name = "textBox_SNR";
            this.textBox_SNR.ReadOnly = true;
            this.textBox_SNR.Size = new System.Drawing.Size(120, 20);
            // 
            // textBox_Report
            // 
            this.textBox_Report.Location = new System.Drawing.Point(12, 40);
            this.textBox_Report.Multiline = true;
            this.textBox_Report.Name = "textBox_Report";
            this.textBox_Report.ReadOnly = true;
            this.textBox_Report.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
            this.textBox_Report.Size = new System.Drawing.Size(430, 220);
            // 
            // button_Request
            // 
            this.button_Request.Location = new System.Drawing.Point(12, 268);
            this.button_Request.Name = "button_Request";
            this.button_Request.Size = new System.Drawing.Size(430, 25);
            this.button_Request.Text = "Request Link Quality Report";
            this.button_Request.Click += new System.EventHandler(this.button_Request_Click);
            // 
            // RSSI_Dialog
            // 
            this.ClientSize = new System.Drawing.Size(454, 303);
            this.Controls.Add(this.label_RSSI);
            this.Controls.Add(this.textBox_RSSI);
            this.Controls.Add(this.label_SNR);
            this.Controls.Add(this.textBox_SNR);
            this.Controls.Add(this.textBox_Report);
            this.Controls.Add(this.button_Request);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.Name = "RSSI_Dialog";
            this.Text = "Link Quality Report";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion

        private System.Windows.Forms.Label label_RSSI;
        private System.Windows.Forms.TextBox textBox_RSSI;
        private System.Windows.Forms.Label label_SNR;
        private System.Windows.Forms.TextBox textBox_SNR;
        private System.Windows.Forms.TextBox textBox_Report;
        private System.Windows.Forms.Button button_Request;
    }
}
