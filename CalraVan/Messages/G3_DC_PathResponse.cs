/*
 * Parses the concentrator's reply to a G3 path request into a status and a short address. ReadBody
 * lets the SimpleMessage base consume its part first. It then opens one outer TLV and reads two
 * inner TLVs from its value in turn. Each inner TLV goes to Get_TLV_Value, which picks the target
 * field by TLV id, so the order of the two inner TLVs does not matter.
 */
namespace CalraVan.Messages
{
	using System.Text;

	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Device", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Response, 0x2305)]
	public class G3_DC_PathResponse : SimpleMessage
	{
		#region Properties

		[MessageDataAttribute]
		public ushort Status { get; set; }

		[MessageDataAttribute]
		public ushort ShortAddress { get; set; }

		#endregion

		#region Constructor

		public G3_DC_PathResponse()
		{
			this.Id = 115;
			this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
		}

		public G3_DC_PathResponse(byte[] data, int offset)
		{
			this.ReadMessage(data, offset);
		}

		#endregion

		#region BaseMessage Members

		public override int ReadBody(byte[] serialData, int offset)
		{
			offset = base.ReadBody(serialData, offset);
			// Both fields are reset so that a value from an earlier parse cannot survive when an
			// inner TLV has an id other than the two expected.
			Status = 0;
			ShortAddress = 0;

			// Outer TLV
			Common.TLV tlv = new Common.TLV(serialData, ref offset, LengthFlag.Short);
			// Inner TLVs are indexed from the start of the outer value, not from the message
			// buffer; each constructor call advances tlvOffset to the next one.
			int tlvOffset = 0;

			// First inner TLV
			Common.TLV ptlv = new Common.TLV(tlv.Value, ref tlvOffset, LengthFlag.Short);
			Get_TLV_Value(ptlv);

			// Second inner TLV
			ptlv = new Common.TLV(tlv.Value, ref tlvOffset, LengthFlag.Short);
			Get_TLV_Value(ptlv);

			return offset;
		}

		public override iBaseMessage CreateMessage(byte[] serialData, int offset)
		{
			return new G3_DC_PathResponse(serialData, offset);
		}

		#endregion

        private void Get_TLV_Value(Common.TLV tlv)
        {
            // Any other id is ignored, and the matching field stays at zero.
            if (tlv.ID == 0x0700)
            {
                this.ShortAddress = tlv.UINT16;
            }
            else if (tlv.ID == 0x0620)
            {
                this.Status = tlv.UINT16;
            }
        }

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("G3 DC Path Discovery Response:\r");		
			sb.AppendFormat("   Status:\t\t0x{0:X4}\r", Status);
			sb.AppendFormat("   Short Address:\t0x{0:X4}\r", ShortAddress);
						
			return sb.ToString();
		}
	}
}
