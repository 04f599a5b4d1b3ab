/*
 * Builds the G3 request that writes KR into ADP information base attribute 20. It does this by
 * putting a PIB_Id TLV and a PIB_Value TLV into _TLV_Dictionary and passing on to the base
 * MakeBody overload.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Host", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Request, 0x140A)]
    public class KR_PIB_Write : Base_PIB
    {
        [PLC_Attributes.MessageData()]
        public UInt16 KR { get; set; }

        public KR_PIB_Write()
            : base(20, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Clearing first keeps a second call from adding duplicate TLV IDs.
            _TLV_Dictionary.Clear();

            Common.TLV PIB_Id_Tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // The literal 20 here and the base constructor argument must stay equal, because
            // _PIB_Id is not used.
            PIB_Id_Tlv.UINT16 = (UInt16)20;
            _TLV_Dictionary.Add(PIB_Id_Tlv.ID, PIB_Id_Tlv);

            Common.TLV PIB_Value_Tlv = new Common.TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            PIB_Value_Tlv.UINT16 = this.KR;
            _TLV_Dictionary.Add(PIB_Value_Tlv.ID, PIB_Value_Tlv);

            return MakeBody(0x922);
        }
    }
    
}
