/*
 * Decodes a G3 MAC information-base reply whose value is the max age time, stored as a byte.
 * ReadBody runs the base parse first, then reads the MAC_IB_Response TLV's value from index 0.
 * Only after that does it look up Status and the PIB_Value.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
namespace CalraVan.Messages.G3_Messages
{
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Notification, 9260)]
    [Message("DC", "Device", "G3")]
    public class G3_DC_Max_Age_Time_Read : Base_PIB
    {
        [MessageData]
        public G3_MAC_PIB_Id PIB_ID
        {
            get
            {
                return (G3_MAC_PIB_Id)this._PIB_Id;
            }
            set
            {
                this._PIB_Id = (uint)value;
            }
        }

        [MessageData]
        public ushort Status { get; set; }

        [MessageData]
        public byte Max_Age_Time { get; set; }

        public G3_DC_Max_Age_Time_Read()
            : base(0x02000113u, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // Max_Age_Time is set only on Status 0, and a failed read leaves its earlier value in
            // place.
            if (Status == 0)
            {
                Max_Age_Time = GetTLV(TLV_Id.PIB_Value).BYTE;
            }

            return offset;
        }
    }
}
