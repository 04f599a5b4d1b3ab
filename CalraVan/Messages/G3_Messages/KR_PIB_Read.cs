/*
 * Parses the G3 response to an ADP information base get for attribute 0x14, the same attribute
 * that KR_PIB_Write sets as 20. It yields the attribute id, a status and, on success, the KR
 * value.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Device", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Response, 0x240A)]
    public class KR_PIB_Read: Base_PIB
    {
        [PLC_Attributes.MessageData()]
        public G3_ADP_IB_Id PIB_ID
        {
            get { return (G3_ADP_IB_Id)_PIB_Id; }
            set { _PIB_Id = (uint)value; }
        }
        [PLC_Attributes.MessageData()]
        public UInt16 Status { get; set; }

        [PLC_Attributes.MessageData()]
        public UInt16 KR { get; set; }

        public KR_PIB_Read()
            :base(0x14, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The outer TLVs come from the base parse, and the inner ones come from re-reading the
            // ADP_IB_Response TLV's value at offset 0.
            offset = base.ReadBody(serialData, offset);
            Common.TLV AdpIbResponseTLV = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(AdpIbResponseTLV.Value, 0);
            this.Status = GetTLV(Messages.TLV_Id.Status).UINT16;
            // KR is only filled when Status is 0; otherwise it keeps its prior value.
            if (Status == 0)
            {
                KR = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }
    }
}
