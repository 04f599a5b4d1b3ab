/*
 * Builds the G3 Set ADP IB request that writes KM. MakeBody refills the TLV dictionary with two
 * short 2-byte TLVs, the attribute id and the KM value, then lets the base MakeBody encode them.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Write request for ADP attribute 21, the KM weight.
    /// </summary>
    [PLC_Attributes.Message("DC", "Host", "G3")]
    public class KM_PIB_Write : Base_PIB
    {
        [PLC_Attributes.MessageData()]
        public UInt16 KM { get; set; }

        public KM_PIB_Write()
            : base((uint)G3_ADP_IB_Id.Km, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Clearing first lets MakeBody run more than once without Dictionary.Add throwing on
            // keys already present.
            _TLV_Dictionary.Clear();

            Common.TLV PIB_Id_Tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            PIB_Id_Tlv.UINT16 = (UInt16)G3_ADP_IB_Id.Km;
            _TLV_Dictionary.Add(PIB_Id_Tlv.ID, PIB_Id_Tlv);

            Common.TLV PIB_Value_Tlv = new Common.TLV(TLV_Id.PIB_Value, 2, LengthFlag.Short);
            PIB_Value_Tlv.UINT16 = this.KM;
            _TLV_Dictionary.Add(PIB_Value_Tlv.ID, PIB_Value_Tlv);

            return MakeBody(0x922);
        }
    }
}
