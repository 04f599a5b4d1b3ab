/*
 * Decodes the DC's answer to a G3 Get ADP IB read of the path discovery retry delay. ReadBody lets
 * the base class read the TLVs, then unpacks the nested ADP IB response TLV with Read_TLV before
 * the Status and PIB_Value lookups that follow it.
 */
using System;
using Common;
using Enums;
using PLC_Attributes;

namespace CalraVan.Messages.G3_Messages
{
    /// <summary>
    /// Reply to a read of the path discovery retry delay in the ADP information base.
    /// </summary>
    [Message("DC", "Device", "G3")]
    public class DiscoveryAttemptsSpeed_PIB_Read : Base_PIB
    {
        public DiscoveryAttemptsSpeed_PIB_Read()
            : base((UInt32)G3_ADP_IB_Id.Path_Discovery_Retry_Delay, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        {
        }

        [MessageData]
        public ushort Status { get; set; }

        [MessageData]
        public UInt16 Delay { get; set; }

        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);

            TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;
            // On any other status Delay is left as it was, which is 0 for a new message.
            if (Status == (int)G3_Status.Success)
            {
                Delay = GetTLV(TLV_Id.PIB_Value).UINT16;
            }

            return offset;
        }
    }
}
