/*
 * Reads the CSMA collision count reply to a MAC IB get. After the base parse, the nested TLVs
 * inside MAC_IB_Response are parsed so GetTLV can find Status and PIB_Value. The four-byte counter
 * is stored in Failed_Count only for status 0.
 */
using System;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x2427)]
    public class G3_DC_CSMA_Collision_Count_Read : Base_PIB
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
        public UInt32 Failed_Count {get; set;}

        public G3_DC_CSMA_Collision_Count_Read() :
            base(0x2000103, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // MAC MIB Response
            TLV respone = GetTLV(TLV_Id.MAC_IB_Response);
            // The inner TLVs are parsed from index 0 of the response value, since that value is
            // its own TLV sequence; the returned offset stays the one from the base parse.
            Read_TLV(respone.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0x00)
                Failed_Count = GetTLV(TLV_Id.PIB_Value).UINT32;
            return offset;
        }
    }
}
