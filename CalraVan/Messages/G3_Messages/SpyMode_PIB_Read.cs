/*
 * Reads the device's reply to a G3 ADP IB get for the spy-mode attribute. It stores the status
 * and, only when the status is zero, the 16-bit SpyMode value.
 */
using System;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    [MessageAttribute("DC", "Device", "G3")]
    [MiddleWareAttribute(MiddlewareDevices.PLC_C13, MessageType.Response, 0x2413)]
    public class SpyMode_PIB_Read : Base_PIB
    {
        /// <summary>
        /// Maps the base numeric PIB id to G3_ADP_IB_Id through an int cast in both directions.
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
        public UInt16 SpyMode
        {
            get;
            set;
        }
        public SpyMode_PIB_Read()
            : base(0x1e, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // read base class
            offset = base.ReadBody(serialData, offset);

            // read adp pib
            Common.TLV pibResponse = GetTLV(TLV_Id.ADP_IB_Response);
            // Fills the TLV set from the ADP response payload so that the lookups that follow can
            // find Status and PIB_Value.
            Read_TLV(pibResponse.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // A failed status skips the value, so SpyMode keeps its earlier value.
            if (Status == 0x00)
            {
                SpyMode = (UInt16)this.GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
