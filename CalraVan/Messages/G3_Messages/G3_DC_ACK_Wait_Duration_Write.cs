/*
 * Builds the G3 Set_MAC_IB request that writes ACK_Wait_Duration into the macACKWaitDuration
 * entry. MakeBody clears the TLV set and adds a 4-byte PIB_Id TLV built from the id the
 * constructor stored. It then adds a PIB_Value TLV holding the duration and serializes through the
 * base overload with a fixed code.
 */
using System;
using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Request, 0x142F),
    MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_ACK_Wait_Duration_Write : Base_PIB
    {
        [MessageDataAttribute]
        public UInt16 ACK_Wait_Duration { get; set; }

        public G3_DC_ACK_Wait_Duration_Write()
            : base((UInt32)G3_MAC_PIB_Id.macACKWaitDuration, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)4, LengthFlag.Short);
            newTLV.UINT32 = (UInt16)_PIB_Id;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Value, (UInt16)1, LengthFlag.Short);
            newTLV.UINT16 = ACK_Wait_Duration;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            return MakeBody(0x0926);
        }
    }
}
