namespace CalraVan.Messages.G3_Messages
{
	using Common;
	using Enums;
	using PLC_Attributes;

	/// <summary>
	/// This class represents Message used to read MaxFrameRetries MAC PIB of G3
	/// Reference PLC User Guide v0.61 Section 4.7.19
	/// </summary>
	[Message("DC", "Device", "G3")]
	[MiddleWare(MiddlewareDevices.TI_G3_LoPAN, MessageType.Response, 9270)]
	public class G3_DC_Max_Frame_Retries_Read : Base_PIB
	{
		/// <summary>
		/// Message constructor
		/// </summary>
		public G3_DC_Max_Frame_Retries_Read()
			: base(16777485, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
		{ }

		/// <summary>
		/// Deserialize Message body
		/// </summary>
		/// <param name="serialData">Serial data</param>
		/// <param name="offset">Offset from where reading starts</param>
		/// <returns></returns>
		public override int ReadBody(byte[] serialData, int offset)
		{
			// The outer TLVs are read first, and the nested response TLV is then read from its own
			// buffer.
			offset = base.ReadBody(serialData, offset);

			TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
			Read_TLV(tlv.Value, 0);

			Status = GetTLV(TLV_Id.Status).UINT16;

			// Retries is set only on success and otherwise keeps its previous value.
			if (Status == (ushort)G3_Status.Success)
			{
				// The value is taken as one byte, from 0 to 255.
				Retries = GetTLV(TLV_Id.PIB_Value).BYTE;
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
