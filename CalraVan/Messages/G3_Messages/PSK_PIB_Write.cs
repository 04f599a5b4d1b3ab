/*
 * Builds the G3 Set ADP IB request for the PSK attribute. MakeBody clears the TLV dictionary, adds
 * the attribute id TLV and a 16-byte PIB value TLV holding PSK_Key, then lets the base MakeBody
 * encode them.
 */
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Request that writes the 16-byte pre-shared key as a G3 ADP PIB value.
    /// </summary>
    [Message("DC", "HOST", "G3")]
    public class PSK_PIB_Write : Base_PIB
    {
        [MessageData]
        public ByteArray PSK_Key { get; set; }

        public PSK_PIB_Write()
            : base((uint)G3_ADP_IB_Id.PSK, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
            // Starts as a 16-byte ByteArray, the same length MakeBody declares for the value TLV
            // that carries it.
            PSK_Key = new ByteArray(16);
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV PIB_Id = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            PIB_Id.UINT16 = (ushort)G3_ADP_IB_Id.PSK;
            _TLV_Dictionary.Add(PIB_Id.ID, PIB_Id);
            TLV PIB_Value = new TLV(TLV_Id.PIB_Value, 16, LengthFlag.Short);
            PIB_Value.Value = (byte[])PSK_Key;
            _TLV_Dictionary.Add(PIB_Value.ID, PIB_Value);
            return MakeBody(0x922);
        }
    }
}
