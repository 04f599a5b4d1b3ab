using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;
using Xunit;
using static PLC_Application_Suite.Tests.MainWindowTests;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The PRIME and FLEX LITE scripts, the bad-message dialogs and the firmware flash, upload and
    /// test flash of 013, run from the Scripts menu of the shared main window on a stand-in modem.
    /// </summary>
    [Collection("Stand-in modem")]
    public class ScriptPart2Tests
    {
        /// <summary>
        /// The environment value sits between "ttyUSB" and a trailing "0": unset gives
        /// "/dev/ttyUSB10", and a base of "3" gives "/dev/ttyUSB30".
        /// </summary>
        static readonly string ModemPort = "/dev/ttyUSB" + (Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1") + "0";

        /// <summary>
        /// Order matters: dialogs left by an earlier failure are closed before the modem is started
        /// and the port chosen.
        /// </summary>
        static void Start(string modem)
        {
            CloseDialogs();
            Modems(modem);
            ChoosePort(ModemPort);
        }

        /// <summary>
        /// The new dialog is taken as the last entry in OpenForms once the count rises above what
        /// it was before the click, and it is returned only after a fixed 1.5 s pause.
        /// </summary>
        static Form Open(string script)
        {
            int before = OnWindow(() => Application.OpenForms.Count);
            OnWindow(() => { MenuItem("Scripts", script).PerformClick(); return 0; });
            WaitUntil(() => Application.OpenForms.Count > before, script + " opens its dialog");
            Thread.Sleep(1500);
            return OnWindow(() => Application.OpenForms[Application.OpenForms.Count - 1]);
        }

        /// <summary>
        /// Closes the modal dialogs and message boxes a failed test left open, the last opened
        /// first (other tests' windows stay).
        /// </summary>
        static void CloseDialogs()
        {
            Form dialog;
            // At most five passes run, so a dialog whose asynchronous Close never takes effect,
            // and is found again each time, cannot loop forever; the loop also stops as soon as no
            // modal form is left.
            for (int i = 0; i < 5 && (dialog = OnWindow(() => Application.OpenForms.Cast<Form>().LastOrDefault(f => f.Modal))) != null; i++)
            {
                Close(dialog);
            }
        }

        static string Value(Form form, string name)
        {
            // Controls.Find searches nested controls, and indexing [0] throws when no control has
            // the name. A check box yields bool.ToString(), "True" or "False", which is the form
            // the InlineData rows use.
            return OnWindow(() => { Control c = form.Controls.Find(name, true)[0]; return (c is CheckBox) ? ((CheckBox)c).Checked.ToString() : c.Text; });
        }

        static void Set(Form form, string name, string value)
        {
            // A check box takes bool.Parse of the value, so only "True"/"False" (any case) are
            // accepted; any other control, combo boxes included, gets its Text set.
            OnWindow(() => { Control c = form.Controls.Find(name, true)[0]; if (c is CheckBox) ((CheckBox)c).Checked = bool.Parse(value); else c.Text = value; return 0; });
        }

        /// <summary>
        /// Clicks without waiting for the handler, which may show a message box.
        /// </summary>
        static void Click(Form form, string name)
        {
            // Button.PerformClick does nothing unless the button can be selected, so the button is
            // enabled first; the fixed 1.5 s sleep is the only wait for the handler.
            Window.Value.BeginInvoke(new Action(() => { Button button = (Button)form.Controls.Find(name, true)[0]; button.Enabled = true; button.PerformClick(); }));
            Thread.Sleep(1500);
        }

        static void Close(Form form)
        {
            Window.Value.BeginInvoke(new Action(form.Close));
            Thread.Sleep(500);
        }

        /// <summary>
        /// The message of the id that comes after the action, or null.
        /// </summary>
        static iBaseMessage After(Action action, uint id)
        {
            // The monitor exists before the action runs, so a reply that arrives during the action
            // is still caught; after 3 s with no match the result is null.
            using (System_GUI_MessageMonitor monitor = new System_GUI_MessageMonitor(id, null, Origin.ANY, Window.Value._receiveQueue))
            {
                action();
                return monitor.MessageEvent.WaitOne(3000) ? monitor.Message : null;
            }
        }

        static MAC_PIB_TLV MacPib(MAC_PIB pib)
        {
            Request_MAC_PIB request = new Request_MAC_PIB();
            request.AttributeIds.Add(pib);
            // A null from After, when no reply comes, makes the cast null, and reading TLV_List
            // then throws, failing the test.
            return ((MAC_PIB_Reply)After(() => Window.Value._sendQueue.QueueMessage(request), request.Id)).TLV_List[0];
        }

        [Theory]
        [InlineData("PRIME", "Enter PRIME PHY Parameters", "checkBox_PRM", "True", "False", "button_Apply")]
        [InlineData("PRIME", "Set PRIME Configuration", "checkBox_Robo", "True", "False", "button_Apply")]
        [InlineData("PRIME", "Set PRIME MAC PIBs", "textBox_0x0014", "4", "2", "button_Apply")]
        [InlineData("PRIME", "Enter SAR and MAC Control Priority PIBS", "textBox2", "3", "0", "button_SetPIB")]
        [InlineData("FLEX_LITE", "Enter FLEX LITE PHY Parameters", "checkBox_FEC", "True", "False", "button_Apply")]
        [InlineData("FLEX_LITE", "Set Flex Lite MAC PIBs", "textBox_0x9000", "5", "0", "button_Apply")]
        [InlineData("FLEX_LITE", "Load FLEX LITE Configuration", "textBox_Address1", "7", "0", "button_Apply")]
        public void AValueSetInAPrimeOrFlexLiteDialogIsReadBack(string modem, string script, string control, string value, string other, string apply)
        {
            // Each row names the modem, the menu item, the control, the value to write, the value
            // the dialog must first show, and the button that applies it.
            Start(modem);
            try
            {
                Form dialog = Open(script);
                WaitUntil(() => Value(dialog, control) == other, script + " shows " + other);
                Set(dialog, control, value);
                Click(dialog, apply);
                // The control is put back to its first value locally, so seeing the written value
                // again can only come from the modem's reply, not from the text left in the box.
                Set(dialog, control, other);
                // Dialogs with a refresh button reread in place; the others are closed and opened
                // again so their opening read shows the modem's value.
                if (dialog.Controls.Find("button_Refresh", true).Length > 0)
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
                CloseDialogs();
                Modems("stop");
            }
        }

        [Fact]
        public void ThePrimePhyDialogListsEachModulationOnceAndSendsTheOneChosen()
        {
            Start("PRIME");
            try
            {
                Form dialog = Open("Enter PRIME PHY Parameters");
                Set(dialog, "checkBox_Robo", "True");
                // Five items are expected once the robust box is checked, so a modulation listed
                // twice would fail here.
                Assert.Equal(5, OnWindow(() => ((ComboBox)dialog.Controls.Find("comboBox_Modulation", true)[0]).Items.Count));
                Set(dialog, "comboBox_Modulation", "D8PSK");
                Click(dialog, "button_Apply");
                Close(dialog);
                // The modulation is checked through a separate parameters request after the dialog
                // is closed, so the value comes from the modem, not from the dialog.
                Assert.Equal(ModulationType.D8PSK, ((PHY_Parameters)After(() => Window.Value._sendQueue.QueueMessage(new Request_PHY_Parameters()), 138u)).Modulation);
            }
            finally
            {
                CloseDialogs();
                Modems("stop");
            }
        }

        [Theory]
        [InlineData("PRIME", "Clear_PRIME_MAC_PIBs.Clear_MAC_PIBs", MAC_PIB.TX_Data_Packet_Count)]
        [InlineData("FLEX_LITE", "Clear_PLC_LITE_MAC_PIBs.Clear_MAC_PIBs", MAC_PIB.CSMA_FailCount)]
        public void TheClearScriptsClearTheCountersAndReadThemBack(string modem, string script, MAC_PIB counter)
        {
            Start(modem);
            try
            {
                Set_MAC_PIB set = new Set_MAC_PIB();
                // The counter is set to 9 first, so that a later read of 0 shows that the clear
                // script ran.
                set.MAC_TLV_List.Add(new MAC_PIB_TLV(counter, (ushort)9));
                After(() => Window.Value._sendQueue.QueueMessage(set), set.Id);
                Assert.Equal(9, MacPib(counter).UINT16);
                // The counters are read back once the clear is acknowledged
                Assert.IsType<MAC_PIB_Reply>(After(() => OnWindow(() => { MenuItem("Scripts", script).PerformClick(); return 0; }), new Request_MAC_PIB().Id));
                Assert.Equal(0, MacPib(counter).UINT16);
            }
            finally
            {
                CloseDialogs();
                Modems("stop");
            }
        }

        [Fact]
        public void TheAlarmReplyIsAcknowledged()
        {
            Start("PRIME");
            try
            {
                // The Alarm-id message is cast to Status_Reply; a null from a 3 s timeout would
                // make status null and fail on the next line.
                Status_Reply status = (Status_Reply)After(() => OnWindow(() => { MenuItem("Scripts", "Test Alarm Reply").PerformClick(); return 0; }), (uint)HostMessageId.Alarm);
                Assert.Equal(StatusCode.Success, status.Status);
                Thread.Sleep(500);
                // After 500 ms the program's log must not report a timeout for the alarm exchange.
                Assert.DoesNotContain("timed out", OnWindow(() => Basic.BasicForm._logStatus.Text));
            }
            finally
            {
                CloseDialogs();
                Modems("stop");
            }
        }

        /// <summary>
        /// The frames received after the action, as the receive queue hands them on.
        /// </summary>
        static byte[][] Frames(Action action)
        {
            // The concurrent queue lets the raw handler add frames while the test thread later
            // copies them; the handler is removed 500 ms after the action, so only frames arriving
            // in that span are returned.
            System.Collections.Concurrent.ConcurrentQueue<byte[]> frames = new System.Collections.Concurrent.ConcurrentQueue<byte[]>();
            MessageQueue.RawMessageHanderEvent raw = (sender, frame) => frames.Enqueue(frame);
            Window.Value._receiveQueue.RawMessageEventHandler += raw;
            action();
            Thread.Sleep(500);
            Window.Value._receiveQueue.RawMessageEventHandler -= raw;
            return frames.ToArray();
        }

        /// <summary>
        /// A bad CRC and a short frame are refused with a status frame of their id (the FLEX LITE's
        /// for id 1 is one the program does not decode: it is logged raw); junk and the bytes
        /// after a frame are dropped, and the modem answers the next request.
        /// </summary>
        [Theory]
        [InlineData("PRIME", "Send bad PRIME Message", (byte)HostMessageId.Set_Information)]
        [InlineData("FLEX_LITE", "Send bad FLEX LITE Message", (byte)1)]
        public void TheBadMessagesAreRefusedAndTheModemAnswersAfter(string modem, string script, byte id)
        {
            Start(modem);
            try
            {
                Form dialog = Open(script);
                byte[][] refusal = Frames(() => Click(dialog, "button_SendSetInfoBadCRC"));
                // Assert.Equal on sequences makes this true only when exactly one frame came back
                // and its first byte is the id.
                Assert.Equal(new[] { id }, refusal.Select(frame => frame[0]));
                // The status is read as a 16-bit value at byte offset 8 of the refusal frame.
                Assert.Equal(StatusCode.Header_CRC_Error, (StatusCode)BitConverter.ToUInt16(refusal[0], 8));
                refusal = Frames(() => Click(dialog, "button_SendSetInfoShortBytes"));
                // Single needs exactly one frame with the id among whatever arrived.
                Assert.Equal(StatusCode.Invalid_Message_Length, (StatusCode)BitConverter.ToUInt16(refusal.Single(frame => frame[0] == id), 8));
                // Junk must bring back no frame at all, while an oversized frame still gets at
                // least one answer.
                Assert.Empty(Frames(() => Click(dialog, "button_SendJunk")));
                Assert.NotEmpty(Frames(() => Click(dialog, "button_SendInfoTooManyBytes")));
                // Any System_Information subtype of id 1 passes, so the same check fits both modem
                // families.
                Assert.IsAssignableFrom<System_Information>(After(() => Click(dialog, "button_RequestSysInfo"), 1u));
                Close(dialog);
            }
            finally
            {
                CloseDialogs();
                Modems("stop");
            }
        }

        /// <summary>
        /// An .sbin file of two regions, each [index u16][word address u32][bytes u32][CRC32 u32]
        /// and its bytes; a CRC of 0 is not checked.
        /// </summary>
        static byte[] Sbin(bool crc, uint corrupt = 0)
        {
            // Region 0 holds 300 bytes and region 1 holds 500, giving a file of 2 + (14 + 300) +
            // (14 + 500) = 830 bytes. Byte i of region r is (i*7 + r) truncated, so region 1 at i
            // = 40 gives 281, stored as 25.
            MemoryStream file = new MemoryStream();
            file.Write(BitConverter.GetBytes((ushort)2), 0, 2);
            for (ushort region = 0; region < 2; region++)
            {
                byte[] data = Enumerable.Range(0, 300 + 200 * region).Select(i => (byte)(i * 7 + region)).ToArray();
                file.Write(BitConverter.GetBytes(region), 0, 2);
                file.Write(BitConverter.GetBytes(0x3F0000u + 0x1000u * region), 0, 4);
                file.Write(BitConverter.GetBytes(data.Length), 0, 4);
                // Adding corrupt to the real CRC (1 in the bad-file case) gives a CRC that no
                // longer matches the bytes; with crc false the field is written as 0.
                file.Write(BitConverter.GetBytes(crc ? PLC_Message_Library.CRC32.CalculateChecksum(data, data.Length) + corrupt : 0), 0, 4);
                file.Write(data, 0, data.Length);
            }
            return file.ToArray();
        }

        static string Flash(string name, byte[] content)
        {
            // The name is appended straight to "ScriptPart2Tests", so ".sbin" gives
            // "ScriptPart2Tests.sbin" and "bad.sbin" gives "ScriptPart2Testsbad.sbin".
            string path = Path.Combine(Path.GetTempPath(), "ScriptPart2Tests" + name);
            File.WriteAllBytes(path, content);
            Form dialog = Open("Flash PLC Firmware");
            // The dialog's private openFileDialog field is reached by reflection and its FileName
            // set, so the flash starts from this path without a file chooser; renaming that field
            // breaks this line.
            OnWindow(() => ((OpenFileDialog)dialog.GetType().GetField("openFileDialog", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(dialog)).FileName = path);
            Click(dialog, "button_BeginFlash");
            string status = null;
            // Status is polled at most 100 times, 200 ms apart (about 20 s). Whatever the label
            // last showed is returned, so after a timeout the caller's Contains check fails.
            for (int i = 0; i < 100 && !(status = Value(dialog, "label_Status")).Contains("Complete") && !status.Contains("invalid CRC"); i++)
            {
                Thread.Sleep(200);
            }
            // A message box is found only by its type name containing "MessageBox", and it is
            // closed before the dialog.
            Form box = OnWindow(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox")));
            if (box != null)
            {
                Close(box);
            }
            Close(dialog);
            return status;
        }

        static byte[] Upload()
        {
            string path = Path.Combine(Path.GetTempPath(), "ScriptPart2Tests.upload.sbin");
            // Deleting the old file first means the bytes read at the end can only come from this
            // upload.
            File.Delete(path);
            Form dialog = Open("Upload PLC Firmware");
            Set(dialog, "textBox_Firmware", path);
            Click(dialog, "button_BeginUpload");
            WaitUntil(() => Value(dialog, "label_Status").Contains("Complete"), "upload complete");
            Close(dialog);
            return File.ReadAllBytes(path);
        }

        /// <summary>
        /// The flash dialog refuses a file with a bad region CRC; an .sbin flashed (one packet lost
        /// on the way, so the flash starts again), an .srec and a .bin of even and odd size are uploaded back.
        /// </summary>
        [Fact]
        public void AFirmwareFlashedIsUploadedBackByteForByte()
        {
            Environment.SetEnvironmentVariable("PLC_MODEM_LOSE_FLASH", "2");
            try
            {
                Start("PRIME");
            }
            finally
            {
                Environment.SetEnvironmentVariable("PLC_MODEM_LOSE_FLASH", null);
            }
            bool missing = false;
            // For any message that is not a flash reply the null-conditional gives null, which
            // never equals Missing_Packet; once any Missing_Packet reply is seen, the |= keeps
            // missing true.
            MessageQueue.MessageHanderEvent watch = (sender, msg) => missing |= (msg as Firmware_Flash_Reply)?.Status == Firmware_Flash_Reply.FirmwareStatus.Missing_Packet;
            Window.Value._receiveQueue.MessageEventHandler += watch;
            try
            {
                Assert.Contains("invalid CRC", Flash("bad.sbin", Sbin(true, 1)));
                Assert.Contains("Complete", Flash("good.sbin", Sbin(true)));
                Assert.True(missing, "the lost packet reported, the flash started again");
                // With CRC fields of 0 the upload is expected to reproduce the whole file, header
                // included.
                byte[] plain = Sbin(false);
                Assert.Contains("Complete", Flash(".sbin", plain));
                Assert.Equal(plain, Upload());

                // S2 records of 8 words at word addresses 0x3E8000 and 0x3E8008
                string srec = string.Join("\r\n", Enumerable.Range(0, 2).Select(line =>
                {
                    byte[] record = new byte[] { 20, 0x3E, 0x80, (byte)(8 * line) }.Concat(Enumerable.Range(0, 16).Select(i => (byte)(16 * line + i))).ToArray();
                    return "S2" + BitConverter.ToString(record).Replace("-", "") + ((byte)~record.Sum(b => b)).ToString("X2");
                })) + "\r\n";
                Assert.Contains("Complete", Flash(".srec", Encoding.ASCII.GetBytes(srec)));
                byte[] image = Upload();
                // The upload uses the Sbin layout: a u16 region count, a u16 index, then the u32
                // word address at offset 4, so both records come back as one region starting at
                // 0x3E8000.
                Assert.Equal(0x3E8000u, BitConverter.ToUInt32(image, 4));
                // Data starts after the 16-byte header, and the whole tail must equal 0 to 31, so
                // the two contiguous records hold exactly 32 bytes.
                Assert.Equal(Enumerable.Range(0, 32).Select(i => (byte)i), image.Skip(16));

                byte[] bin = Enumerable.Range(0, 1200).Select(i => (byte)(i % 251)).ToArray();
                Assert.Contains("Complete", Flash(".bin", bin));
                Assert.Equal(bin, Upload().Skip(16));
                // An odd size goes out padded to whole words
                byte[] odd = bin.Take(1199).ToArray();
                Assert.Contains("Complete", Flash(".bin", odd));
                // Only the first 1199 bytes are compared, so the padding byte after them is not
                // checked.
                Assert.Equal(odd, Upload().Skip(16).Take(odd.Length));
            }
            finally
            {
                Window.Value._receiveQueue.MessageEventHandler -= watch;
                CloseDialogs();
                Modems("stop");
            }
        }

        [Fact]
        public void TestFlashSendsTheStartOfAFlashAsOftenAsAskedAndCountsTheReplies()
        {
            Start("FLEX_LITE");
            int replies = 0;
            // The handler counts every Firmware_Flash_Reply with Interlocked, so counts from the
            // receive side are not lost.
            MessageQueue.MessageHanderEvent count = (sender, msg) => { if (msg is Firmware_Flash_Reply) Interlocked.Increment(ref replies); };
            Window.Value._receiveQueue.MessageEventHandler += count;
            try
            {
                Form dialog = Open("Test PLC Flash");
                Set(dialog, "checkBox1", "True");
                Set(dialog, "textBox_NumberRequests", "4");
                Click(dialog, "button_Go");
                // Four requests are asked for and five replies are awaited; no message box may be
                // open afterwards.
                WaitUntil(() => replies == 5, "five replies");
                Assert.Null(OnWindow(() => Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.GetType().Name.Contains("MessageBox"))));
                Close(dialog);
            }
            finally
            {
                Window.Value._receiveQueue.MessageEventHandler -= count;
                CloseDialogs();
                Modems("stop");
            }
        }
    }
}
