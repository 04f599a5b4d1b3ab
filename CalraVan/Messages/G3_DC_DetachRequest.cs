/*
 * Defines the G3 detach request that a client sends to the data concentrator. Its only payload is
 * a 16-bit short address. The parameterless constructor fills in the header flags for a new
 * outgoing request, and the byte-array constructor passes a received buffer to the inherited
 * ReadMessage. MakeBody and ReadBody mirror each other around one short-address TLV.
 * RegisterMessage and CreateMessage let a message factory map this type's extended id to new
 * parsed instances.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [Message("DC", "Host", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Request, 4866)]
    public class G3_DC_DetachRequest : BaseMessage
    {
        [MessageData]
        public UInt16 ShortAddress { get; set; }

        public G3_DC_DetachRequest()
        {
            this.Id = (uint)MessageId.G3_DC_Detach_Request;
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = DC_Standard.G3;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
            // The body length is fixed here. If the single 2-byte TLV that MakeBody writes ever
            // changes, this value must change with it.
            MessageBodyLength = 6;
        }

        /// <summary>
        /// The header flags set by the other constructor are not set on this path. The instance is
        /// filled only by ReadMessage from data at offset.
        /// </summary>
        public G3_DC_DetachRequest(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV constructor moves offset past the address TLV. That moved offset is what
            // ReadBody returns as the end of the body.
            TLV address = new TLV(serialData, ref offset, this.MessageFlag.LengthFlag);
            ShortAddress = address.UINT16;
            return offset;
        }

        public override byte[] MakeBody()
        {
            MemoryStream serial = new MemoryStream();
            // Declares a 2-byte Short_Address TLV using the message's own length flag, the same
            // flag ReadBody parses with.
            TLV address = new TLV(TLV_Id.Short_Address, 2, this.MessageFlag.LengthFlag);
            address.UINT16 = ShortAddress;
            address.MakeTLV(serial);
            return serial.ToArray();
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Registers under ExtendedId with this instance as the factory, so data carrying that
            // id is passed to CreateMessage.
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_DetachRequest(serialData, offset);
        }

        public override string ToString()
        {
            StringBuilder msg = new StringBuilder();
            msg.Append("G3 DC Detach Request:\r");
            // Prints the address as four hex digits, e.g. 42 appears as 0x002A.
            msg.AppendFormat("   Short Address:\t0x{0:X4}\r", this.ShortAddress);
            return msg.ToString();
        }
    }
}
