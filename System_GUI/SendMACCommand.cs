/*
 * Modal dialog for sending a raw MAC command, typed in or loaded from a file as
 * whitespace-separated hex bytes. Pressing Send stores the text for CmdText and sets DialogResult
 * to OK, which closes the dialog when it was opened with ShowDialog. When a send queue was passed
 * in, it also parses the text into bytes and queues them as a MAC_Command.
 */
using System;
using System.Text;
using System.Windows.Forms;
using PLC_Message_Library;
using ApplicationSuiteLibrary;

namespace System_GUI
{
    public partial class SendMacCommand : Form
    {
        string _messageToSend = null;
        MessageQueue _sendQueue = null;

        /// <summary>
        /// The command text sent, null until Send Command is pressed.
        /// </summary>
        public string CmdText
        {
            get { return _messageToSend; }
        }

        public SendMacCommand(MessageQueue mq)
        {
            InitializeComponent();
            _sendQueue = mq;
        }

        private void button_SendCommand_Click(object sender, EventArgs e)
        {
            _messageToSend = textBox_RawData.Text;
            DialogResult = DialogResult.OK;
            if (_sendQueue != null)
            {
                MAC_Command t = new MAC_Command();
                byte[] command = GetBytes();
                t.NumberOfItems = (ushort)command.Length;
                t.Command = command;
                _sendQueue.QueueMessage(t);
            }
        }

        /// <summary>
        /// The file is read as ASCII, upper-cased, and stripped of every "0X". For example, "0x12
        /// 0xab" becomes "12 AB", ready for GetBytes.
        /// </summary>
        private void buttonBrowse_Click(object sender, EventArgs e)
        {
            DialogResult result = openFileDialog1.ShowDialog();
            if (result == DialogResult.OK)
            {
                System.IO.Stream file = openFileDialog1.OpenFile();
                byte[] data = new byte[file.Length];
                file.Read(data, 0, (int)file.Length);
                string text = Encoding.ASCII.GetString(data).ToUpper();
                textBox_RawData.Text = text.Replace("0X", "");
            }
        }

        /// <summary>
        /// Splits on spaces, tabs and line breaks, drops empty entries, and parses each token as
        /// base 16, so "12 34 ab" gives 0x12, 0x34 and 0xAB. A token that is not hex or is above FF
        /// makes Convert.ToByte throw.
        /// </summary>
        private byte[] GetBytes()
        {
            string[] hexValues = _messageToSend.Trim().Split(new char[] { ' ', '\t', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            byte[] bytes = new byte[hexValues.Length];
            int i = 0;
            foreach (var t in hexValues)
            {
                bytes[i++] = Convert.ToByte(t, 16);
            }
            return bytes;
        } 
    }
}
