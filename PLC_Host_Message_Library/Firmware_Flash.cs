/*
 * Encodes and decodes firmware flash requests and upload replies as a fixed 8-byte field block
 * (two u16 and one u32 written with BitConverter) followed by a payload whose size comes from the
 * message body length. The request class also acts as a factory: RegisterMessage files it under
 * its id shifted into the upper 32 bits, and CreateMessage picks request or reply decoding from a
 * flag bit. Reading an upload reply for packet 0 stores its u32 in a static block count shared by
 * all instances.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Firmware Flash.Request (id 0x94): [packet number u16][payload type u16][file size u32]
    /// [payload]. Packet 0 starts a flash (with the file size), 0xFFFE ends it and 0xFFFF aborts
    /// it. As a factory it decodes the requests (origin host) and the Firmware_Flash_Reply.
    /// </summary>
    [MessageAttribute("Diagnostic", "Host")]
    public class Firmware_Flash : HostBaseMessage, iMessageFactory
    {
        [MessageData]
        public ushort PacketNumber { get; set; }
        [MessageData]
        public PayloadType PayloadType { get; set; }
        [MessageData]
        public uint FileSize { get; set; }
        [MessageData]
        public byte[] Payload { get; set; }

        public Firmware_Flash()
        {
            Id = (uint)HostMessageId.Firmware_Flash;
            Origin = Origin.Host;
            Payload = new byte[0];
        }

        public Firmware_Flash(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // Fields are read at offsets 0, 2 and 4 from the body start in BitConverter's host
            // byte order, matching what MakeMessage writes.
            PacketNumber = BitConverter.ToUInt16(serialData, offset);
            PayloadType = (PayloadType)BitConverter.ToUInt16(serialData, offset + 2);
            FileSize = BitConverter.ToUInt32(serialData, offset + 4);
            // The payload is what the body holds beyond 4 bytes counted before offset and the 8
            // field bytes: a body length of 140 gives a 128-byte payload and a returned offset of
            // offset + 136; a body under 12 bytes gives a negative size and the allocation throws.
            Payload = new byte[MessageBodyLength - 4 - 8];
            Buffer.BlockCopy(serialData, offset + 8, Payload, 0, Payload.Length);
            return offset + 8 + Payload.Length;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes(PacketNumber), 0, 2);
            messageStream.Write(BitConverter.GetBytes((ushort)PayloadType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(FileSize), 0, 4);
            messageStream.Write(Payload, 0, Payload.Length);
            // Only the body is written and counted; headerStream is left untouched.
            return 8 + Payload.Length;
        }

        public override iBaseMessage[] Response()
        {
            // The reply echoes the packet number and always reports Success, whatever the request
            // contained.
            Firmware_Flash_Reply reply = new Firmware_Flash_Reply();
            reply.PacketNumber = PacketNumber;
            reply.Status = Firmware_Flash_Reply.FirmwareStatus.Success;
            return new iBaseMessage[] { reply };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Firmware Flash.Request:\r     Packet Number:\t0x{0:X4}\r", PacketNumber);
            sb.AppendFormat("     Payload Type:\t{0}\r     File Size:\t{1}\r", Print.Enum(PayloadType), FileSize);
            sb.AppendFormat("     Payload:\t\t{0} bytes\r", Payload.Length);
            return sb.ToString();
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // With id 0x94 the key is 0x94 << 32 = 0x9400000000; the lower 32 bits are zero.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>((ulong)HostMessageId.Firmware_Flash << 32, this) };
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Bit 0x80 of the byte after offset decides the class: clear decodes a
            // Firmware_Flash_Reply, set decodes a Firmware_Flash request.
            if ((serialData[offset + 1] & 0x80) == 0)
            {
                return new Firmware_Flash_Reply(serialData, offset);
            }
            return new Firmware_Flash(serialData, offset);
        }
    }

    /// <summary>
    /// Upload Firmware.Reply (id 0x99): [packet number u16][status u16][address u32][payload]. In
    /// the reply to packet 0 the u32 is the number of blocks the upload will take.
    /// </summary>
    [MessageAttribute("Diagnostic", "Device")]
    public class Firmware_Flash_Upload_Reply : HostBaseMessage
    {
        /// <summary>
        /// The number of blocks of the upload, from the reply to packet 0.
        /// </summary>
        public static uint NumberOfBlocks { get; set; }

        [MessageData]
        public ushort PacketNumber { get; set; }
        [MessageData]
        public UploadStatus Status { get; set; }
        [MessageData]
        public uint Address { get; set; }
        [MessageData]
        public byte[] Payload { get; set; }

        public Firmware_Flash_Upload_Reply()
        {
            Id = (uint)HostMessageId.Firmware_Flash_Upload;
            Origin = Origin.Device;
            Payload = new byte[0];
        }

        public Firmware_Flash_Upload_Reply(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            PacketNumber = BitConverter.ToUInt16(serialData, offset);
            Status = (UploadStatus)BitConverter.ToUInt16(serialData, offset + 2);
            Address = BitConverter.ToUInt32(serialData, offset + 4);
            // Only a reply to packet 0 updates the static count, and each such reply overwrites
            // it; MakeMessage never changes it.
            if (PacketNumber == 0)
            {
                NumberOfBlocks = Address;
            }
            // Same sizing as the flash request: body length minus 4 minus the 8 field bytes, so a
            // body under 12 bytes makes the allocation throw.
            Payload = new byte[MessageBodyLength - 4 - 8];
            Buffer.BlockCopy(serialData, offset + 8, Payload, 0, Payload.Length);
            return offset + 8 + Payload.Length;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes(PacketNumber), 0, 2);
            messageStream.Write(BitConverter.GetBytes((ushort)Status), 0, 2);
            messageStream.Write(BitConverter.GetBytes(Address), 0, 4);
            messageStream.Write(Payload, 0, Payload.Length);
            return 8 + Payload.Length;
        }

        public override string ToString()
        {
            // Unlike the flash request's text, the packet number is shown in decimal here and the
            // address as 8 hex digits.
            return string.Format("Upload Firmware.Reply: Status= {0}\r     Packet Number:\t{1}\r     Address:\t0x{2:X8}\r     Payload:\t{3} bytes\r",
                Print.Enum(Status), PacketNumber, Address, Payload.Length);
        }
    }
}
