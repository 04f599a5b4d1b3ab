/*
 * Parses a G3 MAC IB read response that carries a broadcast frame counter. After the base header
 * and TLVs are read, the inner response TLV is expanded so that Status and PIB_Value can be looked
 * up by id.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Response, 0x2428)]
    [MessageAttribute("DC", "Device", "G3")]
    public class G3_DC_Broadcast_Count_Read : Base_PIB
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
        public UInt32 Frame_Count
        {
            get;
            set;
        }

        public G3_DC_Broadcast_Count_Read()
            : base(0x2000106, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // read base class
            offset = base.ReadBody(serialData, offset);

            // read mac pib
            Common.TLV pibResponse = GetTLV(TLV_Id.MAC_IB_Response);
            // Read_TLV on the response value adds the inner Status and PIB_Value TLVs, which the
            // two GetTLV calls below depend on.
            Read_TLV(pibResponse.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // Frame_Count is assigned only for status 0x00, so a failed read leaves it untouched.
            if (Status == 0x00)
            {
                Frame_Count = (UInt32)this.GetTLV(TLV_Id.PIB_Value).UINT32;
            }

            return offset;
        }
    }
}
