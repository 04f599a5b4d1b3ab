/*
 * Builds the FLEX LITE address-filter dialog in code: one checkbox, and a label and text box for
 * each entry of Fields, placed in rows 26 pixels apart, with OK, Apply, Refresh and Cancel buttons
 * along the bottom. Reading sends Request_System_Information through Script and fills the controls
 * from the System_Information_LITE reply. Loading turns the controls into one
 * Load_PLC_Lite_Address_Mask, sends it inside Load_System_Config and checks the Status_Reply.
 * Replies are awaited on threads started by Run, and the controls are only touched on the window's
 * thread. Script must be set before the dialog is shown, because the Shown handler starts the
 * first read.
 */
using System;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;
using static System_GUI.Basic;

namespace User_Scripts
{
    /// <summary>
    /// The FLEX LITE configuration: its address filter (enable, address size and offset, three
    /// addresses), read from the system information when the dialog is shown and by Refresh, and
    /// loaded with Load_System_Config by Apply (its status awaited) and OK, through the script
    /// that opened it.
    /// </summary>
    public class FLEX_LITE_Load_Config_Dialog : ApplicationForm
    {
        /// <summary>
        /// The order here is the order of the values arrays in ReadConfiguration and
        /// LoadConfiguration. Index 0 maps to AddressLength, 1 to AddressOffset and 2 to 4 to
        /// Address1 to Address3. Each name also builds a box name, for example "textBox_Address2".
        /// </summary>
        private static readonly string[] Fields = { "AddressSize", "AddressOffset", "Address1", "Address2", "Address3" };
        private CheckBox checkBox_Enable;

        public PLC_Script Script { get; set; }

        public FLEX_LITE_Load_Config_Dialog()
        {
            Text = string.Format("FLEX LITE Configuration - {0}", BasicForm._currentSerialPort.PortName);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = false;
            checkBox_Enable = new CheckBox { Name = "checkBox_Enable", Text = "Address filter enabled", Location = new Point(12, 12), Size = new Size(200, 20) };
            Controls.Add(checkBox_Enable);
            for (int i = 0; i < Fields.Length; i++)
            {
                // "AddressSize" becomes "Address Size" and "Address1" becomes "Address 1". Trim
                // removes any trailing space the Replace leaves.
                Controls.Add(new Label { Text = Fields[i].Replace("Address", "Address ").Trim(), Location = new Point(12, 43 + 26 * i), Size = new Size(120, 20) });
                Controls.Add(new TextBox { Name = "textBox_" + Fields[i], Location = new Point(140, 40 + 26 * i), Size = new Size(100, 20) });
            }
            string[] buttons = { "OK", "Apply", "Refresh", "Cancel" };
            for (int i = 0; i < buttons.Length; i++)
            {
                // The four buttons sit at x = 12, 100, 188 and 276, so the last one ends at 356,
                // inside the 364-pixel client width.
                Button button = new Button { Name = "button_" + buttons[i], Text = buttons[i], Location = new Point(12 + 88 * i, 180), Size = new Size(80, 25) };
                button.Click += Button_Click;
                Controls.Add(button);
            }
            ClientSize = new Size(364, 217);
            Shown += (sender, e) => Run(ReadConfiguration);
        }

        private void Button_Click(object sender, EventArgs e)
        {
            // Buttons are told apart by their text, so Cancel reaches the default branch.
            switch (((Control)sender).Text)
            {
                case "OK":
                    // This load runs on the window's thread and finishes before Close, so its
                    // Invoke runs directly.
                    LoadConfiguration();
                    Close();
                    break;
                case "Apply":
                    // Reading again after the load shows the values as the device now reports
                    // them.
                    Run(() => { LoadConfiguration(); ReadConfiguration(); });
                    break;
                case "Refresh":
                    Run(ReadConfiguration);
                    break;
                default:
                    Close();
                    break;
            }
        }

        /// <summary>
        /// The waits for the replies run off the window's thread.
        /// </summary>
        private void Run(ThreadStart work)
        {
            // A background thread does not keep the process alive after the window closes.
            new Thread(work) { IsBackground = true, Name = "FLEX LITE Configuration Thread" }.Start();
        }

        private void ReadConfiguration()
        {
            Request_System_Information request = new Request_System_Information();
            try
            {
                Script.SendMessage(request);
                // The reply is matched to this request by its Id.
                System_Information_LITE information = (System_Information_LITE)Script.WaitForResponse(request.Id, typeof(System_Information_LITE));
                uint[] values = { information.AddressSize, information.AddressOffset, information.Address1, information.Address2, information.Address3 };
                // The values were taken off the reply on the worker thread. Only the control
                // updates are posted to the window's thread.
                BeginInvoke(new MethodInvoker(() =>
                {
                    checkBox_Enable.Checked = information.Enable;
                    for (int i = 0; i < Fields.Length; i++)
                    {
                        Controls["textBox_" + Fields[i]].Text = values[i].ToString();
                    }
                }));
            }
            catch (MessageTimeOutException)
            {
                // On a timeout, the boxes keep their previous text.
                ShowMessage("Unable to retrieve System Information from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private void LoadConfiguration()
        {
            Load_PLC_Lite_Address_Mask mask = null;
            // Invoke blocks until the lambda has run on the window's thread, so mask is set before
            // it is used below.
            Invoke(new MethodInvoker(() =>
            {
                uint[] values = Array.ConvertAll(Fields, field => ParseTextBox((TextBoxBase)Controls["textBox_" + field]));
                // The first two values are narrowed to ushort and keep their low 16 bits, so 70000
                // becomes 4464.
                mask = new Load_PLC_Lite_Address_Mask { Enable = checkBox_Enable.Checked, AddressLength = (ushort)values[0], AddressOffset = (ushort)values[1],
                    Address1 = values[2], Address2 = values[3], Address3 = values[4] };
            }));
            Load_System_Config config = new Load_System_Config();
            config.ConfigurationList.Add(mask);
            try
            {
                Script.SendMessage(config);
                Status_Reply reply = (Status_Reply)Script.WaitForResponse(config.Id, typeof(Status_Reply));
                // Any status other than Success is shown with its name.
                if (reply.Status != StatusCode.Success)
                {
                    ShowMessage("Unable to set the System Configuration.\r\nStatus Code = " + Print.Enum(reply.Status), "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to set the System Configuration.\r\nThe response timed out.", "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
    }
}
