namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class representes Message used to set information about whether IEEE 802.15.4 security is enabled
	/// on MAC layer. Reference PLC User Guide v0.61 Section 4.7.21
	/// </summary>
	[Message("DC", "Host", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5178)]
	public class G3_DC_Security_Enabled_Write : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Security_Enabled_Write()
			: base(16777489, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
		{ }

		/// <summary>
		/// Serialize Message body
		/// </summary>
		/// <returns>Serial data</returns>
		public override byte[] MakeBody()
		{
			// Clearing first allows the message to be serialized again without a duplicate-key
			// failure.
			this._TLV_Dictionary.Clear();

			TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
			tlv.UINT32 = (ushort)_PIB_Id;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
			// The raw byte is sent with no check, so the caller chooses the encoding.
			tlv.BYTE = Enabled;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			return MakeBody(2342);
		}

		/// <summary>
		/// Indicates whether IEEE 802.15.4 security is enabled on MAC layer.
		/// </summary>
		[MessageData]
		public byte Enabled
		{
			get;
			set;
		}
	}
}
