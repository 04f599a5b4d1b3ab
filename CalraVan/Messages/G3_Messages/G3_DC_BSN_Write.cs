/*
 * Builds the G3 Set_MAC_IB request that writes BSN into the macBSN entry. MakeBody rebuilds two
 * TLVs on each call, a 4-byte PIB_Id taken from the id the constructor stored and the one-byte
 * value. It then serializes them through the base overload with a fixed code.
 */
using System;
using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Request, 0x1430),
    MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_BSN_Write : Base_PIB
    {
        [MessageDataAttribute]
        public Byte BSN { get; set; }

        public G3_DC_BSN_Write()
            : base((UInt32)G3_MAC_PIB_Id.macBSN, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)4, LengthFlag.Short);
            newTLV.UINT32 = (UInt16)_PIB_Id;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Value, (UInt16)1, LengthFlag.Short);
            // Set through the BYTE accessor because BSN is a single byte, unlike the UINT16 values
            // in the other writes.
            newTLV.BYTE = BSN;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            return MakeBody(0x0926);
        }
    }
}
