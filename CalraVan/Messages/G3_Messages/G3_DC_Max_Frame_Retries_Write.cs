namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used to set MaxFrameRetries MAC PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.19
	/// </summary>
	[Message("DC", "Host", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5174)]
	public class G3_DC_Max_Frame_Retries_Write : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Max_Frame_Retries_Write()
			: base(16777485, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
		{ }

		/// <summary>
		/// Serialize Message body
		/// </summary>
		/// <returns>Serial data</returns>
		public override byte[] MakeBody()
		{
			// Clearing first keeps repeated serialization free of duplicate keys.
			this._TLV_Dictionary.Clear();

			TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
			tlv.UINT32 = (ushort)_PIB_Id;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
			// Retries is written as a single byte.
			tlv.BYTE = Retries;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			// The same body code is passed by every MAC PIB write in this program.
			return MakeBody(2342);
		}

		/// <summary>
		/// The maximum number of retries allowed after a transmission failure
		/// </summary>
		[MessageData]
		public byte Retries
		{
			get;
			set;
		}
	}
}
