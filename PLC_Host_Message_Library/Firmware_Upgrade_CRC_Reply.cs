/*
 * Decodes and encodes the body of a firmware-upgrade CRC reply: a 16-bit subtype, a 16-bit status
 * and a 4-byte image CRC, read in that order after the base header. The constructor presets the
 * message id, origin, body length, a NACK reply and an empty CRC buffer, so ReadMessage can fill
 * the buffer in place. MakeMessage writes the same three fields in the same order.
 */
using System;
using System.IO;
using System.Text;

using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host")]
    public class Firmware_Upgrade_CRC_Reply : HostBaseMessage
    {
        #region Fields
        private FirmwareMessageSubType messageSubType;
        private StatusCode status;
        private ByteArray imageCRC;
        #endregion Fields

        #region Properties
        public FirmwareMessageSubType MessageSubType
        {
            get { return messageSubType; }
            set { messageSubType = value; }
        }

        [MessageData]
        public ApplicationSuiteLibrary.ByteArray ImageCRC
        {
            get { return imageCRC; }
            set { imageCRC = value; }
        }

        [MessageData()]
        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }
        #endregion Properties

        #region Constructors
        public Firmware_Upgrade_CRC_Reply()
        {
            Id = (uint)HostMessageId.Firmware_Upgrade;
            MessageSubType = FirmwareMessageSubType.CRC;
            Origin = Origin.Host;
            MessageBodyLength = 12;
            Reply = Reply.NACK;
            // The 4-byte buffer has to exist before ReadMessage runs, because the CRC is read into
            // it and its ReadMessage supplies the next offset.
            ImageCRC = new ByteArray(4);
        }

        public Firmware_Upgrade_CRC_Reply(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }
        #endregion Constructors

        #region Methods
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base reads its header first and returns the offset of the first body byte.
            // BitConverter decodes in the host machine's byte order, so the sender must use that
            // same order.
            offset = base.ReadMessage(serialData, offset);

            this.MessageSubType = (FirmwareMessageSubType)BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
            offset += 2;

            // ImageCRC consumes its own bytes and returns the offset just past them, which becomes
            // this method's result.
            offset = ImageCRC.ReadMessage(serialData, offset);

            return offset;
        }

        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();

            builder.AppendFormat("Firmware Upgrade {0}.Request\r", MessageSubType);

            builder.AppendFormat("     Message Subtype:\t{0}\r", Print.Enum(MessageSubType));

            builder.AppendFormat("     Status:\t\t\t{0}\r", Print.Enum(Status));

            builder.AppendFormat("     CRC:\t\t\t{0}\r", ImageCRC);

            return builder.ToString();
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Only messageStream is written; headerStream is left untouched. The return value is
            // the fixed 12 that the constructor also sets as MessageBodyLength.
            messageStream.Write(BitConverter.GetBytes((ushort)this.MessageSubType), 0, 2);
            messageStream.Write(BitConverter.GetBytes((ushort)this.Status), 0, 2);
            ImageCRC.MakeMessage(messageStream);
            return 12;
        }

        #endregion Methods
    }
}
