/*
 * Two G3 MAC PIB read messages share one decoding pattern. Each constructor passes a fixed PIB id
 * and the G3_Get_MAC_IB message id to Base_PIB. ReadBody first lets the base parse the body into
 * TLVs, then unwraps the MAC_IB_Response TLV and parses its value as nested TLVs. Status is read
 * from that nested set, and the counter is read only when Status is zero, so a failed read leaves
 * the counter at its previous value.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Solicitation,
        9254)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_CSMA_Fail_Count_Read : Base_PIB
    {
        // PIB_ID views the base's stored uint PIB id as G3_MAC_PIB_Id, and setting it writes back
        // through a cast.
        [MessageDataAttribute]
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
        /// <summary>
        /// 错误码
        /// </summary>
        [MessageDataAttribute]
        public ushort Status { get; set; }
        /// <summary>
        /// csma失败次数
        /// </summary>
        [MessageDataAttribute]
        public uint Failed_Count { get; set; }
        #region Constructor and decleration
        public G3_DC_CSMA_Fail_Count_Read()
            : base(33554691, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            // base.ReadBody must run first because it fills the TLV set that GetTLV searches; its
            // returned offset is the value this method hands back.
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            // The response payload is parsed from position 0, and the Status and PIB_Value lookups
            // below run after this nested parse.
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            // On a nonzero status Failed_Count is not touched.
            if (Status == 0)
            {
                Failed_Count = GetTLV(TLV_Id.PIB_Value).UINT32;
            }
            return offset;
        }
        #endregion
    }
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    [MiddleWareAttribute((byte)MiddlewareDevices.G3, (byte)MessageType.Solicitation, 9251)]
    public class G3_DC_RX_Data_Packet_Count_Read : Base_PIB
    {
        [MessageDataAttribute]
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
        /// <summary>
        /// 错误码
        /// </summary>
        [MessageDataAttribute]
        public ushort Status { get; set; }
        /// <summary>
        /// 接收数据包个数
        /// </summary>
        [MessageDataAttribute]
        public uint Packet_Count { get; set; }
        #region Constructor and decleration
        public G3_DC_RX_Data_Packet_Count_Read()
            : base(33554690, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // On a nonzero status Packet_Count keeps whatever it held before.
                Packet_Count = GetTLV(TLV_Id.PIB_Value).UINT32;
            }
            return offset;
        }
        #endregion
    }
}
