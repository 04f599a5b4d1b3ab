namespace CalraVan.Messages.G3_Messages
{
	using Common;
    using Enums;
    using PLC_Attributes;

    /// <summary>
    /// This class represents Message used to set DSN PIB of G3 MAC
    /// Reference PLC User Guide v0.60 Section 4.7.10
    /// </summary>
    [Message("DC", "Host", "G3")]
    [MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5171)]
    public class G3_DC_DSN_Write : Base_PIB
    {
        /// <summary>
        /// Message constructor
        /// </summary>
        public G3_DC_DSN_Write()
            : base(16777480, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
        { }

        /// <summary>
        /// Serialize DSN PIB write message body
        /// </summary>
        /// <returns>Serial data</returns>
        public override byte[] MakeBody()
        {
            // Clearing first makes each call rebuild the body from the current DSN value, so a
            // repeated MakeBody never meets a duplicate key when adding to the dictionary.
            this._TLV_Dictionary.Clear();

            TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
            tlv.UINT32 = (ushort)_PIB_Id;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The value TLV is one byte long because DSN is a byte; it follows the PIB id TLV in
            // the body.
            tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
            tlv.BYTE = DSN;
            _TLV_Dictionary.Add(tlv.ID, tlv);

            // The same body code is passed by every MAC PIB write in this program.
            return MakeBody(2342);
        }

        /// <summary>
        /// Data Sequence Number
        /// </summary>
        [MessageData]
        public byte DSN
        {
            get;
            set;
        }
    }
}
