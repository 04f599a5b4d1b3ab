namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used to set PAN coordinator short address PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.14
	/// </summary>
	[Message("DC", "Host", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5170)]
	public class G3_DC_Coord_Short_Address_Write : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Coord_Short_Address_Write()
			: base(16777479, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
		{ }

		/// <summary>
		/// Serialize body for PIB write message
		/// </summary>
		/// <returns></returns>
		public override byte[] MakeBody()
		{
			// Clearing first prevents a duplicate-key failure when the message is serialized more
			// than once.
			this._TLV_Dictionary.Clear();

			// MAC PIB ids go out in a four-byte TLV, unlike the two-byte id field used by the ADP
			// writes.
			TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
			tlv.UINT32 = (ushort)_PIB_Id;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			tlv = new TLV(TLV_Id.PIB_Value, (ushort)(1), LengthFlag.Short);
			// The two-byte short address is written as the PIB value.
			tlv.UINT16 = Short_Address;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			// The same body code is passed by every MAC PIB write in this program.
			return MakeBody(2342);
		}
		/// <summary>
		/// The PAN coordinator short address
		/// </summary>
		[MessageData]
		public ushort Short_Address
		{
			get;
			set;
		}
	}
}
