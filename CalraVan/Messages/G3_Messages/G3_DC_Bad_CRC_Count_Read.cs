/*
 * Decodes the device's reply to a G3 MAC information-base read of a bad-CRC counter. ReadBody lets
 * Base_PIB parse the frame, unpacks the nested MAC IB response TLV, and keeps the count only when
 * the status is zero.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Response, 0x2429)]
    [MessageAttribute("DC", "Device", "G3")]
    public class G3_DC_Bad_CRC_Count_Read : Base_PIB
    {
        /// <summary>
        /// Hides the base PIB_ID so that the stored numeric id is shown as a G3_MAC_PIB_Id, and the
        /// setter writes back through the same field.
        /// </summary>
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
        public UInt32 Bad_CRC_Count
        {
            get;
            set;
        }

        public G3_DC_Bad_CRC_Count_Read()
            : base(0x2000108, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // read base class
            offset = base.ReadBody(serialData, offset);

            // read mac pib
            Common.TLV pibResponse = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(pibResponse.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // On a nonzero status the count keeps its previous value, which is zero for a fresh
            // instance.
            if (Status == 0x00)
            {
                Bad_CRC_Count = (UInt32)this.GetTLV(TLV_Id.PIB_Value).UINT32;
            }

            return offset;
        }
    }
}
