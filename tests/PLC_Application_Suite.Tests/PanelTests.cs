/*
 * Drives the main window's panels on the window's thread through OnWindow, Click, Show and Mode,
 * while a Peer on the second serial port acts as the remote host. The Peer reads the window's
 * Data_Transfer_Indication_G3 messages and answers them with ACKs, file pages, queries and
 * cancels. Each test starts modems with Modems, picks the first port with ChoosePort, and opens
 * the Peer on the second port. Every test stops the modems in finally. Steps follow a handshake:
 * the peer reads each message before it answers, and WaitUntil polls the window's labels and
 * counters until the effect shows.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;
using User_Messages;
using Xunit;
using static PLC_Application_Suite.Tests.MainWindowTests;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// The main window's panels on the stand-in modems (the window of MainWindowTests): texts, a
    /// file each way with a lost page resent, a cancel, the statistics, the MAC PIB panel of each
    /// family in Intermediate mode, a PHY test, a MAC command. The other end of the line is a peer
    /// on the second modem speaking the program's user messages. PLC_MODEM_PORT_BASE moves the ports
    /// (as it moves start-modems.sh's).
    /// </summary>
    [Collection("Stand-in modem")]
    public class PanelTests
    {
        /// <summary>
        /// Read once for the whole class. When the variable is unset the base is 1; a non-numeric
        /// value makes int.Parse throw, so the type cannot be initialised.
        /// </summary>
        static readonly int PortBase = int.Parse(Environment.GetEnvironmentVariable("PLC_MODEM_PORT_BASE") ?? "1");

        /// <summary>
        /// Modem N with base B maps to /dev/ttyUSB{B+N-1}0. With base 1, modem 1 is /dev/ttyUSB10
        /// and modem 2 is /dev/ttyUSB20.
        /// </summary>
        static string Port(int modem)
        {
            return "/dev/ttyUSB" + (PortBase + modem - 1) + "0";
        }

        static T Find<T>(string name) where T : Control
        {
            // Searches the whole control tree on the window's thread and takes the first match. A
            // missing name makes First throw InvalidOperationException; a control of another type
            // throws InvalidCastException.
            return OnWindow(() => (T)Window.Value.Controls.Find(name, true).First());
        }

        static void Click(string name)
        {
            // PerformClick runs the button's Click handler at once, inside this delegate.
            OnWindow(() => { Find<Button>(name).PerformClick(); return 0; });
        }

        static void Show(string page)
        {
            // The first page is selected before the wanted one, so the selection changes on every
            // call. This lets the tab control raise its change events even when the wanted page
            // was already shown. The target is found by the name tabPage plus the given suffix.
            OnWindow(() => { TabControl tabs = Find<TabControl>("tabControlPanels"); tabs.SelectedTab = tabs.TabPages[0]; tabs.SelectedTab = tabs.TabPages["tabPage" + page]; return 0; });
        }

        static void Mode(string mode)
        {
            // Picks the Display Mode entry by the given text through MenuItem, as a user would.
            OnWindow(() => { MenuItem("Display Mode", mode).PerformClick(); return 0; });
        }

        /// <summary>
        /// The host of the other modem: sends the program's messages, reads the other end's.
        /// </summary>
        class Peer : IDisposable
        {
            /// <summary>
            /// The peer's own serial channel, framing messages with PLC_MessageHeader. Dispose
            /// closes it.
            /// </summary>
            readonly SerialCommunicationsChannel _channel = new SerialCommunicationsChannel(new PLC_MessageHeader());
            /// <summary>
            /// Filled by the channel's read event and drained by Next, so the test thread can block
            /// waiting for messages instead of polling.
            /// </summary>
            readonly BlockingCollection<iBaseMessage> _received = new BlockingCollection<iBaseMessage>();

            public Peer(string port)
            {
                // The open is asserted first. The read handler is attached only after the port
                // opens, and every message read is queued in arrival order.
                Assert.True(_channel.OpenSerialPort(port), "open " + port);
                _channel.ReadMessageQueue.MessageEventHandler += (sender, message) => _received.Add(message);
            }

            public void Send(iBaseMessage message)
            {
                _channel.WriteMessageQueue.QueueMessage(message);
            }

            /// <summary>
            /// The next message the other end sent (confirms and reports skipped).
            /// </summary>
            public T Next<T>(Func<Data_Transfer_Indication_G3, T> read)
            {
                iBaseMessage message;
                do
                {
                    // Each message is awaited for up to 10 seconds. Messages of any other type are
                    // dropped and the loop waits again, so a run of reports stretches the total
                    // wait.
                    Assert.True(_received.TryTake(out message, 10000), "message from the other end");
                }
                while (!(message is Data_Transfer_Indication_G3));
                // The caller's read picks the view over the same indication, e.g.
                // G3_Text_Indication or G3_File_Indication.
                return read((Data_Transfer_Indication_G3)message);
            }

            public G3_File_Indication NextFile(MessageSubtype subtype)
            {
                G3_File_Indication file = Next(m => new G3_File_Indication(m));
                // Fails when the next data transfer has another subtype, so callers step through
                // the file handshake strictly in order.
                Assert.Equal(subtype, file.MessageSubtype);
                return file;
            }

            public void Dispose()
            {
                _channel.Close();
            }
        }

        /// <summary>
        /// The Send button stays off from a send until the peer's ACK arrives. Texts from the peer
        /// are acknowledged by the window, and an IntermediateText one also opens an
        /// Intermediate_TextTransfer_G3 form.
        /// </summary>
        [Fact]
        public void TextsGoBothWaysAndAnIntermediateTextOpensItsWindow()
        {
            Modems("G3 G3");
            try
            {
                ChoosePort(Port(1));
                using (Peer peer = new Peer(Port(2)))
                {
                    Show("Text");
                    OnWindow(() => { Find<TextBox>("textBox_Text").Text = "Hello"; Click("button_SendText"); return 0; });
                    // Checked right after the click, before the peer has read anything, so the
                    // button must be disabled within the click handler itself.
                    Assert.False(OnWindow(() => Find<Button>("button_SendText").Enabled), "no second text before the ACK");
                    G3_Text_Indication text = peer.Next(m => new G3_Text_Indication(m));
                    Assert.Equal("Hello", text.Text);
                    peer.Send(text.MakeAck());
                    WaitUntil(() => Find<Button>("button_SendText").Enabled, "ACK enables Send");

                    peer.Send(new G3_Text_Message { Text = "Hi back" });
                    WaitUntil(() => Text("richTextBox_Text").Contains("Rec:\tHi back"), "text received");
                    // The window's ACK for the received text is read here. Skipping it would leave
                    // the ACK queued ahead of the next Next call.
                    Assert.Equal(MessageSubtype.ACK, peer.Next(m => new G3_Text_Indication(m)).MessageSubtype);

                    peer.Send(new G3_Text_Message { Text = "Intermediate", MessageType = MessageType.IntermediateText });
                    WaitUntil(() => Application.OpenForms.OfType<Intermediate_TextTransfer_G3>().Any(f => f.Controls["richTextBox_Received"].Text.Contains("Intermediate")), "intermediate text shown");
                    Assert.Equal(MessageSubtype.ACK, peer.Next(m => new G3_Text_Indication(m)).MessageSubtype);
                    // Closed so this form does not linger into later tests that search
                    // Application.OpenForms.
                    OnWindow(() => { Application.OpenForms.OfType<Intermediate_TextTransfer_G3>().First().Close(); return 0; });
                }
            }
            finally
            {
                // Runs on failure too, so the next test starts with the modems stopped.
                Modems("stop");
            }
        }

        [Fact]
        public void FilesGoBothWaysWithALostPageResentAndAreCounted()
        {
            string sent = Path.GetTempFileName();
            // Byte i is i*7 cut to a byte, e.g. i=40 gives 280-256=24. The bytes therefore vary,
            // and a page placed at the wrong index fails the final compare.
            byte[] content = Enumerable.Range(0, 1000).Select(i => (byte)(i * 7)).ToArray();
            File.WriteAllBytes(sent, content);
            Modems("G3 G3");
            try
            {
                Mode("Basic");
                ChoosePort(Port(1));
                using (Peer peer = new Peer(Port(2)))
                {
                    // The window sends; the peer answers as a receiver that lost page 1
                    Show("FileTransfer");
                    OnWindow(() => { Find<FileBrowseControl>("fileBrowseControl_Send").FileName = sent; Click("button_StartTransfer"); return 0; });
                    G3_File_Indication start = peer.NextFile(MessageSubtype.Start);
                    // 1000 bytes in 256-byte pages gives 4 pages: three full pages and one of 232
                    // bytes.
                    Assert.Equal(new object[] { 1000u, 4u }, new object[] { start.Length, start.NumberOfPages });
                    peer.Send(start.MakeAck());
                    byte[][] pages = new byte[4][];
                    G3_File_Indication next;
                    // Stream pages are kept by index until the window asks for missing pages. Page
                    // 1 is dropped on purpose, leaving a null slot.
                    while ((next = peer.Next(m => new G3_File_Indication(m))).MessageSubtype == MessageSubtype.Stream)
                    {
                        pages[next.Page] = (next.Page == 1) ? null : next.MessageData;
                    }
                    Assert.Equal(MessageSubtype.GetMissingPages, next.MessageSubtype);
                    // The reply lists one missing page, page 1, as a 4-byte int. The window must
                    // ACK it and resend only that page.
                    iDataTransfer missing = next.MakeAck();
                    missing.MessageSubtype = MessageSubtype.AckReceived;
                    missing.NumberOfPages = 1;
                    missing.MessageData = BitConverter.GetBytes(1);
                    peer.Send(missing);
                    peer.NextFile(MessageSubtype.ACK);
                    next = peer.NextFile(MessageSubtype.Stream);
                    pages[next.Page] = next.MessageData;
                    // A reply listing zero missing pages ends the send.
                    iDataTransfer none = peer.NextFile(MessageSubtype.GetMissingPages).MakeAck();
                    none.MessageSubtype = MessageSubtype.AckReceived;
                    none.NumberOfPages = 0;
                    none.MessageData = new byte[2];
                    peer.Send(none);
                    peer.NextFile(MessageSubtype.ACK);
                    // SelectMany throws on a null slot, so this also proves page 1 came again. The
                    // joined pages must equal the file bytes.
                    Assert.Equal(content, pages.SelectMany(page => page).ToArray());
                    WaitUntil(() => Text("label_SendStatus").StartsWith("File Transfer Complete") && Text("_totalFilesSent") == "1", "sent and counted");
                    // The statistics panel shows the modem's reports, which the transfer asked for
                    WaitUntil(() => Text("_averageReceivedSignalStrength") == Print.Enum(RSSI._90_dbuV) && Text("_numberOfPacketsDetected") != "0:", "reports shown");

                    // The peer sends; the window, missing pages 0 and 2, asks for them again
                    G3_File_Transfer file = new G3_File_Transfer { MessageType = MessageType.Data_Transfer, MessageSubtype = MessageSubtype.CONTROL,
                        Text = "dir/received.bin", Length = 1000, NumberOfPages = 4, MessageId = 9 };
                    // The same object carries every page and query after this one, so its name,
                    // MessageId 9 and page count stay fixed throughout the transfer.
                    peer.Send(file);
                    peer.NextFile(MessageSubtype.ACK);
                    // Pages go in the order 1, 3, 2, 0. Before page 2 the window holds only pages
                    // 1 and 3, so its query reply must list 2 missing pages: 0 and 2.
                    foreach (uint page in new uint[] { 1, 3, 2, 0 })
                    {
                        if (page == 2)
                        {
                            file.MessageSubtype = MessageSubtype.QUERY;
                            file.MessageData = new byte[0];
                            peer.Send(file);
                            G3_File_Indication ask = peer.NextFile(MessageSubtype.AckReceived);
                            // The missing page numbers are Int32 values at byte offsets 0 and 4 of
                            // the data.
                            Assert.Equal(new object[] { 2u, 0, 2 }, new object[] { ask.NumberOfPages, BitConverter.ToInt32(ask.MessageData, 0), BitConverter.ToInt32(ask.MessageData, 4) });
                            peer.Send(ask.MakeAck());
                        }
                        file.MessageSubtype = MessageSubtype.DATA;
                        file.Page = page;
                        // Page p is bytes 256p to 256p+255, so page 3 carries only the last 232
                        // bytes.
                        file.MessageData = content.Skip(256 * (int)page).Take(256).ToArray();
                        peer.Send(file);
                    }
                    file.MessageSubtype = MessageSubtype.QUERY;
                    file.MessageData = new byte[0];
                    peer.Send(file);
                    // After all four pages the query reply lists 0 missing pages.
                    G3_File_Indication done = peer.NextFile(MessageSubtype.AckReceived);
                    Assert.Equal(0u, done.NumberOfPages);
                    peer.Send(done.MakeAck());
                    WaitUntil(() => Text("label_ReceiveStatus").Contains("Completed") && Text("_totalFilesReceived") == "1", "received and counted");
                    // Four packets counted and two missing, matching pages 0 and 2 absent at the
                    // first query.
                    Assert.Equal(new[] { 4, 2 }, new[] { Basic.RX_Stats.Packets, Basic.RX_Stats.MissingPackets });
                    // The file is expected in a temp folder named ComPort- plus the lower-cased
                    // port file name, e.g. ComPort-ttyusb10. Only the name part of
                    // dir/received.bin is used.
                    Assert.Equal(content, File.ReadAllBytes(Path.Combine(Path.GetTempPath(), "ComPort-" + Path.GetFileName(Port(1)).ToLower(), "received.bin")));
                }
            }
            finally
            {
                Modems("stop");
                // Deleted after the modems stop, whether or not an assertion failed.
                File.Delete(sent);
            }
        }

        /// <summary>
        /// A cancel clicked mid-send must reach the peer as TransferCanceled and count a TX abort.
        /// A CANCEL from the peer, acting as sender, must end the window's receive and count an RX
        /// abort.
        /// </summary>
        [Fact]
        public void CancelEndsTheTransferAtTheOtherEnd()
        {
            string sent = Path.GetTempFileName();
            File.WriteAllBytes(sent, new byte[600]);
            Modems("G3 G3");
            try
            {
                ChoosePort(Port(1));
                using (Peer peer = new Peer(Port(2)))
                {
                    Show("FileTransfer");
                    OnWindow(() => { Find<FileBrowseControl>("fileBrowseControl_Send").FileName = sent; Click("button_StartTransfer"); return 0; });
                    // ACKing Start lets the window begin streaming. One Stream page is awaited so
                    // that the cancel lands mid-transfer.
                    peer.Send(peer.NextFile(MessageSubtype.Start).MakeAck());
                    peer.NextFile(MessageSubtype.Stream);
                    Click("button_CancelTransfer");
                    G3_File_Indication cancel;
                    // Stream pages already queued are skipped until the cancel shows up.
                    while ((cancel = peer.Next(m => new G3_File_Indication(m))).MessageSubtype != MessageSubtype.TransferCanceled)
                    {
                    }
                    peer.Send(cancel.MakeAck());
                    WaitUntil(() => Text("label_SendStatus") == "File Transfer Canceled" && Basic.TX_Stats.Aborts > 0, "sender canceled");

                    // The receiver is told when the sender cancels
                    G3_File_Transfer file = new G3_File_Transfer { MessageType = MessageType.Data_Transfer, MessageSubtype = MessageSubtype.CONTROL,
                        Text = "canceled.bin", Length = 600, NumberOfPages = 3 };
                    peer.Send(file);
                    // (the sender's stream loop may cancel once more)
                    while ((cancel = peer.Next(m => new G3_File_Indication(m))).MessageSubtype == MessageSubtype.TransferCanceled)
                    {
                        peer.Send(cancel.MakeAck());
                    }
                    // The loop ends on the first message that is not a cancel, which must be the
                    // window's ACK of the new transfer's control message.
                    Assert.Equal(MessageSubtype.ACK, cancel.MessageSubtype);
                    file.MessageSubtype = MessageSubtype.CANCEL;
                    peer.Send(file);
                    WaitUntil(() => Text("label_ReceiveStatus") == "File transfer canceled." && Basic.RX_Stats.Aborts > 0, "receiver canceled");
                }
            }
            finally
            {
                Modems("stop");
                File.Delete(sent);
            }
        }

        /// <summary>
        /// Takes the TreeView among the children of the tab page's first control. It touches
        /// controls directly, so callers run it on the window thread, as Node does.
        /// </summary>
        static TreeView MacPibTree()
        {
            return Window.Value.Controls.Find("tabPageMACPIB", true).First().Controls[0].Controls.OfType<TreeView>().First();
        }

        static string Node(string name)
        {
            return OnWindow(() =>
            {
                // Find with true searches every level by node Name; the first match is used.
                TreeNode[] nodes = MacPibTree().Nodes.Find(name, true);
                // Text only once a reply for the node came (its bytes are kept in Tag)
                return (nodes.Length == 0 || nodes[0].Tag == null) ? "" : nodes[0].Text;
            });
        }

        /// <summary>
        /// Four modems, one per family, are visited in turn. Each tuple holds the modem number, the
        /// set message, the node name, the suffix of the modem's own value, the suffix after the
        /// set, and whether the Tools text-transfer entry is enabled.
        /// </summary>
        [Fact]
        public void MacPibPanelOfEachFamilyShowsTheModemsValuesAndReadsBackASetOne()
        {
            Modems("G3 P1901_2 PRIME FLEX_LITE");
            try
            {
                Mode("Intermediate");
                // 0x0105 is 261 decimal, the value the node must end with after the set.
                Set_G3_MAC_PIB g3 = new Set_G3_MAC_PIB { G3_MAC_TLV = new G3_MAC_PIB_TLV(G3_MAC_PIB.Bad_CRC_Count, 0x0105) };
                Set_MAC_PIB prime = new Set_MAC_PIB();
                prime.MAC_TLV_List.Add(new MAC_PIB_TLV(MAC_PIB.Max_CTLRE_TX, (byte)5));
                Set_MAC_PIB lite = new Set_MAC_PIB();
                lite.MAC_TLV_List.Add(new MAC_PIB_TLV(MAC_PIB.MaxBe, (ushort)7));
                // The Tools entry of the intermediate text window is off where that window sends nothing
                foreach (var family in new[] {
                    Tuple.Create(1, (iBaseMessage)g3, string.Format("0x{0:X8}", G3_MAC_PIB.Bad_CRC_Count.ID), " = 0", " = 261", true),
                    Tuple.Create(2, (iBaseMessage)g3, string.Format("0x{0:X8}", G3_MAC_PIB.Bad_CRC_Count.ID), " = 0", " = 261", false),
                    Tuple.Create(3, (iBaseMessage)prime, "0x18", " = 3", " = 5", true),
                    Tuple.Create(4, (iBaseMessage)lite, "0x9000", " = 0", " = 7", false) })
                {
                    ChoosePort(Port(family.Item1));
                    if (family.Item1 == 1)
                    {
                        // A neighbour table entry in the 9-byte layout (no phase) is listed under its table
                        Window.Value._sendQueue.QueueMessage(new Set_G3_MAC_PIB { G3_MAC_TLV = new G3_MAC_PIB_TLV {
                            PIB = G3_MAC_PIB.Neighbor_Table.ID, Length = 9, Value = new ByteArray(new byte[] { 0, 0, 0, 0, 0, 0, 7, 3, 1 }) } });
                    }
                    Show("MACPIB");
                    // Node returns an empty string until a reply arrives, so a match here also
                    // shows that the modem answered.
                    WaitUntil(() => Node(family.Item3).EndsWith(family.Item4), "the modem's value of " + family.Item3);
                    if (family.Item1 == 1)
                    {
                        string table = string.Format("0x{0:X8}", G3_MAC_PIB.Neighbor_Table.ID);
                        WaitUntil(() => OnWindow(() => MacPibTree().Nodes.Find(table, true).SelectMany(n => n.Nodes.Cast<TreeNode>()).Any(n => n.Text.Contains("LQI=7 ") && n.Text.Contains("Age=3 Neighbor=T"))), "the neighbour entry");
                    }
                    Assert.Equal(family.Item6, OnWindow(() => MenuItem("Tools", "textTransferToolStripMenuItem").Enabled));
                    // Queued straight to the window's send queue. The page is then selected again
                    // before waiting for the new value.
                    Window.Value._sendQueue.QueueMessage(family.Item2);
                    Show("MACPIB");
                    WaitUntil(() => Node(family.Item3).EndsWith(family.Item5), "the value set of " + family.Item3);
                }
            }
            finally
            {
                // Returns to Basic mode so later tests start from it.
                Mode("Basic");
                Modems("stop");
            }
        }

        /// <summary>
        /// On a PRIME modem in Zero Configuration mode, the TX button toggles test mode. The label,
        /// the button text and the modem's own PHY flags must all agree.
        /// </summary>
        [Fact]
        public void PhyTestStartsAndEndsWithItsParametersShown()
        {
            Modems("PRIME");
            try
            {
                Mode("Zero Configuration");
                ChoosePort(Port(1));
                Show("PHYTest");
                Click("button_TX_Control");
                WaitUntil(() => Basic.PHY_TestActive && Text("TX Test Mode") == "On" && Text("button_TX_Control") == "End PHY test", "TX test started");
                // Reads the modem's flags anew on each call by requesting PHY parameters and
                // awaiting reply id 138 of type PHY_Parameters.
                Func<PHY_Flags> flags = () => ((PHY_Parameters)SendAndWait(new Request_PHY_Parameters(), () => Window.Value.WaitForResponse(138u, typeof(PHY_Parameters)))).Flags;
                // Masked so only the TX test bit is compared; other flags may be set.
                Assert.Equal(PHY_Flags.TX_TEST_MODE_ON, flags() & PHY_Flags.TX_TEST_MODE_ON);
                Click("button_TX_Control");
                // Also waits for InitializedComplete, so the flag read below runs only once the
                // window reports it.
                WaitUntil(() => !Basic.PHY_TestActive && Text("button_TX_Control").StartsWith("Start") && Window.Value.InitializedComplete, "TX test ended");
                Assert.Equal((PHY_Flags)0, flags() & PHY_Flags.TX_TEST_MODE_ON);
            }
            finally
            {
                Mode("Basic");
                Modems("stop");
            }
        }

        [Fact]
        public void MacCommandIsSentAndAnswered()
        {
            Modems("PRIME");
            try
            {
                ChoosePort(Port(1));
                // The wait for reply 147 starts before the click, so a fast reply is not missed.
                System.Threading.Tasks.Task<iBaseMessage> reply = System.Threading.Tasks.Task.Run(() => Window.Value.WaitForResponse(147u, typeof(DiagnositcStatus)));
                // Posted with BeginInvoke so the test thread goes on while the menu handler shows
                // the dialog.
                Window.Value.BeginInvoke(new Action(() => MenuItem("Tools", "sendMacCommandToolStripMenuItem").PerformClick()));
                WaitUntil(() => Application.OpenForms.OfType<SendMacCommand>().Any(), "MAC command dialog");
                OnWindow(() =>
                {
                    Form dialog = Application.OpenForms.OfType<SendMacCommand>().First();
                    // The raw bytes are written as space-separated hex.
                    dialog.Controls["textBox_RawData"].Text = "12 34 ab";
                    ((Button)dialog.Controls["button_SendCommand"]).PerformClick();
                    return 0;
                });
                // Result blocks until the waiting task ends. A failed wait surfaces as an
                // AggregateException here.
                Assert.Equal(StatusCode.Success, ((DiagnositcStatus)reply.Result).Status);
                // Sending the command must also close the dialog.
                WaitUntil(() => !Application.OpenForms.OfType<SendMacCommand>().Any(), "dialog closed");
            }
            finally
            {
                Modems("stop");
            }
        }
    }
}
