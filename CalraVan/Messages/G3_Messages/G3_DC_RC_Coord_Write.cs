/*
 * Builds the G3 request that sets a MAC information base attribute to the byte in Route_Cost.
 * MakeBody rebuilds a PIB_Id TLV and a one-byte PIB_Value TLV in _TLV_Dictionary, then hands off
 * to the base MakeBody overload.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Host", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Request, 0x142E)]
    public class G3_DC_RC_Coord_Write : Base_PIB
    {
        [PLC_Attributes.MessageData()]
        public byte Route_Cost { get; set; }

        public G3_DC_RC_Coord_Write()
            : base(0x2000115, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }

        public override byte[] MakeBody()
        {
             // Clearing first lets MakeBody run again on the same message, because the same two
             // IDs are added afresh instead of on top of the old entries.
             _TLV_Dictionary.Clear();

            Common.TLV PIB_Id_Tlv = new Common.TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            PIB_Id_Tlv.UINT32 = (UInt16)_PIB_Id;
            _TLV_Dictionary.Add(PIB_Id_Tlv.ID, PIB_Id_Tlv);

            Common.TLV PIB_Value_Tlv = new Common.TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            PIB_Value_Tlv.BYTE = Route_Cost;
            _TLV_Dictionary.Add(PIB_Value_Tlv.ID, PIB_Value_Tlv);

            // The base overload works from the _TLV_Dictionary filled above, so both TLVs must be
            // added before this call.
            return MakeBody(0x926);
        }
    }
}
