/*
 * Checks that user text and file messages for G3, PRIME and LITE come back intact after a
 * simulated trip through the modem. Decode writes a message to a serial frame and rebuilds it with
 * MessageFactory. Deliver decodes the sender's request, builds the indication the peer's host
 * would get, and decodes that too. The round-trip helpers wrap each indication in the receiver
 * class supplied by the test, check the names that side reads, and send its ACK back along the
 * same path. Each test sets the static device type, and sometimes the transfer mode, before
 * building any message.
 */
using System;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using User_Messages;
using Xunit;

namespace PLC_Application_Suite.Tests
{
    /// <summary>
    /// What the text and file senders make comes back, after the modem turns the request into an
    /// indication at the peer, as the receiver's class with the names the receiving panel tests;
    /// the receiver's ACK comes back to the sender the same way.
    /// </summary>
    public class UserMessageTests
    {
        /// <summary>
        /// Runs once before the class is first used, so the factory knows the message classes
        /// before any Decode.
        /// </summary>
        static UserMessageTests()
        {
            System_GUI.Program.RegisterMessages();
        }

        static iBaseMessage Decode(iBaseMessage message)
        {
            // MakeMessage writes the body into ms, and MakeSerialMessage builds the frame from it.
            // The factory then chooses the class from the header's ExtendedId, so the result is a
            // fresh object and not the one that was sent.
            MemoryStream ms = new MemoryStream();
            message.MakeMessage(ms);
            byte[] frame = message.MakeSerialMessage(ms);
            return MessageFactory.Instance.GetMessage(frame, 0, new PLC_MessageHeader(frame, 0).ExtendedId);
        }

        // The modem's step: the request as it decodes it, handed to the peer's host as an indication
        static iBaseMessage Deliver(iBaseMessage sent)
        {
            iBaseMessage request = Decode(sent);
            HostBaseMessage indication;
            // For G3, the security flag, IPv6 header and UDP packet are carried across, with a
            // fixed link quality of 200.
            if (request is Data_Transfer_Request_G3)
            {
                Data_Transfer_Request_G3 g3 = (Data_Transfer_Request_G3)request;
                indication = new Data_Transfer_Indication_G3 { Origin = Origin.Device, LinkQualityIndicator = 200, SecurityFlag = g3.SEC, IPv6_Header = g3.IPv6_Header, UDP_Packet = g3.UDP_Packet };
            }
            else if (request is Data_Transfer_Request_PRIME)
            {
                Data_Transfer_Request_PRIME prime = (Data_Transfer_Request_PRIME)request;
                // For PRIME, the destination is kept, the source is set to 7, and the data is
                // passed through.
                indication = new Data_Transfer_Indication_PRIME { Mode = PRIME_PushMode.DataTransferIndication, DestinationAddress = prime.DestinationAddress, SourceAddress = 7, Data = prime.Data };
            }
            else
            {
                // Any other request must be a LITE message in request mode. Its data goes back in
                // indication mode.
                Data_Transfer_LITE lite = Assert.IsType<Data_Transfer_LITE>(request);
                Assert.Equal(PRIME_PushMode.DataTransferRequest, lite.Mode);
                indication = new Data_Transfer_LITE { Origin = Origin.Device, Mode = PRIME_PushMode.DataTransferIndication, Data = lite.Data };
            }
            // The indication is also framed and decoded, so the receiver parses it just as the
            // host would.
            return Decode(indication);
        }

        // As TextMonitor sends a text and tells text from ACK
        static void TextRoundTrip(iDataTransfer sent, Func<iBaseMessage, iDataTransfer> receive)
        {
            // The non-ASCII text shows whether the encoding survives both frames.
            sent.Text = "Grüße 1";
            iDataTransfer received = receive(Deliver(sent));
            Assert.Equal(UserMessageType.DataTransfer, received.MessageType);
            Assert.Equal(MessageSubtype.DataTransferMessage, received.MessageSubtype);
            Assert.Equal("Grüße 1", received.Text);
            // The ACK made by the received object returns through Deliver, as a reply to the
            // sender would.
            iDataTransfer ack = receive(Deliver(received.MakeAck()));
            Assert.Equal(UserMessageType.DataTransfer, ack.MessageType);
            Assert.Equal(MessageSubtype.Acknowledgement, ack.MessageSubtype);
        }

