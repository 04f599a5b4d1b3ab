/*
 * Exercises the automated test middleware against two modems started by one script, a G3 modem on
 * the first port and a PRIME modem on the second, inside the main window of MainWindowTests. Open
 * starts the modems, picks a free TCP port and passes both ports as command-line settings. It then
 * opens the middleware from the Windows menu and waits until its VCom form lists both rows with
 * their firmware version; every test calls Close in a finally block. Rows are the VComControls in
 * form order, and Check picks which rows the Functions and Configuration menus act on. Exchange
 * plays the test system over TCP. Ask queries a row's modem directly to confirm what a dialog or
 * command changed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using AutomatedTestMiddleware;
using DataConcentrator;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Xunit;
using static PLC_Application_Suite.Tests.MainWindowTests;
using Middleware = AutomatedTestMiddleware.AutomatedTestMiddleware;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The automated test middleware (002), opened from the Windows menu of MainWindowTests' window
    /// on a G3 and a PRIME stand-in modem: its rows and their functions and dialogs, its log
    /// filter, and the test system's XML control link (4-byte big-endian length, then the text).
    /// </summary>
    [Collection("Stand-in modem")]
    public class MiddlewareTests
    {
        /// <summary>
        /// Port base from PLC_MODEM_PORT_BASE, 1 when unset; the modems sit at ttyUSB{Base}0 and
        /// ttyUSB{Base+1}0, e.g. ttyUSB10 and ttyUSB20.
        /// </summary>
        static readonly int Base = int.Parse(Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1");
        Middleware _middleware;
        VComForm _vcom;
        int _port;

        void Open()
        {
            Modems("G3 PRIME");
            // Binding to port 0 lets the system pick a free port, which is read and then released
            // for the middleware to listen on.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            _port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Passed as key=value command-line strings; the object itself is not kept.
            new CommandLineArguments(new[] { string.Format("comports=/dev/ttyUSB{0}0,/dev/ttyUSB{1}0", Base, Base + 1), "middlewareport=" + _port });
            _middleware = OnWindow(() => { MenuItem("Windows", "AutomatedTestMiddleware").PerformClick(); return Application.OpenForms.OfType<Middleware>().Last(); });
            WaitUntil(() => (_vcom = Application.OpenForms.OfType<VComForm>().LastOrDefault()) != null &&
                Rows().Count == 2 && Rows().All(r => r.Text.Contains("Ver 1.4.0.0")), "each row shows its modem's system information");
        }

        void Close()
        {
            // The middleware is closed on the UI thread first, then the modems are stopped.
            OnWindow(() => { _middleware.Close(); return 0; });
            Modems("stop");
        }

        List<VComControl> Rows()
        {
            return _vcom.Controls.OfType<VComControl>().ToList();
        }

        string Text(int row)
        {
            return OnWindow(() => Rows()[row].Text);
        }

        void Check(params bool[] rows)
        {
            // Sets the row checkboxes in order; rows past the end of the array keep their state.
            OnWindow(() => { for (int i = 0; i < rows.Length; i++) Rows()[i].Checked = rows[i]; return 0; });
        }

        static void Click(Control control)
        {
            // Calls the control's protected OnClick by reflection, firing its Click handlers as a
            // user click would, even on controls such as labels that have no PerformClick.
            OnWindow(() => { control.GetType().GetMethod("OnClick", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(control, new object[] { EventArgs.Empty }); return 0; });
        }

        ToolStripItem Menu(Form form, string menu, string item)
        {
            // Searches only the top level and its direct drop-down items, by text.
            return OnWindow(() => ((ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().First(i => i.Text == menu)).DropDownItems.Cast<ToolStripItem>().First(i => i.Text == item));
        }

        /// <summary>
        /// Does what opens a modal dialog (posted, as the dialog's loop holds the window's thread)
        /// and returns the dialog.
        /// </summary>
        static T Dialog<T>(Action open, Func<T, bool> which = null) where T : Form
        {
            // Posted with BeginInvoke so the test thread is not held by the dialog's modal loop;
            // which optionally narrows the match, e.g. by title.
            Window.Value.BeginInvoke(open);
            T dialog = null;
            WaitUntil(() => (dialog = Application.OpenForms.OfType<T>().LastOrDefault(f => which == null || which(f))) != null, typeof(T).Name + " shown");
            // A fixed second for the dialog to finish loading before the test uses it.
            Thread.Sleep(1000);
            return dialog;
        }

        static Control Find(Form form, string name)
        {
            return OnWindow(() => form.Controls.Find(name, true).First());
        }

        static void Set(Form form, string checkBox, bool value)
        {
            OnWindow(() => ((CheckBox)form.Controls.Find(checkBox, true).First()).Checked = value);
        }

        T Ask<T>(int row, iBaseMessage request) where T : class, iBaseMessage
        {
            // The channel is read on the UI thread but used from the test thread, and the reply
            // must match the request's id and the type T within 3 seconds.
            iCommunicationChannel channel = OnWindow(() => Rows()[row].CommunicationChannel);
            channel.Write(request);
            return (T)channel.WaitForMessage(request.Id, 3000, typeof(T));
        }

        /// <summary>
        /// Sends one control message as the test system does and returns the replies asked for.
        /// </summary>
        List<string> Exchange(string xml, int replies = 1, int timeout = 10000)
        {
            using (TcpClient client = new TcpClient("127.0.0.1", _port))
            {
                NetworkStream stream = client.GetStream();
                stream.ReadTimeout = timeout;
                byte[] text = Encoding.ASCII.GetBytes(xml);
                // The length prefix goes in network order: HostToNetworkOrder then GetBytes gives
                // big-endian bytes on a little-endian host, e.g. 20 characters go out as 00 00 00
                // 14.
                stream.Write(BitConverter.GetBytes(IPAddress.HostToNetworkOrder(text.Length)), 0, 4);
                stream.Write(text, 0, text.Length);
                List<string> received = new List<string>();
                while (received.Count < replies)
                {
                    // Each reply is a 4-byte length followed by that many ASCII bytes; a read
                    // blocks up to the stream's timeout and fails with an exception past it.
                    byte[] length = new BinaryReader(stream).ReadBytes(4);
                    received.Add(Encoding.ASCII.GetString(new BinaryReader(stream).ReadBytes(IPAddress.NetworkToHostOrder(BitConverter.ToInt32(length, 0)))));
                }
                return received;
            }
        }

        [Fact]
        public void ItsRowsShowEachModemAndItsFunctionsActOnTheCheckedRows()
        {
            Open();
            try
            {
                // The rows follow the order of the ports given: G3 first, PRIME second.
                Assert.Equal(new[] { DeviceType.G3, DeviceType.PRIME_LLC_Convergence }, OnWindow(() => Rows().Select(r => r.DeviceType).ToArray()));
                // Row 1's address is the second modem's EUI 00:80:E1:00:00:02.
                Assert.Equal("0x00 80 E1 00 00 02", OnWindow(() => Rows()[1].Address.ToString().Trim()));
                Check(true, false);
                OnWindow(() => { Menu(_vcom, "Functions", "G3 Request Status").PerformClick(); return 0; });
                // A freshly started G3 modem reports PAN id and short address 0.
                WaitUntil(() => Rows()[0].Text == "PAN Id: 0x0000  Short Add: 0x0000", "the G3 modem's PAN and short address");
                OnWindow(() => { Menu(_vcom, "Functions", "Reset").PerformClick(); return 0; });
                Assert.Equal("PLC Reset", Text(0));
                // Only row 0 was checked, so the reset leaves row 1 shown as disabled.
                Assert.Equal("COM ttyUSB" + (Base + 1) + "0 - Disabled", Text(1));
                OnWindow(() => { Menu(_vcom, "Functions", "Request System Info").PerformClick(); return 0; });
                WaitUntil(() => Rows()[0].Text.Contains("Ver 1.4.0.0"), "system information again");

                // The row's ports and address
                Form ports = Dialog<Form>(() => Click(Find(_vcom, "button_Diag")), f => f.Text == "Set Ports");
                // The diagnostic port is chosen by list index; index 1 comes back from the modem
                // as SCI_B.
                OnWindow(() => ((ComboBox)ports.Controls.Find("Diag", true)[0]).SelectedIndex = 1);
                Click(OnWindow(() => ports.Controls.OfType<Button>().First()));
                Assert.Equal(Port.SCI_B, Ask<System_Information>(0, new Request_System_Information()).DiagPort);
                Form address = Dialog<Form>(() => Click(Find(_vcom, "label_Address")), f => f.Text == "Change PLC Address");
                // A 64-bit address is typed in, which the row then shows in its own format.
                OnWindow(() => address.Controls.OfType<TextBox>().First().Text = "0x00 0x80 0xE1 0xFF 0xFE 0x00 0x00 0x42");
                Click(OnWindow(() => address.Controls.OfType<Button>().First()));
                WaitUntil(() => Rows()[0].Address.ToString().Trim() == "0x00 80 E1 FF FE 00 00 42", "the new address shown");

                // A rescan finds both modems again
                OnWindow(() => { Menu(_vcom, "Functions", "Rescan for Active PLC's").PerformClick(); return 0; });
                // A rescan rebuilds the rows, and the wait needs both back with their system
                // information.
                WaitUntil(() => Rows().Count == 2 && Rows().All(r => r.Text.Contains("Ver 1.4.0.0")), "rows rebuilt");
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void TheConfigurationAndPhyDialogsSetTheCheckedModems()
        {
            Open();
            try
            {
                Check(true, false);
                // With only the G3 row checked, this menu item opens the G3 configuration dialog.
                Form g3 = Dialog<G3_Load_Config_Dialog>(() => Menu(_vcom, "Configuration", "Set Configuration").PerformClick());
                Set(g3, "checkBox_SetPHY", true);
                Set(g3, "checkBox_TMR", true);
                Click(Find(g3, "button_Apply"));
                // A configured row turns light green.
                WaitUntil(() => Rows()[0].BackColor == System.Drawing.Color.LightGreen, "G3 modem configured");
                Assert.Equal(ToneMapRequestMode.ON, Ask<System_Information_G3>(0, new Request_System_Information()).TMR);

                Form g3Phy = Dialog<G3_PHY_Parameters_Dialog>(() => Menu(_vcom, "Configuration", "Set PHY Parameters").PerformClick());
                // The G3 PHY dialog offers four modulations.
                Assert.Equal(4, OnWindow(() => ((ComboBox)g3Phy.Controls.Find("comboBox_Modulation", true)[0]).Items.Count));
                Set(g3Phy, "checkBox_Set_RX_Parameters", true);
                Set(g3Phy, "checkBox_AGC", false);
                Click(Find(g3Phy, "button_OK"));
                WaitUntil(() => Rows()[0].Text == "PHY Parameters Set", "G3 PHY parameters set");
                // The AGC setting is read back from the modem with a Get Info request for the PHY
                // RX parameters.
                Assert.Equal(AGC.OFF, Ask<Get_G3_PHY_RX_Parameters>(0, new Get_Info_Request() { TLV_Id = Get_Info_TLV_Id.PHY_RX_PARAMETERS }).AGC);

                Check(false, true);
                // With only the PRIME row checked, the same menu item opens the PRIME dialog.
                Form prime = Dialog<PRIME_Load_Config_Dialog>(() => Menu(_vcom, "Configuration", "Set Configuration").PerformClick());
                Set(prime, "checkBox_SetMAC", true);
                Set(prime, "checkBox_ARQ", true);
                Click(Find(prime, "button_Apply"));
                WaitUntil(() => Rows()[1].BackColor == System.Drawing.Color.LightGreen, "PRIME modem configured");
                Assert.Equal(MAC_Default_ARQ.Enabled, Ask<System_Information_PRIME_LLC>(1, new Request_System_Information()).MAC_ARQ);

                Form primePhy = Dialog<PRIME_PHY_Parameters_Dialog>(() => Menu(_vcom, "Configuration", "Set PHY Parameters").PerformClick());
                Set(primePhy, "checkBox_Set_RX_Parameters", true);
                Set(primePhy, "checkBox_Receive_ROBO", true);
                Click(Find(primePhy, "button_Apply"));
                WaitUntil(() => Rows()[1].Text == "PHY Parameters Set", "PRIME PHY parameters set");
                OnWindow(() => { primePhy.Close(); return 0; });
                // ROBO receive mode shows as a set flag in the modem's PHY parameters.
                Assert.True((Ask<PHY_Parameters>(1, new Request_PHY_Parameters()).Flags & PHY_Flags.RX_ROBO_Mode) != 0);
                // Row 0, left unchecked through the PRIME steps, ends up shown as disabled.
                Assert.Equal("COM ttyUSB" + Base + "0 - Disabled", Text(0));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void TheLogFilterHidesAChannel()
        {
            Open();
            try
            {
                Include_Exclude_Lists lists = Dialog<Include_Exclude_Lists>(() => Menu(_middleware, "Log", "Exclude List").PerformClick());
                // The second entry of the exclude list is checked; the test expects it to stand
                // for the second modem's channel.
                OnWindow(() => { ((CheckedListBox)lists.Controls.Find("checkedListBox", true)[0]).SetItemChecked(1, true); return 0; });
                Click(Find(lists, "button_Accept"));
                Control log = Find(_middleware, "richTextBox_Log");
                // Only log text added after this length is examined.
                int before = OnWindow(() => log.Text.Length);
                OnWindow(() => { Menu(_vcom, "Functions", "Request System Info").PerformClick(); return 0; });
                WaitUntil(() => log.Text.Substring(before).Contains("COM ttyUSB" + Base + "0 Received: System Information"), "the G3 modem's reply logged");
                // Half a second more for any entry of the excluded channel to be logged before the
                // test checks that none was.
                Thread.Sleep(500);
                Assert.DoesNotContain("COM ttyUSB" + (Base + 1) + "0", OnWindow(() => log.Text.Substring(before)));
            }
            finally
            {
                Close();
            }
        }

        [Fact]
        public void TheTestSystemLogsAChannelToPcapAndSetsItsModems()
        {
            // An empty temporary file for the middleware to fill with the capture.
            string pcap = Path.GetTempFileName();
            Open();
            try
            {
                string channel = "/dev/ttyUSB" + Base + "0";
                // These replies give the status as the enum's name, e.g. <Status>Success.
                Assert.Contains("<Status>" + StatusCode.Success, Exchange("<InitializeWireShark><ComPort>" + channel + "</ComPort><Path_Name>" + pcap + "</Path_Name></InitializeWireShark>")[0]);
                Assert.Contains("<Status>" + StatusCode.Success, Exchange("<StartWireSharkLogging/>")[0]);
                OnWindow(() => { Menu(_vcom, "Functions", "Request System Info").PerformClick(); return 0; });
                Thread.Sleep(1000);
                Assert.Contains("<Status>" + StatusCode.Success, Exchange("<EndWireSharkLogging/>")[0]);
                // A second start after logging has ended is refused with Invalid_Request.
                Assert.Contains("<Status>" + StatusCode.Invalid_Request, Exchange("<StartWireSharkLogging/>")[0]);

                // The pcap: its header, then each frame that passed (request, then reply) in an Ethernet frame
                byte[] data = File.ReadAllBytes(pcap);
                // Standard pcap global header: the magic number read in host order, link type 1
                // (Ethernet) at offset 20, and 24 bytes in all.
                Assert.Equal(0xA1B2C3D4, BitConverter.ToUInt32(data, 0));
                Assert.Equal(1u, BitConverter.ToUInt32(data, 20));
                List<byte[]> frames = new List<byte[]>();
                // Each record is a 16-byte header, with the captured length at offset 8, followed
                // by that many bytes; e.g. a 60-byte frame at offset 24 puts the next record at 24
                // + 16 + 60 = 100.
                for (int offset = 24; offset < data.Length; offset += 16 + frames.Last().Length)
                {
                    frames.Add(data.Skip(offset + 16).Take(BitConverter.ToInt32(data, offset + 8)).ToArray());
                }
                // The records must cover the file exactly, with no bytes left over.
                Assert.Equal(24 + frames.Sum(f => 16 + f.Length), data.Length);
                // The first two bytes after the 14-byte Ethernet header differ between the request
                // frame and the reply frame.
                Assert.Equal(new byte[] { 1, 0x80 }, frames[0].Skip(14).Take(2).ToArray());
                Assert.Equal(new byte[] { 1, 0 }, frames[1].Skip(14).Take(2).ToArray());

                // This reply gives its status as the number 0.
                Assert.Contains("<Status>0</Status>", Exchange("<AutomatedTestMiniDC_Initialization><ComPort>" + channel + "</ComPort></AutomatedTestMiniDC_Initialization>")[0]);
                // The PRIME modem speaks last; the G3 modem's messages are built as its own (its
                // firmware's 10-byte tone mask)
                Ask<System_Information_PRIME_LLC>(1, new Request_System_Information());
                // The tone mask is ten bytes.
                string status = Exchange("<Set_PHY_RX_Test_Parameters><DeviceType>G3</DeviceType><TestMode>Enabled</TestMode><AGC>Off</AGC>" +
                    "<ToneMask>0x17 0x24 0xFF 0xFF 0xFF 0xFF 0x0F 0 0 0</ToneMask></Set_PHY_RX_Test_Parameters>")[0];
                // The reply counts the devices the parameters reached: one of one here.
                Assert.Contains("set on 1 of 1", status);
                // Reading AGC off back from the G3 modem confirms the setting reached it.
                Assert.Equal(AGC.OFF, Ask<Get_G3_PHY_RX_Parameters>(0, new Get_Info_Request() { TLV_Id = Get_Info_TLV_Id.PHY_RX_PARAMETERS }).AGC);
            }
            finally
            {
                Close();
                File.Delete(pcap);
            }
        }

        [Fact]
        public void ThePrimeConformanceCommandsGoToTheDcAndItsResponsesComeBack()
        {
            // The conformance endpoint is built from the PRIME network description next to the
            // test binaries; it is started with 0 and its port is read back from dc.Port.
            ConformancePort dc = new ConformancePort(Network.Load(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "PRIME.txt")));
            dc.Start(0);
            Open();
            try
            {
                Assert.Contains("<Status>0</Status>", Exchange("<AutomatedTestDC_Initialization><IPv4_Address>127.0.0.1</IPv4_Address><Conformance_Port>" +
                    dc.Port + "</Conformance_Port></AutomatedTestDC_Initialization>")[0]);
                // Nine service nodes are asked for, and the reply is expected to name six.
                string started = Exchange("<StartDataTest><ServiceNodeCount>9</ServiceNodeCount></StartDataTest>")[0];
                Assert.Contains("<Status>" + StatusCode.Success + "</Status>", started);
                Assert.Contains("data test of 6 service nodes", started);
                // Without a service node count, the request fails with ERROR.
                Assert.Contains("<Status>" + StatusCode.ERROR + "</Status>", Exchange("<StartDataTest/>")[0]);
                Exchange("<ConfigureMAC_Frame><CfpLength>40</CfpLength></ConfigureMAC_Frame>");
                // A CFP length of 40 is expected to give a CFP offset of 236 in the frame info.
                Assert.Contains("<CFP_Offset>236</CFP_Offset>", Exchange("<GetFrameInfo/>")[0]);
            }
            finally
            {
                Close();
                dc.Stop();
            }
        }

        /// <summary>
        /// An S-record: its type, address and data, with its count and checksum.
        /// </summary>
        static string SRecord(int type, int address, params byte[] data)
        {
            // S0 records get a 2-byte address; S2, S8 and any other type get 3 bytes.
            int addressBytes = (type == 0) ? 2 : 3;
            // The count byte covers the address, the data and the checksum.
            List<byte> bytes = new List<byte> { (byte)(addressBytes + data.Length + 1) };
            for (int i = addressBytes - 1; i >= 0; i--) bytes.Add((byte)(address >> (8 * i)));
            bytes.AddRange(data);
            // The checksum is the ones' complement of the low byte of the sum of count, address
            // and data. For example, SRecord(0, 0, 0x48) sums 04 + 00 + 00 + 48 = 4C and gives
            // S004000048B3.
            bytes.Add((byte)~bytes.Sum(b => b));
            return "S" + type + string.Concat(bytes.Select(b => b.ToString("X2")));
        }

        [Fact]
        public void TheFirmwareFlashFlashesTheCheckedModemsAndTellsTheTestSystem()
        {
            // Records of an even and of an odd length, and a sectioned binary of an odd length
            string srec = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".srec"), sbin = Path.ChangeExtension(srec, ".sbin");
            // An S0 header, 4 data bytes at 0x3E8000 and 3 at 0x3E8002, then an S8 end record
            // carrying the start address.
            File.WriteAllLines(srec, new[] { SRecord(0, 0, 0x48), SRecord(2, 0x3E8000, 1, 2, 3, 4), SRecord(2, 0x3E8002, 5, 6, 7), SRecord(8, 0x3E8000) });
            File.WriteAllBytes(sbin, new byte[] { 1, 0, 1, 0, 0, 0, 0x3F, 0, 5, 0, 0, 0, 0, 0, 0, 0, 1, 2, 3, 4, 5 });
            Open();
            try
            {
                Check(true, false);
                BrowseForFirmwareFile browse = Dialog<BrowseForFirmwareFile>(() => Menu(_vcom, "Functions", "Firmware Flash").PerformClick());
                // The file name is typed straight into the dialog's box, with no file chooser
                // involved.
                OnWindow(() => browse.Controls.Find("textBox_FileName", true)[0].Text = srec);
                Click(Find(browse, "button_OK"));
                WaitUntil(() => Rows()[0].Text == "Firmware Flash Complete", "the .srec flashed");
                // Only row 0 was checked, so row 1 stays disabled.
                Assert.Equal("COM ttyUSB" + (Base + 1) + "0 - Disabled", Text(1));

                // Sent as the test system would, with a 30-second read timeout for the upgrade to
                // finish.
                string status = Exchange("<FirmwareUpgradeRequest><Filename>" + sbin + "</Filename></FirmwareUpgradeRequest>", 1, 30000)[0];
                Assert.Contains("<StatusDetails>Firmware upgrade completed</StatusDetails>", status);
                // The reply names the channel that was flashed, the first modem's port.
                Assert.Contains("Channel=\"COM ttyUSB" + Base + "0\"", status);
            }
            finally
            {
                Close();
                File.Delete(srec);
                File.Delete(sbin);
            }
        }
    }
}
