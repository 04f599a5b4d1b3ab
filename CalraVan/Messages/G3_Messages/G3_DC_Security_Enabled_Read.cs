namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class representes Message used to read information about whether IEEE 802.15.4 security is enabled
	/// on MAC layer. Reference PLC User Guide v0.61 Section 4.7.21
	/// </summary>
	[Message("DC", "Device", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9274)]
	public class G3_DC_Security_Enabled_Read : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Security_Enabled_Read()
			: base(16777489, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
		{ }

		/// <summary>
		/// Deserialize Message body
		/// </summary>
		/// <param name="serialData">Serial data</param>
		/// <param name="offset">Offset from where body starts</param>
		/// <returns>Offset of first free space after reading</returns>
		public override int ReadBody(byte[] serialData, int offset)
		{
			// The outer TLVs are read before the MAC response TLV is opened.
			offset = base.ReadBody(serialData, offset);

			TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
			Read_TLV(tlv.Value, 0);

			Status = GetTLV(TLV_Id.Status).UINT16;

			// Only a success status carries a PIB value to read.
			if (Status == (ushort)G3_Status.Success)
			{
				// The flag is kept as the raw byte, so any non-zero value passes through
				// unchanged.
				Enabled = GetTLV(TLV_Id.PIB_Value).BYTE;
			}

			return offset;

		}

		/// <summary>
		/// MAC PIB Id
		/// </summary>
		[MessageData]
		public G3_MAC_PIB_Id PIB_ID
		{
			get { return (G3_MAC_PIB_Id)_PIB_Id; }
			set { _PIB_Id = (uint)value; }
		}

		/// <summary>
		/// Operation Status
		/// </summary>
		[MessageData]
		public ushort Status
		{
			get;
			set;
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
