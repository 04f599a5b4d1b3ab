/*
 * Represents one routing-table entry from a G3 MAC PIB reply: a destination address and a next
 * hop. The base class parses the reply and its TLV. ReadMessage copies the PIB id and index from
 * that TLV and reads the two addresses from its value only when Status is SUCCESS. MakeMessage
 * works the other way: it rebuilds the shared MAC_PIB_TLV from the properties and writes it after
 * the status, replacing whatever ReadMessage left there.
 */
using System;
using System.IO;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// MAC-59: MAC PIB G3 - Routing table
    /// </summary>
    [MiddleWareAttribute(MessageType.MIDDLEWARE, 8202, new MiddlewareDevices[] {MiddlewareDevices.G3_MODEM_FTDI, MiddlewareDevices.G3_MODEM_FTDI_HEX})]
    [MessageAttribute("PLC", "Device", new string[] { "G3", "P1901.2" })]
    public class G3_MAC_PIB_RoutingTable : G3_MAC_PIB_Reply
	{
        uint pibId;
        UInt16 index;
        UInt16 destinationAddress;
        UInt16 nextHop;
        /// <summary>
        /// MAC PIB Id: 0x[07]0008XX
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X8}")]
        public uint PIB_Id { get { return pibId; } set { pibId = value; } }
        /// <summary>
        /// MAC PIB Routing Table - Index
        /// </summary>
        [MessageDataAttribute()]
        public UInt16 Index { get { return index; } set { index = value; } }

        /// <summary>
        /// Destination Address Entry (Routing Table)
        /// </summary>
        [MessageDataAttribute(Format = "0x{0:X4}")]
        public UInt16 DestinationAddress { get { return destinationAddress; } set { destinationAddress = value; } }
        /// <summary>
        /// Next Hop Entry (Routing Table)
        /// </summary>
        [MessageDataAttribute()]
        public UInt16 NextHop { get { return nextHop; } set { nextHop = value; } }

        // Every field starts at zero until it is set through the properties or read from data.
        public G3_MAC_PIB_RoutingTable()
		{
		}

        
        // Does not chain to the parameterless constructor, which initialises nothing.
        public G3_MAC_PIB_RoutingTable(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        

        // Value layout: destination address at bytes 0-1, next hop at bytes 2-3.
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The addresses are read from the TLV this call fills, so the offset it returns is
            // passed back unchanged.
            offset = base.ReadMessage(serialData, offset);
            PIB_Id = MAC_PIB_TLV.PIB;
            Index = MAC_PIB_TLV.Index;
            if (Status == StatusCode.SUCCESS)
            {
                DestinationAddress = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, 0);
                NextHop = BitConverter.ToUInt16(this.MAC_PIB_TLV.Value, 2);
            }
            return offset;
        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Header:
            sb.Append("G3 MAC PIB Routing Table.Reply:\r");
            // Status:
            sb.AppendFormat("     Status:\t\t{0}\r", Print.Enum(Status)); 
            sb.AppendFormat("     PIB Id:\t\t0x{0:X8}\r", PIB_Id);
            sb.AppendFormat("     Index:\t\t{0}\r", Index);
            if (Status == StatusCode.SUCCESS)
            {
                sb.AppendFormat("     Destination Address:\t0x{0:X4}\r", DestinationAddress);
                sb.AppendFormat("     Next Hop:\t\t0x{0:X4}\r", NextHop);
            }
            return sb.ToString();
        }

        public override int MakeMessage(MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // Taken before writing, so the result is the number of bytes this method adds: 2 for
            // the status plus whatever the TLV serialises.
            int oldSize = (int)messageStream.Length;
            try
            {
                messageStream.Write(BitConverter.GetBytes((UInt16)Status),0, 2);
                MAC_PIB_TLV.PIB = PIB_Id;
                MAC_PIB_TLV.Index = Index;
                // Length and value size are both 4, room for the two 2-byte addresses; a change to
                // the layout must update both.
                MAC_PIB_TLV.Length = 4;
                MAC_PIB_TLV.Value = new ByteArray(4);
                
                Buffer.BlockCopy(BitConverter.GetBytes(DestinationAddress), 0, (byte[])MAC_PIB_TLV.Value, 0, 2);
                Buffer.BlockCopy(BitConverter.GetBytes(NextHop), 0, (byte[])MAC_PIB_TLV.Value, 2, 2);
                MAC_PIB_TLV.MakeMessage(messageStream);

            }
            catch
            {
                // Any failure while building, including one raised by the TLV serialiser, surfaces
                // as InvalidMessageException carrying the message id and MessageBodyLength.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength);
            }
            return (int) messageStream.Length - oldSize;
		}

    }
}
