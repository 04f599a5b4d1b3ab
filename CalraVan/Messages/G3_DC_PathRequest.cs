/*
 * Defines the host-to-concentrator G3 path request, which carries one 16-bit short address. To
 * send, MakeBody writes that address as a single TLV tagged Short_Address. To parse, the data
 * constructor calls ReadMessage, which reaches ReadBody and reads the address back.
 * RegisterMessage offers the instance as a factory under its ExtendedId, and CreateMessage turns
 * matching incoming data into a new instance.
 */
namespace CalraVan.Messages
{
	using System.IO;
	using System.Collections.Generic;
	using System.Text;

	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Host", new string[] { "G3" })]
	[MiddleWareAttribute(MiddlewareDevices.TCPIP, MessageType.Request, 0x1305)]
	public class G3_DC_PathRequest : Common.BaseMessage
	{
		#region Properties

		[MessageDataAttribute]
		public ushort ShortAddress { get; set; }
		#endregion

		#region Constructor

		// Sets the header for an outgoing request: message id 115, client-to-concentrator
		// direction, unsolicited, G3, and short length encoding, which MakeBody passes on to its
		// TLV.
		public G3_DC_PathRequest()
		{
			this.Id = 115;

			this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
			this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
			this.MessageFlag.DC_Standard = DC_Standard.G3;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
			
			// The body length can be fixed because MakeBody always writes exactly one TLV holding
			// a ushort.
			this.MessageBodyLength = 6;
		}

		// CreateMessage uses this constructor, so the header fields come from the data rather than
		// from the defaults above.
		public G3_DC_PathRequest(byte[] data, int offset)
		{
			this.ReadMessage(data, offset);
		}

		#endregion

		#region BaseMessage Members

		public override int ReadBody(byte[] serialData, int offset)
		{
			// Short Address
            Common.TLV tlv = new Common.TLV(serialData, ref offset, this.MessageFlag.LengthFlag);
			// The TLV constructor moves offset past the field, so the value returned below points
			// just after the address.
			ShortAddress = tlv.UINT16;

			return offset;
		}

		public override byte[] MakeBody()
		{
			MemoryStream memStream = new MemoryStream();
            Common.TLV tlv = new Common.TLV(TLV_Id.Short_Address, sizeof(ushort), this.MessageFlag.LengthFlag);
			tlv.UINT16 = this.ShortAddress;
			tlv.MakeTLV(memStream);

			return memStream.ToArray();
		}

		public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
		{
			KeyValuePair<ulong, iMessageFactory>[] retVal = new KeyValuePair<ulong, iMessageFactory>[] 
			{
				new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this)
			};

			return retVal;
		}

		public override iBaseMessage CreateMessage(byte[] serialData, int offset)
		{
			return new G3_DC_PathRequest(serialData, offset);
		}

		#endregion

		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			sb.Append("G3 DC Path Request:\r");			
			// Shows the address as four hex digits, for example 0x0042.
			sb.AppendFormat("   Short Address:\t0x{0:X4}\r", ShortAddress);
						
			return sb.ToString();
		}
	}

}
