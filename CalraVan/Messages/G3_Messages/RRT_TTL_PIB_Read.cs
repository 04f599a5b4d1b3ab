/*
 * Decodes a G3 ADP information-base reply that holds a 16-bit RRT_TTL value. The base ReadBody
 * runs first, then the ADP_IB_Response TLV's value is read from index 0 and Status is looked up.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Notification, 9225)]
    public class RRT_TTL_PIB_Read : Base_PIB
    {
        [MessageData]
        public G3_ADP_IB_Id PIB_ID
        {
            get
            {
                return (G3_ADP_IB_Id)_PIB_Id;
            }
            set
            {
                _PIB_Id = (uint)value;
            }
        }

        [MessageData]
        public ushort Status { get; set; }

        [MessageData]
        public ushort RRT_TTL { get; set; }

        public RRT_TTL_PIB_Read()
            : base(19u, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // RRT_TTL is updated only when Status is 0, and a failed read leaves it at its earlier
            // value.
            if (Status == 0)
            {
                RRT_TTL = GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
