/*
 * Decodes a G3 ADP information-base reply that holds a 16-bit weak LQI value. The base ReadBody
 * runs first, then the ADP_IB_Response TLV's value is read from index 0. Status is looked up next,
 * and PIB_Value is read only on success.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.G3_DC, MessageType.Notification, 9233)]
    public class Weak_LQI_Value_PIB_Read : Base_PIB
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
        public ushort Value { get; set; }

        public Weak_LQI_Value_PIB_Read()
            : base(27u, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        public override int ReadBody(byte[] serialData, Int32 offset)
        {
            offset = base.ReadBody(serialData, offset);
            Common.TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // On a nonzero Status, Value keeps its earlier contents, which is 0 on a new instance.
            if (Status == 0)
            {
                Value = GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
