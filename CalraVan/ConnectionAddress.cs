/*
 * Dialog that edits the data concentrator's IP address and port. The boxes start with the values
 * passed in. IP and Port change only when OK is clicked with text that parses, so after Cancel
 * they still hold the caller's values.
 */
using System;
using System.Net;
using System.Windows.Forms;

namespace CalraVan
{
    /// <summary>
    /// Asks for the IP address and port of the data concentrator.
    /// </summary>
    public class ConnectionAddress : Form
    {
        private Label label_IP;
        private Label label_Port;
        private TextBox textBox_IP;
        private TextBox textBox_Port;
        private Button button_OK;
        private Button button_Cancel;

        public IPAddress IP { get; private set; }
        public ushort Port { get; private set; }

        /// <summary>
        /// ip must not be null, because its ToString fills the IP box.
        /// </summary>
        public ConnectionAddress(IPAddress ip, ushort port)
        {
            InitializeComponent();
            IP = ip;
            Port = port;
            textBox_IP.Text = ip.ToString();
            textBox_Port.Text = port.ToString();
        }

        private void InitializeComponent()
        {
            this.label_IP = new Label();
            this.label_Port = new Label();
            this.textBox_IP = new TextBox();
            this.textBox_Port = new TextBox();
            this.button_OK = new Button();
            this.button_Cancel = new Button();
            this.SuspendLayout();
            this.label_IP.Location = new System.Drawing.Point(12, 15);
            this.label_IP.AutoSize = true;
            this.label_IP.Text = "IP Address:";
            this.textBox_IP.Location = new System.Drawing.Point(85, 12);
            this.textBox_IP.Name = "textBox_IP";
            this.textBox_IP.Size = new System.Drawing.Size(120, 20);
            this.label_Port.Location = new System.Drawing.Point(12, 41);
            this.label_Port.AutoSize = true;
            this.label_Port.Text = "Port:";
            this.textBox_Port.Location = new System.Drawing.Point(85, 38);
            this.textBox_Port.Name = "textBox_Port";
            this.textBox_Port.Size = new System.Drawing.Size(60, 20);
            this.button_OK.Location = new System.Drawing.Point(49, 70);
            this.button_OK.Name = "button_OK";
            this.button_OK.Text = "OK";
            this.button_OK.Click += new EventHandler(this.button_OK_Click);
            this.button_Cancel.DialogResult = DialogResult.Cancel;
            this.button_Cancel.Location = new System.Drawing.Point(130, 70);
            this.button_Cancel.Text = "Cancel";
            this.AcceptButton = this.button_OK;
            this.CancelButton = this.button_Cancel;
            this.ClientSize = new System.Drawing.Size(220, 105);
            this.Controls.AddRange(new Control[] { this.label_IP, this.textBox_IP, this.label_Port, this.textBox_Port, this.button_OK, this.button_Cancel });
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ConnectionAddress";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "DC Address";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            IPAddress ip;
            ushort port;
            // Both boxes are trimmed before parsing. Non-numeric text or a port outside 0-65535
            // fails ushort.TryParse, and the dialog stays open after the error message.
            if (!IPAddress.TryParse(textBox_IP.Text.Trim(), out ip) || !ushort.TryParse(textBox_Port.Text.Trim(), out port))
            {
                MessageBox.Show(this, "Enter an IP address such as 127.0.0.1 and a port from 0 to 65535", "DC Address", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            IP = ip;
            Port = port;
            DialogResult = DialogResult.OK;
        }
    }
}
