/*
 * Decodes the concentrator's answer to a MAC IB get for the CSMA fairness limit. The base parse
 * fills the TLV table, the MAC_IB_Response value is parsed again as nested TLVs, and the one-byte
 * value is taken only when the status is zero.
 */
using System;
using Common;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute(MiddlewareDevices.G3_DC, MessageType.Response, 0x242B)]
    public class G3_DC_CMSA_Fairness_Read : Base_PIB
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
        public Byte Fairness_Limit { get; set; }

        public G3_DC_CMSA_Fairness_Read() :
            base(0x2000112, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            // MAC MIB Response
            TLV respone = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(respone.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a non-zero status, Fairness_Limit is left untouched, which is 0 on a fresh
            // instance.
            if (Status == 0x00)
                Fairness_Limit = GetTLV(TLV_Id.PIB_Value).BYTE;
            return offset;
        }
    }
}
