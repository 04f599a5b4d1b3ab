/*
 * Runs the Scripts menu entries against one modem port and checks their effect by asking the modem
 * directly. Each dialog step runs on the window thread through OnWindow or is posted with
 * BeginInvoke. Fixed sleeps follow so that handlers, dialogs and message boxes have time to
 * appear. After and Ask pair an action with a System_GUI_MessageMonitor on the window's receive
 * queue to catch the reply by id. Every test starts a modem with Start and stops it in finally.
 */
using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Scripts;
using System_GUI;
using User_Scripts;
using Xunit;
using static PLC_Application_Suite.Tests.MainWindowTests;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The scripts of 013 run from the main window's Scripts menu (the window of MainWindowTests) on
    /// a stand-in modem: their dialogs set values the modem keeps and read them back, the Clear and
    /// utility scripts act on the modem, and mistakes are refused. PLC_MODEM_PORT_BASE moves the
    /// port (as it moves start-modems.sh's).
    /// </summary>
    [Collection("Stand-in modem")]
    public class ScriptTests
    {
        /// <summary>
        /// The base is joined as text, not added. Unset gives /dev/ttyUSB10, and 2 gives
        /// /dev/ttyUSB20.
        /// </summary>
        static readonly string ModemPort = "/dev/ttyUSB" + (Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1") + "0";

        /// <summary>
        /// A script the host runs that fails, and one that waits until the scripts are stopped.
        /// </summary>
        public class TestScript : PLC_Script
        {
            /// <summary>
            /// Thrown so the host logs the text "Script Fail failed: boom", which the first test
            /// checks.
            /// </summary>
            public void Fail() { throw new InvalidOperationException("boom"); }
            /// <summary>
            /// Waits on id 0xFFFF, which no test sends, so only StopScripts ends this wait.
            /// </summary>
            public void Wait() { WaitForResponse(0xFFFFu, -1); }
        }

        static void Start(string modem)
        {
            Modems(modem);
            // The port is chosen only after the modem has been started.
            ChoosePort(ModemPort);
        }

        static void Run(string script)
        {
            OnWindow(() => { MenuItem("Scripts", script).PerformClick(); return 0; });
        }

        static Form Open(string script)
        {
            // Counts the forms first, waits for the count to grow, then allows 1.5 s for the
            // dialog to fill in. The newest form is taken to be the last one in OpenForms.
            int before = OnWindow(() => Application.OpenForms.Count);
            Run(script);
            WaitUntil(() => Application.OpenForms.Count > before, script + " opens its dialog");
            Thread.Sleep(1500);
            return OnWindow(() => Application.OpenForms[Application.OpenForms.Count - 1]);
        }

        static Control Find(Form form, string name)
        {
            // FirstOrDefault gives null for a missing control; the Refresh check relies on that.
            return OnWindow(() => form.Controls.Find(name, true).FirstOrDefault());
        }

        static string Value(Form form, string name)
        {
            // Check boxes read as True or False via bool.ToString, matching the InlineData values.
            // Other controls give their Text.
            return OnWindow(() => { Control c = Find(form, name); return (c is CheckBox) ? ((CheckBox)c).Checked.ToString() : c.Text; });
        }

        static void Set(Form form, string name, string value)
        {
            // bool.Parse accepts True or False in any case and throws on any other text.
            OnWindow(() => { Control c = Find(form, name); if (c is CheckBox) ((CheckBox)c).Checked = bool.Parse(value); else c.Text = value; return 0; });
        }

        /// <summary>
        /// Clicks without waiting for the handler, which may show a message box.
        /// </summary>
        static void Click(Form form, string name)
        {
            // Typing enables the buttons that wait for a change
            Window.Value.BeginInvoke(new Action(() => { Button button = (Button)form.Controls.Find(name, true)[0]; button.Enabled = true; button.PerformClick(); }));
            Thread.Sleep(1500);
        }

        /// <summary>
        /// Closes the message box shown; there must be one.
        /// </summary>
        static void Refused()
        {
            // A message box is recognised by a form type name that contains MessageBox. When none
            // is found, the assertion fails.
            Form box = OnWindow(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox")));
            Assert.True(box != null, "refused with a message");
            Close(box);
        }

        static void Close(Form form)
        {
            // Close is posted to the window thread; the 0.5 s pause gives it time to run.
            Window.Value.BeginInvoke(new Action(form.Close));
            Thread.Sleep(500);
        }

        /// <summary>
        /// The message of the id that comes after the action.
        /// </summary>
        static iBaseMessage After(Action action, uint id)
        {
            // The monitor is made before the action runs, so a reply that comes at once is not
            // missed. Origin.ANY accepts a reply from any source.
            using (System_GUI_MessageMonitor monitor = new System_GUI_MessageMonitor(id, null, Origin.ANY, Window.Value._receiveQueue))
            {
                action();
                // Waits up to 5 seconds for the reply.
                Assert.True(monitor.MessageEvent.WaitOne(5000), "reply " + id);
                return monitor.Message;
            }
        }

        static T Ask<T>(iBaseMessage request) where T : class, iBaseMessage
        {
            // The reply is expected under the request's own Id. A reply of another type becomes
            // null through as.
            return After(() => Window.Value._sendQueue.QueueMessage(request), request.Id) as T;
        }

        static G3_MAC_PIB_Reply G3Pib(uint id)
        {
            return Ask<G3_MAC_PIB_Reply>(new Request_G3_MAC_PIB { PIB_ID = id });
        }

        static void SetG3Pib(uint id, params byte[] value)
        {
            // Length is taken from the bytes, e.g. the four bytes 7, 0, 0, 0 give Length 4.
            Set_G3_MAC_PIB set = new Set_G3_MAC_PIB { G3_MAC_TLV = new G3_MAC_PIB_TLV { PIB = id, Length = (ushort)value.Length, Value = new ByteArray(value) } };
            Assert.Equal(StatusCode.Success, Ask<Status_Reply>(set).Status);
        }

        [Fact]
        public void TheScriptMenusListEachScriptByTypeAndAFailingOrStoppedScriptIsLogged()
        {
            Start("G3");
            try
            {
                WaitUntil(() => Text("richTextBox_Log").Contains("Script: Clear_PHY_PIBS.Clear_PHY_PIBs"), "connect scripts run");
                Assert.Contains("Set G3 MAC PIBs", OnWindow(() => MenuItem("Scripts", "Menu Item").DropDownItems.Cast<ToolStripItem>().Select(i => i.Text).ToList()));
                Assert.Equal("RequestSystemInformation", OnWindow(() => MenuItem("Scripts", "UserScripts.RequestSystemInformation").Text));
                // Clicking the entry must bring a System_Information reply from the modem.
                Assert.IsAssignableFrom<System_Information>(After(() => Run("RequestSystemInformation"), (uint)HostMessageId.System_Information));

                Window.Value.RunScript(typeof(TestScript), typeof(TestScript).GetMethod("Fail"));
                WaitUntil(() => Text("richTextBox_Log").Contains("Script Fail failed: boom"), "failure logged");
                Window.Value.RunScript(typeof(TestScript), typeof(TestScript).GetMethod("Wait"));
                Thread.Sleep(1000);
                // Called after a one-second pause, so the Wait script is already inside its wait
                // when stopped.
                Window.Value.StopScripts();
                WaitUntil(() => Text("richTextBox_Log").Contains("Script Wait failed: Application or script is exiting"), "stopped script ends");
            }
            finally
            {
                Modems("stop");
            }
        }

        /// <summary>
        /// Each row gives the modem and firmware, the script, the control name, the value to set,
        /// and the value the dialog shows first.
        /// </summary>
        [Theory]
        [InlineData("G3", "Set G3 MAC PIBs", "MaskedTextBox_0x00000059", "300", "0")]
        [InlineData("G3:5.0.0.0", "Set G3 MAC PIBs", "MaskedTextBox_0x0100010D", "4", "0")]
        [InlineData("G3:5.0.0.0", "Set G3 ADP NIBs", "TextBox_0x00000010", "8", "0")]
        [InlineData("P1901_2:5.0.0.0", "Set P1901.2 MAC PIBs", "MaskedTextBox_0x0100010D", "4", "0")]
        [InlineData("P1901_2:5.0.0.0", "Set P1901.2 MAC PIBs", "MaskedTextBox_0x01000107", "300", "0")]
        [InlineData("P1901_2:5.0.0.0", "Set P1901.2 ADP NIBs", "maskedTextBox_0x00000014", "9", "0")]
        [InlineData("G3", "Set G3 Configuration", "maskedTextBox_LongAddress", "00:80:E1:FF:FE:00:00:22", "00:80:E1:FF:FE:00:00:01")]
        [InlineData("P1901_2:5.0.0.0", "Set P1901.2 Configuration", "checkBox_TMR", "True", "False")]
        [InlineData("G3", "G3 PHY Parameters", "checkBox_TMR", "True", "False")]
        [InlineData("G3:5.0.0.0", "G3 PHY Parameters", "checkBox_TX_CoherentModulation", "True", "False")]
        [InlineData("P1901_2:5.0.0.0", "P1901.2 PHY Parameters", "checkBox_TMR", "False", "True")]
        [InlineData("G3", "Set Vendor and Product Ids", "textBox_ProductId", "PLCX", "")]
        public void AValueSetInADialogIsReadBackByItsRefresh(string modem, string script, string control, string value, string other)
        {
            Start(modem);
            try
            {
                Form dialog = Open(script);
                // The starting value is checked first, so a later read of the new value cannot be
                // the default.
                Assert.Equal(other, Value(dialog, control));
                Set(dialog, control, value);
                Click(dialog, "button_Apply");
                // The old text is put back before Refresh, so the value read afterwards must come
                // from the modem.
                Set(dialog, control, other);
                // Dialogs without a Refresh button are closed and reopened instead.
                if (Find(dialog, "button_Refresh") != null)
                {
                    Click(dialog, "button_Refresh");
                }
                else
                {
                    Close(dialog);
                    dialog = Open(script);
                }
                WaitUntil(() => Value(dialog, control) == value, script + " reads back " + value);
                Close(dialog);
            }
            finally
            {
                Modems("stop");
            }
        }

        [Theory]
        [InlineData("G3", "Clear G3 MAC PIBs")]
        [InlineData("P1901_2:5.0.0.0", "Clear P1901.2 MAC PIBs")]
        [InlineData("G3", "Reset")]
        public void TheClearScriptsAndResetRestoreTheDefaults(string modem, string script)
        {
            Start(modem);
            try
            {
                // The first byte is set to 7 and read back, so the 0 read later shows that the
                // script reset it.
                SetG3Pib(G3_MAC_PIB.TX_DataPacketCount.ID, 7, 0, 0, 0);
                Assert.Equal(7, G3Pib(G3_MAC_PIB.TX_DataPacketCount.ID).MAC_PIB_TLV.Value[0]);
                Run(script);
                // Allows a fixed 2 s for the script to finish.
                Thread.Sleep(2000);
                Assert.Equal(0, G3Pib(G3_MAC_PIB.TX_DataPacketCount.ID).MAC_PIB_TLV.Value[0]);
            }
            finally
            {
                Modems("stop");
            }
        }

        [Fact]
        public void ReportsStartAndStopAndThePortsAreSet()
        {
            Start("G3");
            try
            {
                // The report id is taken from a fresh message object.
                uint report = new Link_Quality_Report().Id;
                Run("StartReports");
                Window.Value.WaitForResponse(report, typeof(Link_Quality_Report), Origin.ANY, 7000);
                Run("StopReports");
                Thread.Sleep(1000);
                // After a pause for the stop to take effect, no report may come within 7 s.
                Assert.Throws<MessageTimeOutException>(() => Window.Value.WaitForResponse(report, null, Origin.ANY, 7000));

                Form ports = Open("SetPorts");
                OnWindow(() => ((ComboBox)Find(ports, "comboBox_DataPort")).Text = "SCI A");
                Click(ports, "button_SetPorts");
                System_Information information = Ask<System_Information>(new Request_System_Information());
                // The port is read back through a fresh system information request.
                Assert.Equal(Port.SCI_A, information.DataPort);
            }
            finally
            {
                Modems("stop");
            }
        }

        [Fact]
        public void TheKeyAttenuationRawDataAndMacCommandDialogsSendAndRefuseMistakes()
        {
            Start("G3:5.0.0.0");
            try
            {
                Form psk = Open("Set G3 PSK");
                // Malformed key text is refused with a message box. Sixteen characters are then
                // accepted.
                Set(psk, "textBox_PSK", "0x01 02");
                Click(psk, "button_Send_PSK");
                Refused();
                Set(psk, "textBox_PSK", "0123456789ABCDEF");
                Click(psk, "button_Send_PSK");
                // Byte 15 must be the code of F, the sixteenth character of the entered text.
                Assert.Equal((byte)'F', G3Pib(G3_MAC_PIB.ADP_PSK.ID).MAC_PIB_TLV.Value[15]);
                Close(psk);

                Form gain = Open("Set TX PHY Attenuation/Gain");
                // 99 is refused, and -1.5 is accepted with a Success status.
                Set(gain, "textBox_AttenuationGain", "99");
                Click(gain, "button_Set");
                Refused();
                Set(gain, "textBox_AttenuationGain", "-1.5");
                Click(gain, "button_Set");
                Assert.Equal("Status: " + Print.Enum(StatusCode.Success), Value(gain, "label_Status"));
                Close(gain);

                Form raw = Open("Send Raw Data");
                // The non-hex token zz is refused before anything is sent.
                Set(raw, "textBox_Data", "01 80 zz");
                Click(raw, "button_Send");
                Refused();
                Set(raw, "textBox_Data", "01 80 04 00 37 77 00 00");
                // The bytes are sent as typed, and the reply under id 1 must be a
                // System_Information.
                Assert.IsAssignableFrom<System_Information>(After(() => Click(raw, "button_Send"), 1u));
                Set(raw, "textBox_Data", "05 C0 06 00 1D 31 00 00 00 00");
                // This frame must be answered under id 5 with a Header_CRC_Error status.
                Assert.Equal(StatusCode.Header_CRC_Error, ((Status_Reply)After(() => Click(raw, "button_Send"), 5u)).Status);
                Close(raw);

                Open("MacCmd");
                // Open returns the newest form, but the MAC command dialog is looked up by its
                // type.
                Form command = OnWindow(() => Application.OpenForms.OfType<SendMacCommand>().First());
                Set(command, "textBox_RawData", "01 zz");
                Click(command, "button_SendCommand");
                Refused();
            }
            finally
            {
                Modems("stop");
            }
        }
    }
}
