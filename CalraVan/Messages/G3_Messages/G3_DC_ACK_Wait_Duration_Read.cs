/*
 * Parses the device's reply to a G3 Get_MAC_IB read of the macACKWaitDuration entry. ReadBody runs
 * the base body parse, then unpacks the nested MAC_IB_Response TLV and reads Status.
 * ACK_Wait_Duration is taken from the PIB_Value TLV only when Status is zero, and otherwise it
 * keeps its prior value.
 */
using System;
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Response, 0x242F),
     MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_ACK_Wait_Duration_Read : Base_PIB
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
        public UInt16 ACK_Wait_Duration { get; set; }

        public G3_DC_ACK_Wait_Duration_Read()
            : base((UInt32)G3_MAC_PIB_Id.macACKWaitDuration, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV Response = GetTLV(TLV_Id.MAC_IB_Response);
            // Parsing starts at 0 within the response value, so the offset returned to the caller
            // stays the one from the base parse.
            Read_TLV(Response.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                ACK_Wait_Duration = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            return offset;
        }
    }
}
