/*
 * Models the fixed 40-byte IPv6 header and converts it to and from bytes. The four-byte Header
 * array keeps version, traffic class and flow label as raw bytes. Payload length, next header and
 * hop limit follow, then the two addresses. ReadIPv6Header and GetBytes walk the fields in the
 * same order, and ToString formats the decoded fields for display.
 */
using System;
using System.Text;
using PLC_Attributes;
using ApplicationSuiteLibrary;

using System.IO;

namespace IP_Protocols
{
    public class IPv6Header
    {
        [MessageData(ReadOnly = true)]
        private Byte[] Header { get; set; }
        [MessageData(ReadOnly = true)]
        public UInt16 PayloadLength { get; set; }
        [MessageData(ReadOnly = true)]
        public Byte NextHeader { get; set; }

        [MessageData]
        public Byte HopLimit { get; set; }
        [MessageData]
        public IPv6Address SourceAddress { get; set; }
        [MessageData]
        public IPv6Address DestinationAddress { get; set; }

        public Byte Version
        {
            get
            {
                // The version is the high nibble of the first byte: 0x60 & 0xF0 = 0x60, and
                // shifting right by 4 gives 6.
                Int32 version = (Header[0] & 0xF0);   //shift by 4
                Byte returnval = (Byte)(version >> 4);

                return returnval;
            }
        }

        public IPv6Header()
        {
            Header = new Byte[4];
            Header[0] = 0x60;  //Version and traffic class
            Header[1] = 0x00;  //Traffic class and flow label
            Header[2] = 0x00;
            Header[3] = 0x00;

            NextHeader = 0x11;  //UDP
            HopLimit = 8;
            // ReadIPv6Header fills these objects in place, so they must exist before it runs.
            SourceAddress = new IPv6Address();
            DestinationAddress = new IPv6Address();
        }

        /// <summary>
        /// Consumes 4 + 2 + 1 + 1 + 16 + 16 = 40 bytes from offset and returns offset + 40. The
        /// payload length word goes through Function.SwapBytes, the same as the address words.
        /// </summary>
        public int ReadIPv6Header(Byte[] inputData, int offset)
        {
            Buffer.BlockCopy(inputData, offset, Header, 0, Header.Length);
            offset += Header.Length;

            PayloadLength = Function.SwapBytes(BitConverter.ToUInt16(inputData, offset));
            offset += 2;

            NextHeader = inputData[offset++];
            HopLimit = inputData[offset++];

            offset = SourceAddress.ReadIPv6Address(inputData, offset);
            offset = DestinationAddress.ReadIPv6Address(inputData, offset);

            return offset;
        }

        public Byte[] GetBytes()
        {
            MemoryStream ms = new MemoryStream(40);

            ms.Write(Header, 0, Header.Length);

            UInt16 Length = Function.SwapBytes(PayloadLength);
            ms.Write(BitConverter.GetBytes(Length), 0, 2);

            ms.WriteByte(NextHeader);
            ms.WriteByte(HopLimit);

            ms.Write(SourceAddress.GetBytes(), 0, 16);
            ms.Write(DestinationAddress.GetBytes(), 0, 16);


            // ToArray returns only the bytes written, which is always 40.
            return ms.ToArray();
        }

        public override string ToString()
        {
            StringBuilder packet = new StringBuilder();

            packet.AppendFormat("\r\t\tNext Header:\t{0}\r", NextHeader);
            packet.AppendFormat("\t\tPayload Len:\t{0}\r", PayloadLength);
            packet.AppendFormat("\t\tHop Limit:\t{0}\r", HopLimit);
            packet.AppendFormat("\t\tSource Add:\t{0}\r", SourceAddress.ToString());
            packet.AppendFormat("\t\tDest Add:\t{0}", DestinationAddress.ToString());

            return packet.ToString();
        }
    }
}
