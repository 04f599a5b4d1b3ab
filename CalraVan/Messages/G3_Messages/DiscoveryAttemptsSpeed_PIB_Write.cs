/*
 * Builds the G3 Set_ADP_IB request for the Path_Discovery_Retry_Delay entry from Delay. The
 * constructor fixes the entry id and message id and zeroes Delay. On each call, MakeBody rebuilds
 * the PIB-id and value TLVs and passes them, with a fixed code, to the base serializer.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" }),
    MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Request, 0x1402)]
    public class DiscoveryAttemptsSpeed_PIB_Write : Base_PIB
    {
        [MessageDataAttribute]
        public UInt16 Delay { get; set; }

        public DiscoveryAttemptsSpeed_PIB_Write()
         : base((UInt32)G3_ADP_IB_Id.Path_Discovery_Retry_Delay, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
            Delay = 0;
        }

        public override byte[] MakeBody()
        {
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)2, LengthFlag.Short);
            newTLV.UINT16 = (UInt16)G3_ADP_IB_Id.Path_Discovery_Retry_Delay;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Value, (UInt16)1, LengthFlag.Short);
            newTLV.UINT16 = Delay;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            // 0x922 has the same value as the 0x0922 passed by the active-scan write.
            return base.MakeBody(0x922);
        }
    }
}
