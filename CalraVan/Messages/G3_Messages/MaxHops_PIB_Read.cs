/*
 * Parses the G3 response to an ADP information base get for attribute 0x10. It produces the
 * attribute id, a status and, only when that status is zero, MaxHops, which is read from the TLVs
 * nested inside ADP_IB_Response.
 */
using System;

namespace CalraVan.Messages.G3_Messages
{
    [PLC_Attributes.Message("DC", "Device", "G3")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.G3, PLC_Attributes.MessageType.Response, 0x2407)]
    public class MaxHops_PIB_Read: Base_PIB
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
        public UInt16 MaxHops{ get; set; }

        public MaxHops_PIB_Read()
            : base(0x10, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The base parse yields the outer TLVs. Read_TLV then re-parses the ADP_IB_Response
            // value from offset 0, so that Status and PIB_Value become reachable through GetTLV.
            offset = base.ReadBody(serialData, offset);
            Common.TLV AdpIbResponseTLV = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(AdpIbResponseTLV.Value, 0);
            this.Status = GetTLV(Messages.TLV_Id.Status).UINT16;
            // On a non-zero status MaxHops is not touched and stays at its earlier value.
            if (Status == 0)
            {
                MaxHops = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }
    }
}
