/*
 * Reads a G3 MAC IB response for a transmitted data-packet counter, storing the status and filling
 * the 32-bit Packet_Count only when that status reports success.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Response, 0x2422)]
    [MessageAttribute("DC", "Device", "G3")]
    public class G3_DC_TX_Data_Packet_Count_Read : Base_PIB
    {
        [MessageDataAttribute]
        public new G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)((int)_PIB_Id);
            }
            set
            {
                _PIB_Id = (UInt32)((int)value);
            }
        }

        [MessageDataAttribute]
        public UInt16 Status
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public UInt32 Packet_Count
        {
            get;
            set;
        }

        public G3_DC_TX_Data_Packet_Count_Read()
            : base(0x2000101, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // read base class
            offset = base.ReadBody(serialData, offset);

            // read mac pib
            Common.TLV pibResponse = GetTLV(TLV_Id.MAC_IB_Response);
            // The Status and PIB_Value lookups below rely on this step having added the inner TLVs
            // of the MAC IB response.
            Read_TLV(pibResponse.Value, 0);

            // The status is read before the value because the value TLV is consulted only when the
            // status is zero.
            Status = GetTLV(TLV_Id.Status).UINT16;

            // Zero means success; for any other status, Packet_Count keeps whatever value it held.
            if (Status == 0x00)
            {
                Packet_Count = (UInt32)this.GetTLV(TLV_Id.PIB_Value).UINT32;
            }

            return offset;
        }
    }
}
