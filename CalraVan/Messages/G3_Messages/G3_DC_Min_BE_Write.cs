/*
 * Builds the MAC IB set request for Min_BE. A four-byte PIB_Id TLV and a one-byte PIB_Value TLV
 * are placed in the cleared TLV table and wrapped by the base MakeBody(0x0926).
 */
using System;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Request, 0x1437)]
    public class G3_DC_Min_BE_Write : Base_PIB
    {
        private Byte _Min_BE;

        #region Properties
        [MessageDataAttribute]
        public Byte Min_BE
        {
            get { return _Min_BE; }
            set { _Min_BE = value; }
        }
        #endregion

        public G3_DC_Min_BE_Write() : 
            base(0x100010E, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        { }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV tlv;
            tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The value TLV is one byte long, matching the byte that the Min_BE read reply
            // returns.
            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.BYTE = Min_BE;
            _TLV_Dictionary.Add(tlv.ID, tlv);
            return MakeBody(0x0926);
        }
    }
}
