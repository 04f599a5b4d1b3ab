/*
 * Parses the G3 response to an ADP information base get for attribute 0x1C. It exposes the
 * attribute id through PIB_ID, a status, and the KRT value, which is read only when the status is
 * zero.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Device", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Response, 0x2412)]
    public class KRT_PIB_Read : Base_PIB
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
        public UInt16 KRT { get; set; }

        public KRT_PIB_Read()
            : base(0x1C, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The base call parses the outer TLVs. Read_TLV then parses the nested ADP_IB_Response
            // value from its start so that GetTLV can find Status and PIB_Value.
            offset = base.ReadBody(serialData, offset);
            Common.TLV AdpIbResponseTLV = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(AdpIbResponseTLV.Value, 0);
            this.Status = GetTLV(Messages.TLV_Id.Status).UINT16;
            // A non-zero Status leaves KRT untouched, so it stays 0 on a fresh message.
            if (Status == 0)
            {
                KRT = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }
    }
}
