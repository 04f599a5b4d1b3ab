/*
 * Builds the G3 set-ADP-IB command that writes a tone mask. MakeBody clears the TLV dictionary and
 * adds a two-byte PIB_Id TLV holding 15. It then adds a PIB_Value TLV sized from ToneMask.Length
 * before calling the base MakeBody with 2338.
 */
using PLC_Message_Library;

using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Host", "G3")]
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Command, 5126)]
    public class ToneMask_PIB_Write : Base_PIB
    {
        [MessageData]
        public ToneMask ToneMask { get; set; }
        public ToneMask_PIB_Write()
            : base(15u, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            Common.TLV tlv = new Common.TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);            
            tlv.UINT16 = 15;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // Nothing in this class sets ToneMask, so the caller has to assign it before MakeBody
            // reads its Length and ToneMaskArray.
            tlv = new Common.TLV(TLV_Id.PIB_Value, (ushort)ToneMask.Length, LengthFlag.Short);
            tlv.Value = ToneMask.ToneMaskArray;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(2338);
        }
    }
}
