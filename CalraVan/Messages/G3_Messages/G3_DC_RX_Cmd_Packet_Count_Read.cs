/*
 * Decodes a G3 MAC information-base read response into a status and a 32-bit packet count. It
 * relies on the Base_PIB TLV lookup, which is set up with id 0x2000202 and the G3_Get_MAC_IB
 * message id.
 */
namespace CalraVan.Messages.G3_Messages
{
	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Device", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Response, 0x2425)]
	public class G3_DC_RX_Cmd_Packet_Count_Read : Base_PIB
	{	
		#region Properties

		[MessageDataAttribute]
		public G3_MAC_PIB_Id PIB_ID
		{
			// Exposes the base's raw _PIB_Id as the MAC enum; the cast does not check that the
			// value is a defined member.
			get { return (G3_MAC_PIB_Id)_PIB_Id; }
			set { _PIB_Id = (uint)value; }
		}

		[MessageDataAttribute]
		public ushort Status { get; set; }

		[MessageDataAttribute]
		public uint Packet_Count { get; set; }

		#endregion

		#region Constructor

		public G3_DC_RX_Cmd_Packet_Count_Read()
			: base(0x2000202, DC_Standard.G3, MessageId.G3_Get_MAC_IB)
		{
		}

		#endregion

		#region BaseMessage Members

		public override int ReadBody(byte[] serialData, int offset)
		{
			offset = base.ReadBody(serialData, offset);

			// Read the MAC IB Response TLV
			Common.TLV tlv = GetTLV(TLV_Id.MAC_IB_Response);
			// Read_TLV gets the nested value of the MAC_IB_Response TLV starting at 0, so the
			// Status and PIB_Value lookups below search inside it.
			this.Read_TLV(tlv.Value, 0);

            Status = GetTLV(TLV_Id.Status).UINT16;
            // A nonzero status leaves Packet_Count as it was, which is zero on a new instance.
            if (Status == 0)
            {
                Packet_Count = GetTLV(TLV_Id.PIB_Value).UINT32;
            }

			return offset;
		}
		#endregion
	}
}
