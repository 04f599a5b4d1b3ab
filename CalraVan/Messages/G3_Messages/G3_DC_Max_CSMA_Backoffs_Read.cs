namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used read MaxCSMABackoffs MAC PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.17
	/// </summary>
	[Message("DC", "Device", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9269)]
	public class G3_DC_Max_CSMA_Backoffs_Read : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Max_CSMA_Backoffs_Read()
			: base(16777483, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
		{ }

		/// <summary>
		/// Deserialize Message body
		/// </summary>
		/// <param name="serialData">Serial data</param>
		/// <param name="offset">Offset from where reading starts</param>
		/// <returns>Offset to first free space after reading </returns>
		public override int ReadBody(byte[] serialData, int offset)
		{
			// The outer TLVs are read first; the nested MAC response TLV is then read into the
			// same lookup.
			offset = base.ReadBody(serialData, offset);

			TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
			Read_TLV(tlv.Value, 0);

			// Status is read before anything else, because it decides whether a value is present.
			Status = GetTLV(TLV_Id.Status).UINT16;

			if (Status == (ushort)G3_Status.Success)
			{
				// The value is taken as one byte, so it ranges from 0 to 255.
				Max_Backoffs = GetTLV(TLV_Id.PIB_Value).BYTE;
			}
			
			// The offset returned is the one reached by the outer read only.
			return offset;
		}

		/// <summary>
		/// PIB Id
		/// </summary>
		[MessageData]
		public G3_MAC_PIB_Id PIB_ID
		{
			get { return (G3_MAC_PIB_Id)_PIB_Id; }
			set { _PIB_Id = (uint)value; }
		}

		/// <summary>
		/// Operating status
		/// </summary>
		[MessageData]
		public ushort Status
		{
			get;
			set;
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
