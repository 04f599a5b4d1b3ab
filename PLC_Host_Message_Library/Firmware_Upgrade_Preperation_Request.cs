/*
 * Builds and parses the host's firmware-upgrade preparation request. The message has a header
 * handled by HostBaseMessage, followed by a subtype word, page size, image size and a 4-element
 * image CRC. The parameterless constructor presets the message id, the Preparation subtype, host
 * origin, body length and an expected response. The parsing constructor chains to it, so a decoded
 * message starts from those defaults before ReadMessage overwrites the fields. ReadMessage and
 * MakeMessage use the same field order, and Response supplies the matching preparation reply.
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
	/// MID 19: Firmware Upgrade Preperation Request
	/// </summary>
    [MessageAttribute("PLC", "Device")]
    public class Firmware_Upgrade_Preperation_Request : HostBaseMessage
	{
        /// <summary>
        /// Command ID for the Firmware Upgrade Preperation Request
        /// </summary>
        FirmwareMessageSubType commandType;
        UInt16 pageSize;
        UInt32 imageSize;
        ByteArray imageCRC;
		public FirmwareMessageSubType MessageSubType { get { return commandType; } set { commandType = value; } }
        [MessageDataAttribute()]
        public UInt16 PageSize { get { return pageSize; } set { pageSize = value; } }
        [MessageDataAttribute()]
        public UInt32 ImageSize { get { return imageSize; } set { imageSize = value; } }
        [MessageDataAttribute()]
        public ByteArray ImageCRC { get { return imageCRC; } set { imageCRC = value; } }

		public Firmware_Upgrade_Preperation_Request()
		{
			// This id is shared with the other firmware upgrade requests. MessageSubType is what
			// marks this one as the preparation step, and it is the first body field written.
			Id = (UInt32)MID_Message_Ids.FIRMWARE_UPGRADE_REQUEST;
            MessageSubType = FirmwareMessageSubType.Preparation;
            Origin = Origin.Host;
			MessageBodyLength = 16;
            Reply = Reply.RESPONSE_EXPECTED;
            // Allocated here so MakeMessage has a CRC to serialise even if the caller never
            // assigns one.
            ImageCRC = new ByteArray(4);
            
		}
        public Firmware_Upgrade_Preperation_Request(Byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base call consumes the header and returns the offset of the first body byte. The
            // body follows at fixed positions: subtype 0-1, page size 2-3, image size 4-7, CRC
            // from 8.
            offset = base.ReadMessage(serialData, offset); // read header
            // BitConverter reads in the machine's byte order, which is little-endian on x86 and
            // x64.
            MessageSubType = (FirmwareMessageSubType)BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            PageSize = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            ImageSize = BitConverter.ToUInt32(serialData, offset);
            offset += 4;
            // Replaced before reading, so the CRC is decoded into a new 4-element buffer rather
            // than into whatever object was assigned before.
            ImageCRC = new ByteArray(4);
            offset = ImageCRC.ReadMessage(serialData, offset);
            return offset;
        }
        public override iBaseMessage[] Response()
        {
            iBaseMessage[] response = new iBaseMessage[1];
            // Exactly one reply is returned. Its constructor sets the Preparation subtype, which
            // pairs it with this request.
            response[0] = new Firmware_Upgrade_Preperation_Reply();
            return response;
        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Firmware Upgrade {0}.Request\r", MessageSubType);
            sb.AppendFormat("     Message Subtype:\t{0}\r", Print.Enum(MessageSubType));
            sb.AppendFormat("     Page Size:\t\t{0}\r", PageSize);
            sb.AppendFormat("     Image Size:\t\t{0}\r", ImageSize);
            sb.AppendFormat("     Image CRC:\t\t{0}\r", ImageCRC);
            return sb.ToString();
        }

        public override int MakeMessage(MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            // Body fields are written in the same order ReadMessage reads them, with the subtype
            // enum narrowed to 2 bytes.
            messageStream.Write(BitConverter.GetBytes((UInt16)MessageSubType), 0, 2);
            messageStream.Write(BitConverter.GetBytes(PageSize), 0, 2);
            messageStream.Write(BitConverter.GetBytes(ImageSize), 0, 4);
            ImageCRC.MakeMessage(messageStream);
            // The result is the fixed value also set as MessageBodyLength in the constructor, not
            // a count of the bytes written.
            return 16;
		}

    }
}
