/*
 * Builds, parses and checksums a UDP datagram carried over IPv6. Assigning Data sets Length to the
 * data size plus the 8-byte header and zeroes CRC. For that reason CalculateCRC has to run after
 * the payload is set; it stores its result in CRC, and GetBytes then writes that value into the
 * header. Read_UDP_Header decodes a datagram from a byte buffer into the same properties.
 */
using System;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.Text;
using System.Linq;

namespace IP_Protocols
{
    public class UDP_Packet
    {
        private ushort _SourcePort;
        [MessageData]
        public ushort SourcePort
        {
            get
            {
                return _SourcePort;
            }

            set
            {
                _SourcePort = value;
            }
        }

        private ushort _DestPort;
        [MessageData]
        public ushort DestinationPort
        {
            get
            {
                return _DestPort;
            }

            set
            {
                _DestPort = value;
            }
        }

        private ushort _Length;
        [MessageData(ReadOnly = true)]
        public ushort Length
        {
            get
            {
                return _Length;
            }

            set
            {
                _Length = value;
            }
        }

        private ushort _CRC;
        [MessageData(ReadOnly = true)]
        public ushort CRC
        {
            get
            {
                return _CRC;
            }

            set
            {
                _CRC = value;
            }
        }

        private ByteArray _Data;
        [MessageData]
        public ByteArray Data
        {
            get
            {
                return _Data;
            }

            set
            {
                if (value == null)
                {
                    _Data = new ByteArray(0);
                }
                else
                {
                    _Data = new ByteArray(value);
                }

                // The cast keeps the low 16 bits: 10 data bytes give 18, and data longer than
                // 65527 bytes wraps around.
                Length = (ushort)(_Data.Length + 8);
                // A checksum computed earlier does not cover the new data, so it is cleared.
                CRC = 0;
            }
        }

        public UDP_Packet()
        {
            Data = new byte[0];
            Length = 8;
        }

        public byte[] GetBytes()
        {
            // When Length equals 8 plus the data size, the capacity matches what is written, so
            // the array from GetBuffer holds just the header and the data. Each header word goes
            // through Function.SwapBytes.
            MemoryStream buffer = new MemoryStream(Length);

            buffer.Write(BitConverter.GetBytes(Function.SwapBytes(SourcePort)), 0, 2);
            buffer.Write(BitConverter.GetBytes(Function.SwapBytes(DestinationPort)), 0, 2);
            buffer.Write(BitConverter.GetBytes(Function.SwapBytes(Length)), 0, 2);
            buffer.Write(BitConverter.GetBytes(Function.SwapBytes(CRC)), 0, 2);
            buffer.Write(Data, 0, Data.Length);

            return buffer.GetBuffer();
        }

        /// <summary>
        /// The returned offset moves past the eight header bytes only, not past the data. If Length
        /// is below 8, the array size comes out negative; that error, like a buffer that is too
        /// short, ends in an InvalidMessageException that wraps the original exception.
        /// </summary>
        public int Read_UDP_Header(byte[] dataArray, int offset)
        {
            try
            {
                SourcePort = Function.SwapBytes(BitConverter.ToUInt16(dataArray, offset)); offset += 2;
                DestinationPort = Function.SwapBytes(BitConverter.ToUInt16(dataArray, offset)); offset += 2;
                Length = Function.SwapBytes(BitConverter.ToUInt16(dataArray, offset)); offset += 2;
                ushort crc = Function.SwapBytes(BitConverter.ToUInt16(dataArray, offset)); offset += 2;

                // Assigning Data recomputes Length from the new array, so it stays equal to the
                // wire value, and clears CRC, so the checksum read is set after it.
                Data = new byte[Length - 8];
                CRC = crc;
                if (Data.Length > 0)
                {
                    Buffer.BlockCopy(dataArray, offset, (byte[])Data, 0, Data.Length);
                }
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException(String.Format("Decode: Invalid UDP Header format - Len= {0}\r\n Error= {1}", Length, ex.Message), ex);
            }

            return offset;
        }

        public override string ToString()
        {
            StringBuilder Packet = new StringBuilder();

            Packet.Append("\r");
            Packet.AppendFormat("\t\tSource Port:\t0x{0:X4}\r", SourcePort);
            Packet.AppendFormat("\t\tDest Port:\t0x{0:X4}\r", DestinationPort);
            Packet.AppendFormat("\t\tLength:\t\t{0}\r", Length);
            Packet.AppendFormat("\t\tCRC:\t\t0x{0:X4}\r", CRC);

            ByteArray data = new ByteArray(Data);
            Packet.AppendFormat("\t\tData:\r{0}", data.ToString());

            return Packet.ToString();
        }

        /// <summary>
        /// Computes the checksum over a pseudo-header, the UDP header without its checksum, and the
        /// data. The pseudo-header holds both addresses, the 32-bit length, three zero bytes and
        /// next header 17.
        /// </summary>
        public ushort CalculateCRC(IPv6Address source, IPv6Address dest)
        {
            UInt32 sum = 0;
            MemoryStream buf = new MemoryStream();

            buf.Write(source.GetBytes(), 0, 16);
            buf.Write(dest.GetBytes(), 0, 16);

            //Write Length
            buf.Write(BitConverter.GetBytes((UInt32)Length).Reverse().ToArray(), 0, 4);

            //Write Zeros
            buf.WriteByte(0x00);
            buf.WriteByte(0x00);
            buf.WriteByte(0x00);

            buf.WriteByte(0x11);  //Next Header as UDP

            //Write Port Numbers
            buf.Write(BitConverter.GetBytes(SourcePort).Reverse().ToArray(), 0, 2);
            // Ports and the UDP length are written high byte first; the checksum word counts as
            // zero, so it is left out.
            buf.Write(BitConverter.GetBytes(DestinationPort).Reverse().ToArray(), 0, 2);
            buf.Write(BitConverter.GetBytes(Length).Reverse().ToArray(), 0, 2);

            buf.Write(Data, 0, Data.Length);

            //Make sure there are an even number of bytes
            if ((buf.Length & 1) == 1)
            {
                // Pad a single null byte at the end
                buf.WriteByte(0);
            }

            byte[] bytes = buf.ToArray();

            //Calculate the checksum over 2 bytes swapped
            for (int i = 0; i < bytes.Length; i += 2)
            {
                // Swapping the pair before ToUInt16 makes bytes[i] the high byte of the word on a
                // little-endian machine.
                byte[] arrSwap = { bytes[i + 1], bytes[i] };
                var value = BitConverter.ToUInt16(arrSwap, 0);
                sum += value;
            }

            // Folds the carries back into the low 16 bits: 0x23456 becomes 0x3456 + 0x2 = 0x3458.
            // The loop repeats in case that addition carries again.
            while ((sum >> 16) != 0)
            {
                sum = (sum & 0xFFFF) + (sum >> 16);
            }
            buf.Dispose();
            buf = null;

            // The ones' complement is stored in CRC as well as returned, so GetBytes writes it
            // until Data is assigned again.
            CRC = (ushort)~sum;

            return CRC;
        }
    }
}
