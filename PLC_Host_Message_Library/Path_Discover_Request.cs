/*
 * Represents a host-to-controller path discovery request whose body carries a discover type, a
 * reserved byte and a 16-bit destination address. The default constructor fills in the header
 * fields. The parsing constructor runs it first, then decodes the body from a byte buffer.
 * MakeMessage writes the same three fields in the same order ReadMessage reads them, so the two
 * layouts must change together. Response supplies a Path_Discover_Confirm as the expected reply.
 */
using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using Crypto;

namespace PLC_Host_Message_Library
{

    [PLC_Attributes.Message("PLC", "Host", "G3", "P1901.2")]
    [MiddleWare(MessageType.ToController, 4107,
    MiddlewareDevices.Nexa,
    MiddlewareDevices.Cannon)]
    public class Path_Discover_Request : HostBaseMessage
    {
        public Path_Discover_Request()
        {
            Id = (uint)HostMessageId.Path_Discovery;
            Origin = Origin.Host;
            MessageBodyLength = 8;
            Reply = Reply.Request;
        }

        public Path_Discover_Request(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        DiscoverType discoverType;
        [MessageData]
        public DiscoverType DiscoverType 
        {
            get { return discoverType; }
            set { discoverType = value; }
        }
        

        byte reserved;
        public byte Reserved
        {
            get { return reserved; }
            set { reserved = value; }
        }


        ushort destinationAddress;
        [MessageData(Format="0x{0:X4}")]
        public ushort DestinationAddress 
        {
            get { return destinationAddress; }
            set { destinationAddress = value; }
        }


        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base call consumes the header and returns the offset where the body starts. For
            // example, a body at offset 10 is read through offset 13, and 14 is returned.
            offset = base.ReadMessage(serialData, offset);

            DiscoverType = (DiscoverType)serialData[offset];
            offset += 1;

            Reserved = serialData[offset];
            offset += 1;

            // BitConverter uses the machine's byte order, so on a little-endian host the bytes
            // 0x34, 0x12 give 0x1234. GetBytes in MakeMessage relies on the same order.
            DestinationAddress = BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            return offset;
        }


        public override iBaseMessage[] Response()
        {
            return new iBaseMessage[1] 
            {
                new Path_Discover_Confirm()
            };
        }

        public override string ToString()
        {
            StringBuilder outString = new StringBuilder();

            outString.AppendFormat("G3 Path Route.Request\r");
            outString.AppendFormat("     Discover Type:\t{0}\r", Print.Enum(DiscoverType));
            outString.AppendFormat("     Destination Address:\t{0}\r", DestinationAddress);

            return outString.ToString();
        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // Only messageStream is written and headerStream is left untouched. The byte order
            // here must mirror ReadMessage.
            messageStream.WriteByte((byte)DiscoverType);
            messageStream.WriteByte(Reserved);
            messageStream.Write(BitConverter.GetBytes(DestinationAddress), 0, 2);

            return 0;
        }
    }
}
