/*
 * Builds the G3 set-MAC-IB command that writes the max age time. MakeBody clears the TLV
 * dictionary and adds a PIB_Id TLV, then a one-byte PIB_Value TLV. It then hands off to the base
 * MakeBody with 2342.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
namespace CalraVan.Messages.G3_Messages
{
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Command, 5164)]
    [Message("DC", "Host", "G3")]
    public class G3_DC_Max_Age_Time_Write : Base_PIB
    {
        [MessageData]
        public byte Max_Age_Time { get; set; }

        public G3_DC_Max_Age_Time_Write()
            : base(0x02000113u, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Clearing first keeps entries left over from an earlier MakeBody call out of this
            // body.
            _TLV_Dictionary.Clear();

            Common.TLV tlv = new Common.TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);            
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new Common.TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.BYTE = Max_Age_Time;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(2342);
        }
    }
}
