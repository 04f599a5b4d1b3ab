namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents Message to Read ActiveScanDuration PIB
    /// </summary>
    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9221)]
    public class ActiveScanDuration_PIB_Read : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public ActiveScanDuration_PIB_Read()
            :base(10, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }

        /// <summary>
        /// Deserialize G3 Message body
        /// </summary>
        /// <param name="serialData">Serial data</param>
        /// <param name="offset">Offset from where reading starts</param>
        /// <returns>Offset of first free position after reading</returns>
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The outer TLVs are read first; the ADP response TLV is then read into the same
            // lookup.
            offset = base.ReadBody(serialData, offset);

            TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // Duration is set only on success and otherwise keeps its prior value, which is zero
            // for a new instance.
            if (Status == (int)G3_Status.Success)
            {
                // The value is read as two bytes, from 0 to 65535.
                Duration = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
            
            // The offset returned is the one reached by the outer read.
            return offset;
        }

        /// <summary>
        /// PIB ID
        /// </summary>
        [MessageData]
        public G3_ADP_IB_Id PIB_ID
        {
            get 
			{
				// The stored uint is cast to the enum; an unnamed value stays as a number.
				return (G3_ADP_IB_Id)_PIB_Id;
			}
			
			set 
			{
				_PIB_Id = (uint)value;
			}
        }

        /// <summary>
        /// Operation Status
        /// </summary>
        [MessageData]
        public ushort Status
        {
            get;
            set;
        }

        /// <summary>
        /// Active scan duration
        /// </summary>
        [MessageData]
        public ushort Duration
        {
            get;
            set;
        }
    }
}
