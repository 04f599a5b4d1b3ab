/*
 * Builds the G3 Set_MAC_IB request that writes Freq_Notching_Enabled into the
 * Frequency_Notching_Enable entry. MakeBody clears the TLV set, then adds a 4-byte PIB_Id TLV from
 * the stored id and a one-byte value TLV. It serializes them through the base overload with a
 * fixed code.
 */
using System;
using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Request, 0x142A),
    MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_Freq_Notching_Write : Base_PIB
    {
        [MessageDataAttribute]
        public Byte Freq_Notching_Enabled { get; set; }

        public G3_DC_Freq_Notching_Write()
            : base((UInt32)G3_MAC_PIB_Id.Frequency_Notching_Enable, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)4, LengthFlag.Short);
            newTLV.UINT32 = (UInt16)_PIB_Id;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Value, (UInt16)1, LengthFlag.Short);
            // The flag is written as a single byte through the BYTE accessor.
            newTLV.BYTE = Freq_Notching_Enabled;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            return MakeBody(0x0926);
        }
    }
}
