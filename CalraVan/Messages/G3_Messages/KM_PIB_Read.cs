namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents KM PIB Read Message
    /// </summary>
    [Message("DC", "Device", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9227)]
    public class KM_PIB_Read : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public KM_PIB_Read()
            :base(21, DC_Standard.G3, MessageId.G3_Get_ADP_IB)
        { }

        /// <summary>
        /// Deserialize Message body
        /// </summary>
        /// <param name="serialData">Serial data</param>
        /// <param name="offset">Offset from where reading starts</param>
        /// <returns>Offset of first free space after reading</returns>
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The outer TLVs are read before the ADP response TLV is opened.
            offset = base.ReadBody(serialData, offset);

            TLV tlv = GetTLV(TLV_Id.ADP_IB_Response);
            Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;

            // KM is read only on success; on failure it keeps its previous value.
            if (Status == (int)G3_Status.Success)
            {
                // KM is read as a two-byte value.
                KM = GetTLV(TLV_Id.PIB_Value).UINT16;
            }
  
            return offset;
        }

        /// <summary>
        /// Operation Status
        /// </summary>
        [MessageData]
        public ushort Status
        {
            get ;
            set ;
        }

        /// <summary>
        /// KM value
        /// </summary>
        [MessageData]
        public ushort KM
        {
            get;
            set;
        }

        /// <summary>
        /// KM PIB Id
        /// </summary>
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
    }
}
