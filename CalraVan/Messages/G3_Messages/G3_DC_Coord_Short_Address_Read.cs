namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used to read PAN coordinator short address PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.14
	/// </summary>
	[Message("DC", "Device", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9266)]
	public class G3_DC_Coord_Short_Address_Read : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Coord_Short_Address_Read()
			: base(16777479, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
		{ }

		/// <summary>
		/// Deserialize Message body
		/// </summary>
		/// <param name="serialData">Serial data</param>
		/// <param name="offset">Offset from where reading starts</param>
		/// <returns>Offset to first free space after reading </returns>
		public override int ReadBody(byte[] serialData, int offset)
		{
			// The ordering matters here: the outer TLVs must be read before the MAC response TLV
			// can be opened.
			offset = base.ReadBody(serialData, offset);

			TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
			Read_TLV(tlv.Value, 0);

			// Status decides whether the address can be taken at all.
			Status = GetTLV(TLV_Id.Status).UINT16;

			// Only on success is Short_Address set; otherwise it keeps its previous value, which
			// is zero for a new instance.
			if (Status == (ushort)G3_Status.Success)
			{
				// The PIB value is taken as two bytes, giving an address from 0 to 65535.
				Short_Address = GetTLV(TLV_Id.PIB_Value).UINT16;
			}

			return offset;
		}

		/// <summary>
		/// Short address PIB Id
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
