namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used to set MaxCSMABackoffs MAC PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.17
	/// </summary>
	[Message("DC", "Host", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Request, 5173)]
	public class G3_DC_Max_CSMA_Backoffs_Write : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Max_CSMA_Backoffs_Write()
			: base(16777483, DC_Standard.G3, MessageId.G3_Set_MAC_IB)
		{ }

		/// <summary>
		/// Serialize Message body
		/// </summary>
		/// <returns>Serial data</returns>
		public override byte[] MakeBody()
		{
			// Clearing first allows the message to be serialized again with a new Max_Backoffs
			// value.
			this._TLV_Dictionary.Clear();

			TLV tlv = new TLV(TLV_Id.PIB_Id, 4, LengthFlag.Short);
			tlv.UINT32 = (ushort)_PIB_Id;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			// One byte holds any count from 0 to 255.
			tlv = new TLV(TLV_Id.PIB_Value, 1, LengthFlag.Short);
			tlv.BYTE= this.Max_Backoffs;
			_TLV_Dictionary.Add(tlv.ID, tlv);

			// The same body code is passed by every MAC PIB write in this program.
			return MakeBody(2342);
		}

		/// <summary>
		/// The maximum number of CSMA-CA backoffs to perform before declaring a channel access failure
		/// </summary>
		[MessageData]
		public byte Max_Backoffs
		{
			get;
			set;
		}
	}
}
