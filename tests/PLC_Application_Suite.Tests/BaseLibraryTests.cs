/*
 * Unit tests for the message library and shared helpers. Several tests build a message into a
 * serial frame and feed it back through a MessageQueue, so encoding and decoding are checked
 * together; others check mask enums, word arrays, the UDP checksum, tone mask sizing, the log
 * control, TLV round trips, command-line and number parsing, and socket channels. The assembly
 * attribute runs tests one at a time, so static settings such as BaseMessage.PLC_Type and
 * FirmwareVersion are not changed under a test by another. Tests that make Windows Forms controls
 * make them on MainWindowTests' shared window thread.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ApplicationSuiteLibrary;
using IP_Protocols;
using PLC_Message_Library;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace PLC_Application_Suite.Tests
{
    public class BaseLibraryTests
    {
        [Fact]
        public void MessageSplitAcrossPacketsIsFramedAndDecodedThroughTheFactory()
        {
            // Registers the program's message factories; without them the queue could not turn the
            // frame back into a Link_Quality_Control.
            System_GUI.Program.RegisterMessages();
            Link_Quality_Control sent = new Link_Quality_Control();
            sent.ControlMask = LinkQualityControlMask.Enable_Link_Quality_Report;
            sent.ReportInterval = 7;
            MemoryStream ms = new MemoryStream();
            // MakeMessage writes only the body into ms; MakeSerialMessage then wraps that body in
            // the serial frame the queue parses.
            sent.MakeMessage(ms);
            byte[] frame = sent.MakeSerialMessage(ms);

            MessageQueue receiveQueue = new MessageQueue(new PLC_MessageHeader());
            Link_Quality_Control received = null;
            Thread sender = new Thread(() =>
            {
                // The delay lets WaitForMessage below start waiting before any bytes arrive.
                Thread.Sleep(100);
                // The frame comes in two pieces, its first three bytes alone, so the queue must
                // keep a partial frame until the rest is queued.
                receiveQueue.QueueMessage(new byte[] { frame[0], frame[1], frame[2] });
                receiveQueue.QueueMessage(frame.Skip(3).ToArray());
            });
            sender.Start();
            // Blocks up to 3000 ms for a message with the sent id and type.
            received = receiveQueue.WaitForMessage(sent.Id, typeof(Link_Quality_Control), 3000) as Link_Quality_Control;

            Assert.Equal(7, received.ReportInterval);
            Assert.Equal(LinkQualityControlMask.Enable_Link_Quality_Report, received.ControlMask);
            // The first wait took the message, so a second wait for the same id finds none and
            // throws after 100 ms.
            Assert.Throws<MessageTimeOutException>(() => receiveQueue.WaitForMessage(sent.Id, null, 100));
        }

        [Fact]
        public void EachCombinedLinkQualityMaskSetsTheBitsItNames()
        {
            // Each combined member must equal the OR of the two single flags its name lists.
            Assert.Equal(LinkQualityControlMask.Enable_Channel_Synchronization | LinkQualityControlMask.Enable_MAC_Statistics_Report,
                LinkQualityControlMask.Enable_Channel_Synch_and_MAC_Statistics);
            Assert.Equal(LinkQualityControlMask.Enable_Link_Quality_Report | LinkQualityControlMask.Enable_MAC_Statistics_Report,
                LinkQualityControlMask.Enable_Link_Quality_Report_and_Mac_Statistics);
        }

        [Fact]
        public void AWriteBlobIsFramedWithItsDataAndEndsWhereItsBlobEnds()
        {
            System_GUI.Program.RegisterMessages();
            WriteBlob sent = new WriteBlob();
            sent.BlobDataArray = new ByteArray(new byte[] { 1, 2, 3 });
            MemoryStream ms = new MemoryStream();
            sent.MakeMessage(ms);
            byte[] frame = sent.MakeSerialMessage(ms);
            // ReadMessage returns where its read of the frame ends; matching TotalMessageLength
            // shows the read stops after the blob's three bytes.
            Assert.Equal(sent.TotalMessageLength, new WriteBlob().ReadMessage(frame, 0));

            MessageQueue receiveQueue = new MessageQueue(new PLC_MessageHeader());
            // The whole frame is queued at once, 100 ms after the wait below starts.
            new Thread(() => { Thread.Sleep(100); receiveQueue.QueueMessage(frame); }).Start();
            WriteBlob received = receiveQueue.WaitForMessage(sent.Id, typeof(WriteBlob), 3000) as WriteBlob;
            Assert.Equal(new byte[] { 1, 2, 3 }, received.BlobDataArray.Data);
        }

        [Fact]
        public void WordArrayParsesHexWordsAndWritesThemLittleEndian()
        {
            // Words are split on spaces and read as hex: "FE80" gives 0xFE80, "0" gives 0, "7755"
            // gives 0x7755.
            WordArray words = new WordArray("FE80 0 7755", ' ');
            MemoryStream ms = new MemoryStream();
            words.MakeMessage(ms);
            // Each word is written low byte first, so 0xFE80 becomes 80 FE; three words make six
            // bytes.
            Assert.Equal(new byte[] { 0x80, 0xFE, 0, 0, 0x55, 0x77 }, ms.ToArray());

            WordArray read = new WordArray(3);
            // A WordArray sized for three words reads exactly six bytes and returns that count.
            Assert.Equal(6, read.ReadMessasge(ms.ToArray(), 0));
            Assert.Equal(new ushort[] { 0xFE80, 0, 0x7755 }, (ushort[])read);
        }

        [Fact]
        public void UdpChecksumFollowsTheIPv6PseudoHeaderRule()
        {
            UDP_Packet udp = new UDP_Packet();
            udp.SourcePort = 0x1234;
            udp.DestinationPort = 0xF0BF;
            udp.Data = new byte[] { (byte)'h', (byte)'i', (byte)'!' };

            // The checksum covers the IPv6 pseudo-header built from the two addresses as well as
            // the ports and the three-byte payload.
            Assert.Equal(0x7676, udp.CalculateCRC(new IPv6Address("FE80:0:0:0:0:0:0:1"), new IPv6Address("FE80:0:0:0:0:0:0:2")));

            UDP_Packet read = new UDP_Packet();
            read.Read_UDP_Header(udp.GetBytes(), 0);
            Assert.Equal(new byte[] { (byte)'h', (byte)'i', (byte)'!' }, (byte[])read.Data);
            // The checksum parsed back from GetBytes' output equals the one computed above.
            Assert.Equal(0x7676, read.CRC);
        }

        [Fact]
        public void ToneMaskIsSizedByFamilyAndFirmwareAndConvertsToAndFromText()
        {
            // ToneMask sizes itself from these static settings, which stay set for any later test
            // in the process.
            BaseMessage.PLC_Type = DeviceType.G3;
            BaseMessage.FirmwareVersion = 0x05000000;
            // For G3, firmware 0x05000000 gives a 14-byte mask and 0x02000000 a 12-byte one.
            Assert.Equal(14, new ToneMask().Length);
            BaseMessage.FirmwareVersion = 0x02000000;
            Assert.Equal(12, new ToneMask().Length);

            ToneMaskConverter converter = new ToneMaskConverter();
            // Text to mask, back to text, and to a mask again must keep the four bytes as given.
            ToneMask mask = (ToneMask)converter.ConvertFrom("FF 0F 00 01");
            ToneMask back = (ToneMask)converter.ConvertFrom(converter.ConvertTo(mask, typeof(string)));
            Assert.Equal(new byte[] { 0xFF, 0x0F, 0x00, 0x01 }, (byte[])back.ToneMaskArray);
        }

        [Fact]
        public void LogControlWritesWhatItLogsToItsFile()
        {
            // A new GUID-named folder under the temp path means no earlier run's file can already
            // hold the entry.
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "Logfile.log");
            // Controls are made on the shared window's thread: under Mono, the first control made
            // in the process fixes the thread WindowsFormsSynchronizationContext posts to (scripts)
            LogControl log = MainWindowTests.OnWindow(() => new LogControl());
            MainWindowTests.OnWindow(() => { log.CreateControl(); return 0; });
            log.LogToScreen = false;
            log.LogToFile = true;
            log.LogFilename = file;
            log.Log("modem reset");
            // The logger thread creates the file before it writes the entry, so wait for the text
            Func<string> text = () => { try { return File.ReadAllText(file); } catch (IOException) { return ""; } };
            MainWindowTests.WaitUntil(() => text().Contains("modem reset"), "the entry reaches the log file");
        }

        [Fact]
        public void ATlvNumberReadsBackAndIsSentAgainAsItCame()
        {
            // A TLV with the LSID id holding 258 as a 16-bit value.
            Common.TLV set = new Common.TLV(CalraVan.Messages.TLV_Id.LSID) { UINT16 = 258 };
            Assert.Equal(258, set.UINT16);
            MemoryStream sent = new MemoryStream();
            set.MakeTLV(sent);
            MemoryStream again = new MemoryStream();
            // Parses the written bytes from offset 0 into a new TLV and writes it again; equal
            // bytes show that parsing keeps everything the first write put out.
            new Common.TLV(sent.ToArray(), 0).MakeTLV(again);
            Assert.Equal(sent.ToArray(), again.ToArray());
        }

        [Fact]
        public void CommandLineArgumentsReadKeyValuePairsAndFlags()
        {
            CommandLineArguments args = new CommandLineArguments(new string[] { "BaudRate=115200", "rtsdisable" });
            // The key is found regardless of case: "BaudRate" is stored, "baudrate" is asked for.
            Assert.Equal(115200, args.GetInt("baudrate", 57600));
            // A key not given returns the default passed in.
            Assert.Equal(8, args.GetInt("databits", 8));
            // "rtsdisable" has no value, so GetInt gives 0 for it, while Exists still reports it
            // as present.
            Assert.Equal(0, args.GetInt("rtsdisable", 0));
            Assert.True(args.Exists("rtsdisable"));
        }

        [Fact]
        public void ParseStringReadsDecimalAndHex()
        {
            ApplicationForm form = MainWindowTests.OnWindow(() => new ApplicationForm());
            Assert.Equal(12u, form.ParseString("12"));
            // Text with a hex letter is read as hex with or without 0x: "0x1A" and "1A" both give
            // 26, while "12" gives decimal 12.
            Assert.Equal(0x1Au, form.ParseString("0x1A"));
            Assert.Equal(0x1Au, form.ParseString("1A"));
            // Empty text gives 0.
            Assert.Equal(0u, form.ParseString(""));
        }

        [Fact]
        public void SocketChannelsTellAFailedOpenAndTheServerClosesTheConnectionsItDrops()
        {
            // Port 0 lets the system pick a free port; the listener is stopped at once so the port
            // is free but nothing listens on it.
            TcpListener free = new TcpListener(IPAddress.Loopback, 0);
            free.Start();
            int port = ((IPEndPoint)free.LocalEndpoint).Port;
            free.Stop();
            // Nothing listens on the port yet
            Assert.False(new SocketClientCommunicationChannel(new PLC_MessageHeader(), "127.0.0.1", port).Open());

            // Opened with a host and no port it fails, and the same channel then opens
            SocketServerCommunicationChannel server = new SocketServerCommunicationChannel("127.0.0.1", port);
            List<SocketThreadParameters> closed = new List<SocketThreadParameters>();
            // Records each connection the server closes; the lock is there because the test thread
            // reads the list inside WaitUntil.
            server.Socket.CloseEvent += arg => { lock (closed) closed.Add(arg); };
            Assert.False(server.Open("127.0.0.1"));
            Assert.True(server.Open());
            try
            {
                // The listener binds on a thread of its own
                TcpClient first = null;
                // Up to 50 attempts 100 ms apart, about 5 s, for the listener to start accepting.
                for (int i = 0; i < 50 && first == null; i++)
                {
                    try { first = new TcpClient("127.0.0.1", port); }
                    catch (SocketException) { Thread.Sleep(100); }
                }
                using (first)
                {
                    MainWindowTests.WaitUntil(() => server.Connection != null, "first client accepted");
                    // Kept to see the second client's connection replace it.
                    SocketThreadParameters firstConnection = server.Connection;
                    TcpClient second = new TcpClient("127.0.0.1", port);
                    // The second client's connection replaces the first, which is closed
                    first.GetStream().ReadTimeout = 5000;
                    // Read returning 0 is end of stream: the server closed the first connection.
                    Assert.Equal(0, first.GetStream().Read(new byte[1], 0, 1));
                    MainWindowTests.WaitUntil(() => server.Connection != firstConnection, "second client's connection stored");
                    // A client that closes has its connection closed at the server too
                    SocketThreadParameters secondConnection = server.Connection;
                    second.Close();
                    MainWindowTests.WaitUntil(() => { lock (closed) return closed.Contains(secondConnection); }, "second connection closed");
                }
            }
            finally
            {
                // Closes the server even when an assertion above fails.
                server.Close();
            }
        }
    }
}
