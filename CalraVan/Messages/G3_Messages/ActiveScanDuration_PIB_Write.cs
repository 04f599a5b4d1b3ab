/*
 * Builds the G3 Set_ADP_IB request that writes Duration into the Path_Active_Scan_Period entry.
 * The constructor fixes the entry id and message id in Base_PIB. MakeBody turns the current
 * Duration into a PIB-id TLV and a value TLV, then hands them to the base serializer with a fixed
 * code.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Host", new string[] { "G3" }),
    MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Request, 0x1405)]
    public class ActiveScanDuration_PIB_Write : Base_PIB
    {
        [MessageDataAttribute]
        public UInt16 Duration { get; set; }

        public ActiveScanDuration_PIB_Write()
            : base((UInt32)G3_ADP_IB_Id.Path_Active_Scan_Period, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        {
        }

        public override byte[] MakeBody()
        {
            // Cleared first so each call rebuilds the TLVs from the current Duration instead of
            // adding the same IDs again.
            _TLV_Dictionary.Clear();
            TLV newTLV = new TLV(TLV_Id.PIB_Id, (UInt16)2, LengthFlag.Short);
            newTLV.UINT16 = (UInt16)G3_ADP_IB_Id.Path_Active_Scan_Period;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            newTLV = new TLV(TLV_Id.PIB_Value, (UInt16)1, LengthFlag.Short);
            newTLV.UINT16 = Duration;
            _TLV_Dictionary.Add(newTLV.ID, newTLV);
            return MakeBody(0x0922);
        }
    }
}
