using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using PLC_Message_Library;
using User_Scripts;
using Xunit;
using static PLC_Application_Suite.Tests.MainWindowTests;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The subband test scripts of 013 from the main window's Scripts menu (the window of
    /// MainWindowTests): the Transmitter on one stand-in G3 modem and the Receiver on the other run
    /// their test. Their windows end the program when they close; here the main window refuses that.
    /// </summary>
    [Collection("Stand-in modem")]
    public class SubbandTests
    {
        static readonly int PortBase = int.Parse(Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1");

        static T Open<T>(string script, int modem, params string[] settings) where T : Form
        {
            Window.Value.BeginInvoke(new Action(() => MenuItem("Scripts", script).PerformClick()));
            WaitUntil(() => Application.OpenForms.OfType<T>().Any(), script + " opens its window");
            T form = OnWindow(() => Application.OpenForms.OfType<T>().Single());
            OnWindow(() =>
            {
                ToolStripMenuItem ports = (ToolStripMenuItem)((MenuStrip)form.Controls.Find("menuStrip_SerialPorts", true)[0]).Items[0];
                ports.ShowDropDown();
                ports.HideDropDown();
                ports.DropDownItems.Cast<ToolStripItem>().Single(i => i.Text == "/dev/ttyUSB" + (PortBase + modem) + "0").PerformClick();
                for (int i = 0; i < settings.Length; i += 2)
                {
                    form.Controls.Find(settings[i], true)[0].Text = settings[i + 1];
                }
                return 0;
            });
            FieldInfo systemInformation = typeof(T).GetField("_G3_SystemInfo", BindingFlags.Instance | BindingFlags.NonPublic);
            WaitUntil(() => systemInformation.GetValue(form) != null, script + " reads the system information");
            return form;
        }

        static void Click(Form form)
        {
            OnWindow(() => { ((Button)form.Controls.Find("button1", true)[0]).PerformClick(); return 0; });
        }

        [Fact]
        public void TheReceiverLogsTheTestPpdusTheTransmitterSendsForEachModulation()
        {
            string csv = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "Subband_Testing", "Receive.csv");
            long start = File.Exists(csv) ? new FileInfo(csv).Length : 0;
            // The windows read the tone masks beside the program, here the test host
            string masks = Path.Combine(Application.StartupPath, "AvailableToneMask.xml");
            bool copied = !File.Exists(masks);
            if (copied)
            {
                File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AvailableToneMask.xml"), masks);
            }
            uint firmwareVersion = BaseMessage.FirmwareVersion;
            // Each script calls Application.Exit once its window has closed
            int exits = 0;
            FormClosingEventHandler stay = (sender, e) => exits += (e.Cancel = e.CloseReason == CloseReason.ApplicationExitCall) ? 1 : 0;
            Window.Value.FormClosing += stay;
            Modems("G3:5.0.0.0 G3:5.0.0.0");
            try
            {
                ChoosePort("/dev/ttyUSB" + PortBase + "0");
                Receiver receiver = Open<Receiver>("Subband Receiver", 1, "textBox_CycleTime", "2", "textBox_ReportInterval", "1");
                Transmitter transmitter = Open<Transmitter>("Subband Transmitter", 0, "textBox_CycleTime", "2");
                OnWindow(() =>
                {
                    // The Transmitter's modal loop disabled the Receiver (each has a program of its own in use)
                    receiver.Enabled = true;
                    // One tone mask both ends, ROBO then BPSK
                    foreach (CheckedListBox list in new[] { receiver.Controls.Find("checkedListBox_ToneMasks", true)[0], transmitter.Controls.Find("checkedListBox_ToneMasks", true)[0] })
                    {
                        list.SetItemChecked(1, false);
                        list.SetItemChecked(2, false);
                    }
                    ((CheckedListBox)transmitter.Controls.Find("checkedListBox_Modulation", true)[0]).SetItemChecked(1, true);
                    return 0;
                });
                Click(receiver);
                Thread.Sleep(1000);
                Click(transmitter);
                Thread.Sleep(6000);
                Click(transmitter);
                Click(receiver);
                Thread.Sleep(1000);

                string[][] rows;
                using (StreamReader reader = new StreamReader(new FileStream(csv, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
                {
                    reader.BaseStream.Position = start;
                    rows = reader.ReadToEnd().Split(new[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries).Where(r => !r.StartsWith("Time Tag"))
                        .Select(r => r.Split(',').Select(f => f.Trim()).ToArray()).ToArray();
                }
                // Tone mask, then the bits (from field 9) and packets (from field 21) of ROBO, BPSK,
                // QPSK and 8PSK: 100-byte PPDUs at the modulation sent, ROBO rows before BPSK ones
                Assert.All(rows, r => Assert.Equal("Cenelec A 36", r[2]));
                Assert.All(rows, r => Assert.All(Enumerable.Range(0, 4), m => Assert.Equal(long.Parse(r[21 + m]) * 800, long.Parse(r[9 + m]))));
                int robo = Array.FindIndex(rows, r => r[21] != "0"), bpsk = Array.FindIndex(rows, r => r[22] != "0");
                Assert.True(robo >= 0 && bpsk > robo, "ROBO, then BPSK received");
                Assert.DoesNotContain(rows, r => r[23] != "0" || r[24] != "0");
            }
            finally
            {
                int windows = OnWindow(() =>
                {
                    Form[] forms = Application.OpenForms.Cast<Form>().Where(f => f is Receiver || f is Transmitter).Reverse().ToArray();
                    Array.ForEach(forms, f => f.Close());
                    return forms.Length;
                });
                WaitUntil(() => exits >= windows, "the scripts end");
                Window.Value.FormClosing -= stay;
                if (copied)
                {
                    File.Delete(masks);
                }
                BaseMessage.FirmwareVersion = firmwareVersion;
                Modems("stop");
            }
        }
    }
}
