/*
 * Builds a G3 set-ADP-information-base request that writes the group master key. The constructor
 * starts with a 16-byte key buffer. MakeBody places a 2-byte attribute id TLV and a 16-byte value
 * TLV in the shared dictionary, and the numbered base MakeBody overload builds the body from them.
 */
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "HOST", "G3"),
    MiddleWare(MiddlewareDevices.DC_Infrastructure, MessageType.Request, 5120)]
    public class GMK_PIB_Write : Base_PIB
    {
        [MessageData]
        public ByteArray GMK_Key{get;set;}

        public GMK_PIB_Write()
            : base((uint)G3_ADP_IB_Id.GROUP_MASTER_KEY, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
            GMK_Key = new ByteArray(16);
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            // PIB Id TLV
            TLV PIB_Id = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // The attribute id comes from the GROUP_MASTER_KEY constant rather than from _PIB_Id,
            // and is written into a 2-byte TLV.
            PIB_Id.UINT16 = (ushort)G3_ADP_IB_Id.GROUP_MASTER_KEY;
            _TLV_Dictionary.Add(PIB_Id.ID, PIB_Id);
            TLV PIB_Value = new TLV(TLV_Id.PIB_Value, 16, LengthFlag.Short);
            // The value TLV is declared 16 bytes long, the same size as the key buffer the
            // constructor creates.
            PIB_Value.Value = (byte[])GMK_Key;
            _TLV_Dictionary.Add(PIB_Value.ID, PIB_Value);
            return MakeBody(2338);
        }
    }
}
