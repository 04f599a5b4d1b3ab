/*
 * Parses a MAC IB get reply for the PAN id. After the base parse, the MAC_IB_Response value is
 * parsed as its own TLV list, and the 16-bit value is copied into PAN_Id only when Status is 0.
 */
using System;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x2438)]
    public class G3_DC_PAN_Id_Read : Base_PIB
    {
        [MessageDataAttribute]
        public G3_MAC_PIB_Id PIB_ID
        {
            get { return (G3_MAC_PIB_Id)_PIB_Id; }
            set { _PIB_Id = (UInt32)value; }
        }
        [MessageDataAttribute]
        public UInt16 Status { get; set; }
        [MessageDataAttribute]
        public ushort PAN_Id { get; set; }

        public G3_DC_PAN_Id_Read() :
            base(0x100010F, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The base ReadBody must run first, because it fills the table that
            // GetTLV(TLV_Id.MAC_IB_Response) reads from.
            offset = base.ReadBody(serialData, offset);
            // MAC MIB Response
            TLV respone = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(respone.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0x00)
                PAN_Id = GetTLV(TLV_Id.PIB_Value).UINT16;
            return offset;
        }
    }
}
