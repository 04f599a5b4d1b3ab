namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents Message to Set RRT_TTL PIB
    /// </summary>
    [Message("DC", "Host", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5129)]
    public class RRT_TTL_PIB_Write : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public RRT_TTL_PIB_Write()
            : base(19, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }

        /// <summary>
        /// Serialize G3 message body
        /// </summary>
        /// <returns>Serial data</returns>
        public override byte[] MakeBody()
        {
            // Clearing first lets the message be serialized again after RRT_TTL changes without a
            // duplicate-key failure on Add.
            this._TLV_Dictionary.Clear();

            // ADP PIB ids go out as a two-byte TLV, unlike the four-byte id field used by the MAC
            // PIB writes.
            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 19;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 2, LengthFlag.Short);
            // RRT_TTL fills the whole two-byte value, so any ushort from 0 to 65535 is sent as it
            // stands.
            tlv.UINT16 = RRT_TTL;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The same body code is passed by every ADP PIB write in this program.
            return MakeBody(2338);
        }

        /// <summary>
        /// Time To Live value in RRT [in seconds]
        /// </summary>
        [MessageData]
        public ushort RRT_TTL
        {
            get;
            set;
        }
    }
}