        // As FileTransfer_TX sends and FileTransfer_RX_Monitor tests and answers
        static void FileRoundTrip(iDataTransfer tx, Func<iBaseMessage, iDataTransfer> receive)
        {
            // The sender uses its own names (Data_Transfer, CONTROL). The receiver must read them
            // as FileTransfer and Start, which is the mapping under test.
            tx.MessageType = MessageType.Data_Transfer;
            tx.MessageSubtype = MessageSubtype.CONTROL;
            tx.Text = "dir/a.bin";
            tx.Length = 300;
            tx.NumberOfPages = 2;
            tx.MessageId = 4;
            iDataTransfer start = receive(Deliver(tx));
            Assert.Equal(MessageType.FileTransfer, start.MessageType);
            Assert.Equal(MessageSubtype.Start, start.MessageSubtype);
            // All four values come back as given; the numbers are read as uint: 300, 2 and 4.
            Assert.Equal(new object[] { "dir/a.bin", 300u, 2u, 4u }, new object[] { start.Text, start.Length, start.NumberOfPages, start.MessageId });
            iDataTransfer ack = receive(Deliver(start.MakeAck()));
            Assert.Equal(MessageSubtype.ACK, ack.MessageSubtype);
            Assert.Equal(4u, ack.MessageId);

            // The same tx object is reused for the page, so the type and id set for the start are
            // still in place.
            tx.MessageSubtype = MessageSubtype.DATA;
            tx.Page = 1;
            tx.MessageData = new byte[] { 1, 2, 3 };
            iDataTransfer page = receive(Deliver(tx));
            Assert.Equal(MessageSubtype.Stream, page.MessageSubtype);
            Assert.Equal(1u, page.Page);
            Assert.Equal(tx.MessageData, page.MessageData);

            // The reply starts from the page's ACK and becomes AckReceived, carrying the four
            // bytes of BitConverter.GetBytes(1). The sender must see RESPONSE with the same bytes.
            iDataTransfer missing = page.MakeAck();
            missing.MessageSubtype = MessageSubtype.AckReceived;
            missing.MessageData = BitConverter.GetBytes(1);
            iDataTransfer response = receive(Deliver(missing));
            Assert.Equal(MessageSubtype.RESPONSE, response.MessageSubtype);
            Assert.Equal(missing.MessageData, response.MessageData);
        }

        [Fact]
        public void G3TextAndFileReachThePeer()
        {
            // These static settings are shared across tests, so each test sets them before it
            // creates any message.
            BaseMessage.PLC_Type = DeviceType.G3;
            Data_Transfer.DataTransferMode = DataTransferMode.G3;
            TextRoundTrip(new G3_Text_Message(), m => new G3_Text_Indication(Assert.IsType<Data_Transfer_Indication_G3>(m)));
            FileRoundTrip(new G3_File_Transfer(), m => new G3_File_Indication(Assert.IsType<Data_Transfer_Indication_G3>(m)));
        }

        [Fact]
        public void PrimeTextAndFileReachThePeer()
        {
            BaseMessage.PLC_Type = DeviceType.PRIME_LLC_Convergence;
            Data_Transfer.DataTransferMode = DataTransferMode.PRIME;
            TextRoundTrip(new PRIME_Text_Message(), m => new PRIME_Text_Indication(Assert.IsType<Data_Transfer_Indication_PRIME>(m)));
            FileRoundTrip(new PRIME_File_Transfer(), m => new PRIME_File_Indication(Assert.IsType<Data_Transfer_Indication_PRIME>(m)));
        }

        [Fact]
        public void LiteTextAndFileReachThePeerInTheModesThePanelsTest()
        {
            BaseMessage.PLC_Type = DeviceType.FLEX_Lite;
            TextRoundTrip(new LITE_Text_Message(), m => new LITE_Text_Message(Assert.IsType<Data_Transfer_LITE>(m)));
            FileRoundTrip(new LITE_File_Transfer(), m =>
            {
                Data_Transfer_LITE lite = Assert.IsType<Data_Transfer_LITE>(m);
                Assert.Equal(PRIME_PushMode.Messaging, lite.Mode);
                Assert.Equal(PRIME_PushMode.Transfer, lite.Mode);
                return new LITE_File_Transfer(lite);
            });
        }
    }
}
