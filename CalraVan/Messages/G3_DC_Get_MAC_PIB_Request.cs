/*
 * Builds and parses the host request that asks the G3 data concentrator for one MAC PIB attribute.
 * The attribute id is carried two TLVs deep: an inner PIB_Id TLV holding a 16-bit value is wrapped
 * in an outer MAC_Attr_Id TLV. MakeBody writes that nesting, and ReadBody unwraps it in the same
 * order. This class offers no factory entries, and its CreateMessage throws instead of building
 * instances from bytes.
 */
using System;
using System.Collections.Generic;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;
using System.IO;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Request, 0x1420)]
    public class G3_DC_Get_MAC_PIB_Request : Common.BaseMessage
    {
        private G3_MAC_PIB_Id g3MacPIB_ID;

        #region Constructors

        public G3_DC_Get_MAC_PIB_Request()
        {
            Id = 0x00000078;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.G3;
            MessageFlag.LengthFlag = LengthFlag.Short;
            // The body length is fixed here, and MakeBody does not recompute it, so it has to be
            // kept in step if the TLV layout changes.
            MessageBodyLength = 10;
        }

        public G3_DC_Get_MAC_PIB_Request(byte[] data, int offset)
        {
            base.ReadMessage(data, offset);
        }
        #endregion

        #region BaseMessage

        public override int ReadBody(byte[] serialData, int offset)
        {
            TLV tlv1 = new TLV(serialData, ref offset, LengthFlag.Short);
            int renewOffset = 0;
            // renewOffset starts at zero because the inner TLV is read from the outer TLV's
            // contents, not from serialData; the offset returned is the one the outer read
            // advanced.
            TLV tlv2 = new TLV(tlv1, ref renewOffset);
            this.PIB_Id = (G3_MAC_PIB_Id)tlv2.UINT16;
            return offset;
        }

        public override byte[] MakeBody()
        {
            MemoryStream stream = new MemoryStream();

            TLV tlv2 = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv2.UINT16 = (ushort)this.PIB_Id;

            TLV tlv1 = new TLV(TLV_Id.MAC_Attr_Id, tlv2);
            tlv1.MakeTLV(stream);

            return stream.ToArray();
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return null;
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            throw new NotSupportedException();
        }
        #endregion


        #region Properties
        [MessageDataAttribute]
        public G3_MAC_PIB_Id PIB_Id
        {
            get { return this.g3MacPIB_ID; }
            set { this.g3MacPIB_ID = value; }
        }
        #endregion
    }
}
