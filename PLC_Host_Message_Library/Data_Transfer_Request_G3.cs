/*
 * Models a G3 data-transfer request sent from host to device and converts it between object and
 * serial bytes. ReadMessage, also run by the (byte[], int) constructor, decodes the base header
 * fields, an NSDU handle, one flags byte, an IPv6 header and a UDP header in that order, each step
 * returning the offset for the next. MakeMessage writes the same fields in the same order. The
 * IPv6 header and UDP packet objects created by the default constructor serve both directions, and
 * Response names Data_Transfer_Confirm_G3 as the expected reply.
 */
using System;
using System.Text;

using IP_Protocols;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host","G3","P1901.2")]
    [MiddleWareAttribute(0x100C, global::PLC_Attributes.MessageType.Request, MiddlewareDevices.Device_1004, MiddlewareDevices.Device_1005)]
    public class Data_Transfer_Request_G3 : HostBaseMessage
    {
        /// <summary>
        /// Written as the first body byte by MakeMessage and read back from it by ReadMessage, so
        /// any value from 0 to 255 round-trips unchanged.
        /// </summary>
        private byte nsduHandle;
        [MessageDataAttribute]
        public byte NSDU_Handle
        {
            get { return nsduHandle; }
            set { nsduHandle = value; }
        }

        /// <summary>
        /// QoS, SEC and DRoute share one flags byte as bits 0x04, 0x02 and 0x01; a set bit means
        /// Higher_Priority or Enabled.
        /// </summary>
        private QualityOfService _QoS;
        [MessageDataAttribute]
        public QualityOfService QoS
        {
            get { return _QoS; }
            set { _QoS = value; }
        }

        private Security _SEC;
        [MessageDataAttribute]
        public Security SEC
        {
            get { return _SEC; }
            set { _SEC = value; }
        }

        private DiscoveryRoute _DRoute;
        [MessageDataAttribute]
        public DiscoveryRoute DRoute
        {
            get { return _DRoute; }
            set { _DRoute = value; }
        }

        /// <summary>
        /// MakeMessage overwrites PayloadLength and takes the source and destination addresses for
        /// the UDP checksum, so those addresses must be set before encoding.
        /// </summary>
        private IPv6Header _IPv6_Header;
        [MessageDataAttribute]
        public IPv6Header IPv6_Header
        {
            get { return _IPv6_Header; }
            set { _IPv6_Header = value; }
        }

        private UDP_Packet _UDP_Packet;
        [MessageDataAttribute]
        public UDP_Packet UDP_Packet
        {
            get { return _UDP_Packet; }
            set { _UDP_Packet = value; }
        }

        /// <summary>
        /// Reads and writes the UDP packet's payload through casts between byte[] and ByteArray, so
        /// UDP_Packet must be non-null.
        /// </summary>
        public byte[] Data
        {
            get
            {
                return (byte[])UDP_Packet.Data;
            }
            set
            {
                UDP_Packet.Data = (ByteArray)value;
            }
        }

        /// <summary>
        /// The header objects are created here because ReadMessage, MakeMessage and Data
        /// dereference them without null checks.
        /// </summary>
        public Data_Transfer_Request_G3()
        {
            Id = 0x00;
            base.Origin = PLC_Message_Library.Origin.Host;
            base.Reply = PLC_Message_Library.Reply.Request;
            MessageBodyLength = 0;

            IPv6_Header = new IPv6Header();
            UDP_Packet = new UDP_Packet();
        }

        public Data_Transfer_Request_G3(byte[] serialData, int offset)
            :this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);

                NSDU_Handle = serialData[offset++];

                // Each flag property is reset to its default before its bit is tested, so a
                // re-read never keeps an earlier value; 0x05 gives Higher_Priority, security
                // Disabled and discovery route Enabled, and other bits are ignored.
                byte buf = serialData[offset++];
                QoS = QualityOfService.Standard_Priority;
                if ((buf & (byte)0x04) == (byte)0x04)
                {
                    QoS = QualityOfService.Higher_Priority;
                }
                SEC = Security.Disabled;
                if ((buf & (byte)0x02) == (byte)0x02)
                {
                    SEC = Security.Enabled;
                }
                DRoute = DiscoveryRoute.Disabled;
                if ((buf & (byte)0x01) == (byte)0x01)
                {
                    DRoute = DiscoveryRoute.Enabled;
                }

                offset = IPv6_Header.ReadIPv6Header(serialData, offset);
                offset = UDP_Packet.Read_UDP_Header(serialData, offset);
            }
            catch (Exception ex)
            {
                // Any failure, including an index past the end of serialData, is rethrown as
                // InvalidMessageException with the cause attached; Id and MessageBodyLength show
                // whatever they held at that moment.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= "
                    + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }
            return offset;
        }
        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();

            buf.Append("G3 DataTransfer.Request\r");
            buf.AppendFormat("     NSDU Handle:\t{0}\r", NSDU_Handle);
            buf.AppendFormat("     D-Route:\t{0}\r", Print.Enum(DRoute));
            buf.AppendFormat("     SEC:\t\t{0}\r", Print.Enum(SEC));
            buf.AppendFormat("     QoS:\t\t{0}\r", Print.Enum(QoS));
            buf.AppendFormat("     IPv6 Header:\t\t{0}\r", this.IPv6_Header.ToString());
            buf.AppendFormat("     UPD Packet:\t\t{0}\r", this.UDP_Packet.ToString());

            return buf.ToString();
        }
        public override iBaseMessage[] Response()
        {
            iBaseMessage dtc = new Data_Transfer_Confirm_G3();
            return new iBaseMessage[] { dtc };
        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            try
            {
                // Computed from the UDP packet length before any byte is written; a UDP packet of
                // Length 20 gives 8 + 32 + 20 + 2 + 4 = 66.
                MessageBodyLength = 8 + 32 + UDP_Packet.Length + 2 + 4;            
                
                messageStream.WriteByte(NSDU_Handle);
                // Inverse of the flag decoding in ReadMessage: Higher_Priority with security
                // Enabled and discovery route Disabled yields 0x06.
                byte buf = 0;
                if (QoS == QualityOfService.Higher_Priority)
                {
                    buf |= (byte)0x04;
                }
                if (SEC == Security.Enabled)
                {
                    buf |= (byte)0x02;
                }
                if (DRoute == DiscoveryRoute.Enabled)
                {
                    buf |= (byte)0x01;
                }
                messageStream.WriteByte(buf);

                // Copied before serializing so the emitted IPv6 header carries the current payload
                // size.
                IPv6_Header.PayloadLength = UDP_Packet.Length;
                byte[] temp = IPv6_Header.GetBytes();
                messageStream.Write(temp, 0, temp.Length);

                // The checksum depends on the IPv6 addresses and is taken before the UDP bytes, so
                // changing an address or the payload afterwards requires another MakeMessage call.
                UDP_Packet.CalculateCRC(IPv6_Header.SourceAddress, IPv6_Header.DestinationAddress);
                temp = UDP_Packet.GetBytes();
                messageStream.Write(temp, 0, temp.Length);
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= "
                    + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return this.TotalMessageLength;
        }
    }
}
