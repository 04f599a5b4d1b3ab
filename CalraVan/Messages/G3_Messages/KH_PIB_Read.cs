/*
 * Decodes the ADP IB get reply for KH. The base parse fills the TLV table, the ADP_IB_Response
 * value is parsed again as nested TLVs, and the 16-bit PIB_Value is stored in KH only when Status
 * is 0.
 */
using System;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x240E)]
    public class KH_PIB_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_ADP_IB_Id PIB_ID
        {
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (UInt32)value; }
        }
        [MessageDataAttribute]
        public UInt16 Status { get; set; }
        [MessageDataAttribute]
        public UInt16 KH { get; set; }

        public KH_PIB_Read() :
            base(0x0018, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // ADP IB Response
            TLV respone = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(respone.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // For any non-zero status, KH keeps its prior value (0 on a new instance), so Status
            // decides whether KH is meaningful.
            if (Status == 0x00)
                KH = GetTLV(TLV_Id.PIB_Value).UINT16;
            return offset;
        }
    }
}
