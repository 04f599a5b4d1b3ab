namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents Message to Set Weak_LQI_Value PIB
    /// </summary>
    [Message("DC", "Host", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5137)]
    public class Weak_LQI_Value_PIB_Write : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public Weak_LQI_Value_PIB_Write()
            : base(27, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }

        /// <summary>
        /// Serialize G3 message body
        /// </summary>
        /// <returns>Serial data</returns>
        public override byte[] MakeBody()
        {
            // Clearing first allows the message to be serialized more than once.
            this._TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            // The PIB id is sent as a two-byte ADP id.
            tlv.UINT16 = 27;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            // Value is written through the two-byte setter.
            tlv.UINT16 = Value;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The same body code is passed by every ADP PIB write in this program.
            return MakeBody(2338);
        }

        /// <summary>
        /// Weak_LQI_Value
        /// </summary>
        [MessageData]
        public ushort Value
        {
            get;
            set;
        }
    }
}
