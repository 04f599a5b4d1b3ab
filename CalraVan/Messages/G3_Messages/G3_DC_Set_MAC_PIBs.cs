/*
 * Pairs G3 MAC PIB writes with reads of the same attributes. Each write's MakeBody clears the
 * shared TLV dictionary, adds a four-byte PIB_Id TLV and a one-byte PIB_Value TLV, and has
 * Base_PIB serialize them. Each read's ReadBody lets the base parse the body, unwraps
 * MAC_IB_Response into nested TLVs, reads Status, and takes the byte value only when Status is
 * zero. A failed read therefore leaves the property unchanged.
 */
using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages.G3_Messages
{
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Event,
        5165)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_Max_Neighbor_Valid_Time_Write : Base_PIB
    {
        [MessageDataAttribute]
        public byte Max_Time { get; set; }

        #region Constructor and decleration
        // This PIB id is the same one G3_DC_Max_Neighbor_Valid_Time_Read passes, so the write
        // targets the attribute that read reports.
        public G3_DC_Max_Neighbor_Valid_Time_Write()
            : base(33554708, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override byte[] MakeBody()
        {
            // Clearing first keeps entries from any earlier use of this instance out of the body.
            _TLV_Dictionary.Clear();

            // The id TLV is declared four bytes long and is filled through its UINT32 view.
            TLV tlv = new TLV(TLV_Id.PIB_Id, (byte)4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The value TLV is one byte long, which matches the byte-sized Max_Time.
            tlv = new TLV(TLV_Id.PIB_Value, (byte)1, LengthFlag.Short);
            tlv.BYTE = (byte)Max_Time;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // G3_DC_Max_BE_Write serializes its TLVs with the same argument.
            return base.MakeBody(2342);
        }
        #endregion
    }
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Solicitation,
        9268)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_Max_BE_Read : Base_PIB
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
        /// 最大回退次数
        /// </summary>
        [MessageDataAttribute]
        public byte Max_BE { get; set; }
        #region Constructor and decleration
        // The PIB id matches the one G3_DC_Max_BE_Write uses.
        public G3_DC_Max_BE_Read()
            : base(16777482, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override int ReadBody(byte[] serialData, int offset)
        {
            offset = base.ReadBody(serialData, offset);
            TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
            Read_TLV(tlv.Value, 0);
            // Status comes from the nested TLVs parsed from the response payload on the line
            // above.
            Status = GetTLV(TLV_Id.Status).UINT16;
            if (Status == 0)
            {
                // Max_BE is read only on status zero and otherwise keeps its prior value.
                Max_BE = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
        #endregion
    }
    [MiddleWareAttribute(
        (byte)MiddlewareDevices.G3,
        (byte)MessageType.Event,
        5172)]
    [MessageAttribute("DC", "Host", new string[] { "G3" })]
    public class G3_DC_Max_BE_Write : Base_PIB
    {
        /// <summary>
        /// 最大回退次数
        /// </summary>
        [MessageDataAttribute]
        public byte Max_BE { get; set; }
        #region Constructor and decleration
        public G3_DC_Max_BE_Write()
            : base(16777482, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        {
        }
        #endregion

        #region Overrided methods
        public override byte[] MakeBody()
        {
            // Clearing first leaves exactly the PIB_Id and PIB_Value entries for serialization.
            _TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, (byte)4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, (byte)1, LengthFlag.Short);
            // Max_BE goes into the one-byte value TLV unchanged.
            tlv.BYTE = (byte)Max_BE;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            return base.MakeBody(2342);
        }
        #endregion
    }
    [MiddleWareAttribute(
         (byte)MiddlewareDevices.G3,
         (byte)MessageType.Solicitation,
         9277)]
    [MessageAttribute("DC", "Device", new string[] { "G3" })]
    public class G3_DC_Timestamp_Support_Read : Base_PIB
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
        /// 时间戳支持使能
        /// </summary>
        [MessageDataAttribute]
        public byte Enabled { get; set; }
        #region Constructor and decleration
        public G3_DC_Timestamp_Support_Read()
            : base(92, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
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
                // Enabled keeps the raw byte, so any nonzero value passes through as it is rather
                // than being turned into a flag.
                Enabled = GetTLV(TLV_Id.PIB_Value).BYTE;
            }
            return offset;
        }
        #endregion
    }
}
