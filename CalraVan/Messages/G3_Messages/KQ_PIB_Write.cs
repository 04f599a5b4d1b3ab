/*
 * Builds the G3 request that writes KQ into ADP information base attribute 23. It places a PIB_Id
 * TLV and a PIB_Value TLV in _TLV_Dictionary and then calls the base MakeBody overload.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Host", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Request, 0x140D)]
    public class KQ_PIB_Write : Base_PIB
    {
        [PLC_Attributes.MessageData()]
        public UInt16 KQ { get; set; }

        public KQ_PIB_Write()
            : base(23, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Clearing first means a repeated call does not add the same TLV IDs a second time.
            _TLV_Dictionary.Clear();

            Common.TLV PIB_Id_Tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // The ID is the literal 23 rather than _PIB_Id, so it must change together with the
            // base constructor argument.
            PIB_Id_Tlv.UINT16 = (UInt16)23;
            _TLV_Dictionary.Add(PIB_Id_Tlv.ID, PIB_Id_Tlv);

            Common.TLV PIB_Value_Tlv = new Common.TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            PIB_Value_Tlv.UINT16 = this.KQ;
            _TLV_Dictionary.Add(PIB_Value_Tlv.ID, PIB_Value_Tlv);

            return MakeBody(0x922);
        }
    }
}
