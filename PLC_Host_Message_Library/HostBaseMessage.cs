using System;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Base of every host-protocol message. The frame is the 4-byte PLC_MessageHeader, a 2-byte
    /// header CRC, a 2-byte payload CRC and the payload; MessageBodyLength counts the two CRCs and
    /// the payload. Both CRCs are CRC-16 (FCS16) little-endian; a received CRC of zero means "not
    /// supplied" and is not checked.
    /// </summary>
    public abstract class HostBaseMessage : BaseMessage
    {
        byte[] _headerCRC16 = new byte[2];
        byte[] _messageCRC16 = new byte[2];

        public byte[] HeaderCRC16
        {
            get { return _headerCRC16; }
            set { _headerCRC16 = value; }
        }

        public byte[] MessageCRC16
        {
            get { return _messageCRC16; }
            set { _messageCRC16 = value; }
        }

        /// <summary>
        /// Success, Header_CRC_Error or Payload_CRC_Error: how the CRCs of the last frame read
        /// compared with the bytes received.
        /// </summary>
        public StatusCode CRC_Status { get; set; }

        /// <summary>
        /// The message's header.
        /// </summary>
        public PLC_MessageHeader Header
        {
            get { return this; }
        }

        /// <summary>
        /// The CRC-16 of the host frames (the same as the G3 frame check sequence).
        /// </summary>
        public static ushort CRC16(byte[] data, int offset, int length)
        {
            return FCS16.CRC16(data, offset, length, FCS16.TableIndex);
        }

        /// <summary>
        /// Writes the payload of the message; the header and the CRCs are written by
        /// MakeMessage(MemoryStream).
        /// </summary>
        public virtual int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            return 0;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            MemoryStream header = new MemoryStream();
            MemoryStream body = new MemoryStream();
            MakeMessage(header, body);
            MessageBodyLength = 4 + (int)body.Length;
            MakeHeader(header);
            byte[] headerBytes = header.ToArray();
            byte[] bodyBytes = body.ToArray();
            HeaderCRC16 = BitConverter.GetBytes(CRC16(headerBytes, 0, headerBytes.Length));
            MessageCRC16 = BitConverter.GetBytes(CRC16(bodyBytes, 0, bodyBytes.Length));
            ms.Write(headerBytes, 0, headerBytes.Length);
            ms.Write(HeaderCRC16, 0, 2);
            ms.Write(MessageCRC16, 0, 2);
            ms.Write(bodyBytes, 0, bodyBytes.Length);
            return TotalMessageLength;
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            int start = offset;
            offset = base.ReadMessage(serialData, offset);
            HeaderCRC16 = new byte[] { serialData[offset], serialData[offset + 1] };
            MessageCRC16 = new byte[] { serialData[offset + 2], serialData[offset + 3] };
            offset += 4;
            ushort headerCRC = BitConverter.ToUInt16(HeaderCRC16, 0);
            ushort messageCRC = BitConverter.ToUInt16(MessageCRC16, 0);
            int payloadLength = Math.Min(MessageBodyLength - 4, serialData.Length - offset);
            CRC_Status = StatusCode.Success;
            if (headerCRC != 0 && headerCRC != CRC16(serialData, start, offset - 4 - start))
            {
                CRC_Status = StatusCode.Header_CRC_Error;
            }
            else if (messageCRC != 0 && (payloadLength < 0 || messageCRC != CRC16(serialData, offset, payloadLength)))
            {
                CRC_Status = StatusCode.Payload_CRC_Error;
            }
            return offset;
        }
    }

    /// <summary>
    /// CRC-16 with the ITU-T polynomial x^16 + x^12 + x^5 + 1, bits reflected, initial value 0:
    /// the frame check sequence of the G3 MAC frame.
    /// </summary>
    public static class FCS16
    {
        /// <summary>
        /// The lookup table, indexed by the low byte of the running CRC xor the next data byte.
        /// </summary>
        public static readonly ushort[] TableIndex = MakeTable(0x8408);

        static ushort[] MakeTable(ushort polynomial)
        {
            ushort[] table = new ushort[256];
            for (int i = 0; i < 256; i++)
            {
                ushort crc = (ushort)i;
                for (int bit = 0; bit < 8; bit++)
                {
                    crc = (ushort)(((crc & 1) != 0) ? ((crc >> 1) ^ polynomial) : (crc >> 1));
                }
                table[i] = crc;
            }
            return table;
        }

        /// <summary>
        /// The CRC of data from offset to its end.
        /// </summary>
        public static ushort CRC16(byte[] data, int offset)
        {
            return CRC16(data, offset, data.Length - offset, TableIndex);
        }

        public static ushort CRC16(byte[] data, int offset, int length, ushort[] table)
        {
            ushort crc = 0;
            for (int i = offset; i < offset + length; i++)
            {
                crc = (ushort)((crc >> 8) ^ table[(crc ^ data[i]) & 0xFF]);
            }
            return crc;
        }
    }
}
