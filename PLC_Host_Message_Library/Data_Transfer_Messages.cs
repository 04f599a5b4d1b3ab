/*
 * Defines data transfer messages: a G3 indication whose body packs a link quality byte, a flags
 * byte, an IPv6 header and a UDP packet, plus two subclasses that only change origin, reply kind,
 * push mode, response or text of the classes they inherit. The G3 class parses the fields in wire
 * order after the base header. When writing, it updates the IPv6 payload length and the UDP
 * checksum before serializing each part.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using IP_Protocols;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// G3 DataTransfer.Indication (id 0): [link quality][flags: 0x80 confirmation, 0x02 security]
    /// [IPv6 header 40][UDP header 8][data], the layout of Data_Transfer_Request_G3 with the link
    /// quality in place of the handle. The text and file transfers send it as they are (origin
    /// host), so the modem takes it for a request.
    /// </summary>
    [MessageAttribute("PLC", "Device", "G3", "P1901.2")]
    public class Data_Transfer_Indication_G3 : HostBaseMessage
    {
        [MessageData]
        public byte LinkQualityIndicator { get; set; }
        [MessageData]
        public Confirmation ConfirmationFlag { get; set; }
        [MessageData]
        public Security SecurityFlag { get; set; }
        [MessageData]
        public IPv6Header IPv6_Header { get; set; }
        [MessageData]
        public UDP_Packet UDP_Packet { get; set; }

        public byte[] Data
        {
            // Data has no field of its own: it reads and replaces the UDP packet's payload through
            // casts between byte[] and ByteArray.
            get { return (byte[])UDP_Packet.Data; }
            set { UDP_Packet.Data = (ByteArray)value; }
        }

        public Data_Transfer_Indication_G3()
        {
            Id = (uint)HostMessageId.Data_Transfer;
            Origin = Origin.Host;
            IPv6_Header = new IPv6Header();
            UDP_Packet = new UDP_Packet();
        }

        public Data_Transfer_Indication_G3(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                LinkQualityIndicator = serialData[offset++];
                byte flags = serialData[offset++];
                // Bit 7 of the flags byte gives the confirmation value and bit 1 the security
                // state: 0x82 yields confirmation 1 and Security.Enabled, 0x00 yields 0 and
                // Disabled; other bits are ignored.
                ConfirmationFlag = (Confirmation)((flags >> 7) & 0x01);
                SecurityFlag = ((flags & 0x02) != 0) ? Security.Enabled : Security.Disabled;
                offset = IPv6_Header.ReadIPv6Header(serialData, offset);
                // The data length is added to the offset Read_UDP_Header returns, so the result
                // points past the UDP payload.
                offset = UDP_Packet.Read_UDP_Header(serialData, offset) + UDP_Packet.Data.Length;
            }
            catch (Exception ex)
            {
                // Any failure while parsing, such as reading past the end of a short buffer, is
                // rethrown as InvalidMessageException naming the id and body length, with the
                // original as inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.WriteByte(LinkQualityIndicator);
            byte flags = (byte)(((byte)ConfirmationFlag & 0x01) << 7);
            if (SecurityFlag == Security.Enabled)
            {
                flags |= 0x02;
            }
            messageStream.WriteByte(flags);
            // The payload length is set before GetBytes so the serialized IPv6 header carries the
            // current UDP packet length.
            IPv6_Header.PayloadLength = UDP_Packet.Length;
            byte[] temp = IPv6_Header.GetBytes();
            messageStream.Write(temp, 0, temp.Length);
            // The checksum uses the IPv6 source and destination addresses and must run before
            // UDP_Packet.GetBytes so the written packet carries it.
            UDP_Packet.CalculateCRC(IPv6_Header.SourceAddress, IPv6_Header.DestinationAddress);
            temp = UDP_Packet.GetBytes();
            messageStream.Write(temp, 0, temp.Length);
            // The count is the quality and flags bytes, the IPv6 header taken as 40 bytes, and the
            // UDP bytes; an 8-byte UDP header with 20 data bytes returns 2 + 40 + 28 = 70.
            return 2 + 40 + temp.Length;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("G3 DataTransfer.Indication\r");
            sb.AppendFormat("     LQI:\t\t{0}\r", LinkQualityIndicator);
            sb.AppendFormat("     Confirmation:\t{0}\r", Print.Enum(ConfirmationFlag));
            sb.AppendFormat("     SEC:\t\t{0}\r", Print.Enum(SecurityFlag));
            sb.AppendFormat("     IPv6 Header:\t\t{0}\r", IPv6_Header);
            sb.AppendFormat("     UPD Packet:\t\t{0}\r", UDP_Packet);
            return sb.ToString();
        }
    }

    /// <summary>
    /// A G3 data transfer request in the DC manager layout (the host side of
    /// Data_Transfer_Indication_G3_DC_Manager).
    /// </summary>
    [Message("PLC", "Host", "G3")]
    public class Data_Transfer_Request_G3_DC_Manager : Data_Transfer_Indication_G3_DC_Manager
    {
        public Data_Transfer_Request_G3_DC_Manager()
        {
            // These assignments run after the base constructor, so they override its origin and
            // reply kind while layout and parsing stay inherited.
            Origin = Origin.Host;
            Reply = Reply.Request;
        }

        public Data_Transfer_Request_G3_DC_Manager(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }
    }

    /// <summary>
    /// PRIME DataTransfer.Confirm (id 0, push mode): [mode u16 = confirm][status u16].
    /// </summary>
    [MessageAttribute("PLC", "Device", "PRIME")]
    public class Data_Transfer_Confirm_PRIME : Data_Transfer_Confirm_LITE
    {
        public Data_Transfer_Confirm_PRIME()
        {
            Origin = Origin.Device;
            Mode = PRIME_PushMode.DataTransferConfirm;
        }

        public Data_Transfer_Confirm_PRIME(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override iBaseMessage[] Response()
        {
            // Returning null gives no response messages for this confirm.
            return null;
        }

        public override string ToString()
        {
            // The base text is reused with its PLC LITE label swapped for PRIME.
            return base.ToString().Replace("PLC LITE", "PRIME");
        }
    }
}
