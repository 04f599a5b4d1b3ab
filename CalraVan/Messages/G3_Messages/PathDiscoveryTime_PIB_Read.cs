/*
 * Decodes a G3 ADP information-base read of the path discovery time. The ADP IB response TLV is
 * expanded, and a 16-bit Discovery_Time is read when the status is zero.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", "G3")]
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Response, 0x241B)]
    public class PathDiscoveryTime_PIB_Read : Base_PIB
    {
        /// <summary>
        /// PIB_ID is reinterpreted here as a G3_ADP_IB_Id, matching the ADP get message id passed
        /// in the constructor.
        /// </summary>
        [MessageDataAttribute]
        public new G3_ADP_IB_Id PIB_ID 
        {
            get
            {
                return (G3_ADP_IB_Id)((int)_PIB_Id);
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
        public UInt16 Discovery_Time
        {
            get;
            set;
        }

        public PathDiscoveryTime_PIB_Read()
            : base(0x22,DC_Standard.G3 , MessageId.G3_Get_ADP_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // read base class
            offset = base.ReadBody(serialData, offset);

            // read adp pib
            Common.TLV pibResponse = GetTLV(TLV_Id.ADP_IB_Response);
            // The inner TLVs of the ADP response must be parsed first, because Status and
            // PIB_Value are looked up from them.
            Read_TLV(pibResponse.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // With any nonzero status, Discovery_Time is left as it was.
            if (Status == 0x00)
            {
                Discovery_Time = (UInt16)this.GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
