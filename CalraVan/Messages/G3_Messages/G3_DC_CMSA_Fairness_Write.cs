/*
 * Encodes a MAC IB set request that writes the CSMA fairness limit as a one-byte PIB_Value next to
 * a four-byte PIB_Id. It then lets the base MakeBody(0x0926) wrap the collected TLVs.
 */
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Request, 0x142B)]
    public class G3_DC_CMSA_Fairness_Write : Base_PIB
    {
        private byte _Fairness_Limit;

        #region Properties
        [MessageDataAttribute]
        public byte Fairness_Limit 
        {
            get { return _Fairness_Limit; }
            set { _Fairness_Limit = value; }
        }
        #endregion
        

        public G3_DC_CMSA_Fairness_Write() :
            base(0x2000112, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        { }

        public override byte[] MakeBody()
        {
            // Clearing first means repeated calls rebuild the same two TLVs instead of adding
            // their IDs a second time.
            _TLV_Dictionary.Clear();
            TLV tlv;
            tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.BYTE = Fairness_Limit;
            _TLV_Dictionary.Add(tlv.ID, tlv);
            return MakeBody(0x0926);
        }
    }
}
