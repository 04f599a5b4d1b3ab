/*
 * Encodes a MAC IB set request for the PAN id. The value sits in a two-byte PIB_Value TLV beside a
 * four-byte PIB_Id TLV, and both are passed through the base MakeBody(0x0926).
 */
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Request, 0x1438)]
    public class G3_DC_PAN_Id_Write : Base_PIB
    {
        private ushort _PAN_Id;

        #region Properties
        [MessageDataAttribute]
        public ushort PAN_Id
        {
            get { return _PAN_Id; }
            set { _PAN_Id = value; }
        }
        #endregion

        public G3_DC_PAN_Id_Write() : 
            base(0x100010F, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        { }

        public override byte[] MakeBody()
        {
            // Starts from an empty TLV table so only these two TLVs are encoded, whatever a
            // previous call or parse left in it.
            _TLV_Dictionary.Clear();
            TLV tlv;
            tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 2, LengthFlag.Short);
            tlv.UINT16 = PAN_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);
            return MakeBody(0x0926);
        }
    }
}
