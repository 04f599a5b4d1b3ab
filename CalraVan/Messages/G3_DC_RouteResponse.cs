/*
 * Parses the data concentrator's G3 route response into a status code and a 16-bit short address.
 * ReadBody first lets the SimpleMessage base consume its part of the body. It then unwraps one
 * outer TLV whose value holds two inner TLVs, and passes each inner TLV to Get_TLV_Value, which
 * matches it by id. ToString formats both fields, and CreateMessage builds a parsed instance from
 * a buffer.
 */
using System;
using System.Linq;
using System.Text;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;
using IP_Protocols;

namespace CalraVan.Messages
{
    [Message("DC", "Device", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Response, 8963)]
    public class G3_DC_RouteResponse : SimpleMessage
    {
        [MessageData]
        public UInt16 Status { get; set; }
        [MessageData]
        public UInt16 ShortAddress { get; set; }

        public G3_DC_RouteResponse()
        {
            this.Id = (uint)MessageId.G3_DC_Route_Request;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
        }

        public G3_DC_RouteResponse(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);

            // Both fields are reset first, so a field whose TLV never appears reads as 0 instead
            // of keeping an old value.
            Status = 0;
            ShortAddress = 0;
            TLV tlv1 = new TLV(serialData, ref offset, LengthFlag.Short);
            // Inner TLVs are read from the outer TLV's value using a separate offset that starts
            // at 0. Only the outer read moves offset, and that offset is the return value.
            int offset2 = 0;
            TLV tlv = new TLV(tlv1.Value, ref offset2, LengthFlag.Short);
            Get_TLV_Value(tlv);
            // Exactly two inner TLVs are read. Because Get_TLV_Value matches by id, they may
            // arrive in either order: Status then Address, or Address then Status, fills both
            // fields.
            tlv = new TLV(tlv1.Value, ref offset2, LengthFlag.Short);
            Get_TLV_Value(tlv);

            return offset;
        }

        /// <summary>
        /// A TLV with any other id is ignored without error.
        /// </summary>
        private void Get_TLV_Value(TLV tlv)
        {
            if ((TLV_Id)tlv.ID == TLV_Id.Address)	// 0x0700
                ShortAddress = tlv.UINT16;
            else if ((TLV_Id)tlv.ID == TLV_Id.Status) //0x0620
                Status = tlv.UINT16;
        }

        public override string ToString()
        {
            StringBuilder msg = new StringBuilder();
            msg.Append("G3 DC Route Response:\r");
            msg.AppendFormat("   Status:\t\t0x{0:X4}\r", this.Status);
            msg.AppendFormat("   Short Address:\t0x{0:X4}\r", this.ShortAddress);
            return msg.ToString();
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new G3_DC_RouteResponse(serialData, offset);
        }

    }
}
