/*
 * Converts FLEX LITE file-transfer messages to and from Data_Transfer_LITE bytes. MakeMessage
 * writes the 24-byte user header, the source and destination addresses, then the payload into
 * Data, before the base class builds the frame. The second constructor reverses that layout.
 */
namespace User_Messages
{
	using System;
	using PLC_Host_Message_Library;

	/// <summary>
	/// FLEX LITE file-transfer message, sent and received: the header, the source and destination
	/// addresses (AddressLength bytes each, as in LITE_Text_Message) and the page data. The file
	/// name of a start message (page 0) is read into Text.
	/// </summary>
	public class LITE_File_Transfer : Data_Transfer_LITE, iDataTransfer
	{
		public MessageType MessageType { get; set; }
		public MessageSubtype MessageSubtype { get; set; }
		public uint Status { get; set; }
		public uint MessageId { get; set; }
		public uint Page { get; set; }
		public uint NumberOfPages { get; set; }
		public int ResendCount { get; set; }
		public uint Length { get; set; }
		public uint SAddress { get; set; }
		public uint DAddress { get; set; }
		public System.Timers.Timer MessageTimer { get; set; }
		public string Text { get; set; }
		public byte[] MessageData { get; set; }

		/// <summary>
		/// Reading this also overwrites MessageType with Data's first two bytes, or with
		/// Invalid_Type if Data holds fewer than two.
		/// </summary>
		public MessageType GetMessageType { get { return MessageType = UserMessageHeader.TypeOf(Data); } }

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			Mode = PRIME_PushMode.Push;
			byte[] payload = UserMessageHeader.Payload(this);
			int n = AddressLength;
			// For example, AddressLength 2 and 10 payload bytes give 14 bytes: source at 0–1,
			// destination at 2–3, payload from 4.
			byte[] addressed = new byte[2 * n + payload.Length];
			Buffer.BlockCopy(BitConverter.GetBytes(SAddress), 0, addressed, 0, n);
			Buffer.BlockCopy(BitConverter.GetBytes(DAddress), 0, addressed, n, n);
			payload.CopyTo(addressed, 2 * n);
			Data = UserMessageHeader.Make(this, addressed);
			return base.MakeMessage(header, body);
		}

		public iDataTransfer MakeAck()
		{
			return UserMessageHeader.Ack(this, new LITE_File_Transfer());
		}

		public LITE_File_Transfer()
			: base()
		{
			MessageType = MessageType.File_Transfer;
			MessageSubtype = MessageSubtype.Transfer;
			MessageData = new byte[0];
		}

		/// <summary>
		/// Create New from LITE DT Message
		/// </summary>
		public LITE_File_Transfer(Data_Transfer_LITE dtl)
			: this()
		{
			Origin = dtl.Origin; Reply = dtl.Reply; Sequence = dtl.Sequence; MessageBodyLength = dtl.MessageBodyLength;
			Mode = dtl.Mode; Data = dtl.Data;
			// Read throws InvalidMessageException if Data is null or under 24 bytes, and it fills
			// the header fields, Page included.
			byte[] rest = UserMessageHeader.Read(this, Data);
			int n = AddressLength;
			for (int i = 0; i < n; i++)
			{
				// Addresses are read low byte first, so bytes 0x34, 0x12 give 0x1234.
				SAddress |= (uint)rest[i] << (8 * i);
				DAddress |= (uint)rest[n + i] << (8 * i);
			}
			MessageData = new byte[rest.Length - 2 * n];
			Buffer.BlockCopy(rest, 2 * n, MessageData, 0, MessageData.Length);
			// Only page 0 is tested here, while Payload sends Text when the subtype is CONTROL.
			if (Page == 0)
			{
				Text = new System.Text.UTF8Encoding().GetString(MessageData);
			}
		}
	}
}
