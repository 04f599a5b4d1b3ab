using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Writes a 16-bit value through the base PIB TLV layout, sending PIB id 0x24 with the value in
    /// a two-byte TLV.
    /// </summary>
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Request, 0x141D)]
    [MessageAttribute("DC", "Host", "G3")]
    public class Exp_Prec_GMK_Time_PIB_Write : Base_PIB
    {
        [MessageDataAttribute]
        public UInt16 Exp_Prec_GMK_Time { get; set; }

        public Exp_Prec_GMK_Time_PIB_Write()
            :base( 0x24, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Cleared first so a repeated MakeBody does not hit a duplicate-key error on Add.
            _TLV_Dictionary.Clear();
            Common.TLV tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 0x24;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new Common.TLV(TLV_Id.PIB_Value, 2, LengthFlag.Short);
            tlv.UINT16 = this.Exp_Prec_GMK_Time;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The argument is passed to the base body builder alongside the TLVs assembled above.
            return base.MakeBody(0x0922);
        }
     }
}
