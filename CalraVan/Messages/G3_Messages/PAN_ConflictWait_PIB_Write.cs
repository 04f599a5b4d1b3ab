namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents Message to Set ADP wait time before declaring a PAN ID conflict
    /// </summary>
    [Message("DC", "Host", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5123)]
    public class PAN_ConflictWait_PIB_Write : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public PAN_ConflictWait_PIB_Write()
            : base(8, DC_Standard.G3, MessageId.G3_Set_ADP_IB)
        { }

        /// <summary>
        /// Serialize G3 message body
        /// </summary>
        /// <returns>Serial data</returns>
        public override byte[] MakeBody()
        {
            // Clearing first lets Delay be changed and the body rebuilt without a duplicate-key
            // failure.
            this._TLV_Dictionary.Clear();

            // The PIB id is sent as a two-byte ADP id.
            TLV tlv = new TLV(TLV_Id.PIB_Id, 2, LengthFlag.Short);
            tlv.UINT16 = 8;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            tlv = new TLV(TLV_Id.PIB_Value, 8, LengthFlag.Short);
            // Delay, in minutes, is written as a two-byte value.
            tlv.UINT16 = Delay;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The same body code is passed by every ADP PIB write in this program.
            return MakeBody(2338);
        }

        /// <summary>
        /// PAN conflict wait time [in minutes]
        /// </summary>
        [MessageData]
        public ushort Delay
        {
            get;
            set;
        }
    }
}
