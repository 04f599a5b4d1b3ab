/*
 * Parses the device's reply to a G3 Get_MAC_IB read of the Frequency_Notching_Enable entry.
 * ReadBody runs the base parse first, then unpacks the nested MAC_IB_Response TLV and reads
 * Status. Freq_Notching_Enabled is read as one byte from PIB_Value only when Status is zero.
 */
using System;
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TestCenter, MessageType.Response, 0x242A),
     MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_Freq_Notching_Read : Base_PIB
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
        public Byte Freq_Notching_Enabled { get; set; }

        public G3_DC_Freq_Notching_Read()
            : base((UInt32)G3_MAC_PIB_Id.Frequency_Notching_Enable, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV Response = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(Response.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // A nonzero status skips the value read, so Freq_Notching_Enabled keeps whatever it
            // held before.
            if (Status == 0)
            {
                Freq_Notching_Enabled = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
    }
}
