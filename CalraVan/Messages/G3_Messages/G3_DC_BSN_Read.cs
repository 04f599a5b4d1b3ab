/*
 * Parses the device's reply to a G3 Get_MAC_IB read of the macBSN entry. After the base body
 * parse, ReadBody unpacks the nested MAC_IB_Response TLV and reads Status. When Status is zero,
 * BSN is taken as a single byte from the PIB_Value TLV.
 */
using System;
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Response, 0x2430),
     MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_BSN_Read : Base_PIB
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
        public Byte BSN { get; set; }

        public G3_DC_BSN_Read()
            : base((UInt32)G3_MAC_PIB_Id.macBSN, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV Response = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(Response.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // Any nonzero status leaves BSN unchanged, so callers should check Status before using
            // BSN.
            if (Status == 0)
            {
                BSN = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
    }
}
