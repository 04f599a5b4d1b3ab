using PLC_Message_Library;
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using static System_GUI.Basic;

namespace User_Scripts
{
    public partial class SetPortsDialog : Form
    {
        public Port Port { get; set; }
        public SetPortsDialog(Port port)
        {
            InitializeComponent();
            // Shows the host serial port name in the title; this needs
            // BasicForm._currentSerialPort to be set before the dialog opens.
            this.Text += string.Format(" - {0}", BasicForm._currentSerialPort.PortName);

            Port = port;
            comboBox_DataPort.Text = Print.Enum(Port);
        }

        private void button_SetPorts_Click(object sender, EventArgs e)
        {
            // retype text from drop down to match enum..
            string trimmedString = comboBox_DataPort.Text.Replace(" ", "_");
            // Leaves the dialog open if the combo text was typed and matches no enum member;
            // Port is left as it was.
            Port p;
            if (!Enum.TryParse(trimmedString, out p))
                return;

            Port = p;
            this.DialogResult = DialogResult.OK;
            Close();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
