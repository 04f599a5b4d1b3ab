/*
 * Decodes a G3 MAC information-base reply that holds a 32-bit transmit command packet count. After
 * the base ReadBody, it reads the MAC_IB_Response TLV's value from index 0 and then looks up
 * Status. It reads the count as UINT32 from PIB_Value only when Status is 0.
 */
using PLC_Attributes;
using IP_Protocols;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Notification, 9252)]
    [Message("DC", "Device", "G3")]
    public class G3_DC_TX_Cmd_Packet_Count_Read : Base_PIB
    {
        [MessageData]
        public G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }

        [MessageData]
        public ushort Status { get; set; }

        [MessageData]
        public uint Packet_Count { get; set; }

        public G3_DC_TX_Cmd_Packet_Count_Read()
            : base(0x02000201u, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // A nonzero Status leaves Packet_Count at its earlier value, which is 0 on a new
            // instance.
            if (Status == 0)
            {
                Packet_Count = GetTLV(TLV_Id.PIB_Value).UINT32;
            }

            return offset;
        }
    }
}
