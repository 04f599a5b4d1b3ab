namespace User_Messages
{
	using System;

	/// <summary>
	/// A text or file-transfer message carried in the data of a data-transfer message: the 24-byte
	/// header (type, subtype, status, id, page, page count, length) and the text or page data.
	/// </summary>
	public interface iDataTransfer : ApplicationSuiteLibrary.iBaseMessage
	{
		MessageType MessageType { get; set; }
		MessageSubtype MessageSubtype { get; set; }
		uint Status { get; set; }
		int ResendCount { get; set; }
		uint Page { get; set; }
		uint NumberOfPages { get; set; }
		uint Length { get; set; }
		uint MessageId { get; set; }
		uint SAddress { get; set; }
		uint DAddress { get; set; }
		string Text { get; set; }
		System.Timers.Timer MessageTimer { get; set; }
		/// <summary>
		/// The data after the header for file transfers; the whole user message for texts.
		/// </summary>
		byte[] MessageData { get; set; }
		MessageType GetMessageType { get; }
		/// <summary>
		/// The acknowledgement of this message: same type, id and pages, subtype ACK, sent back to
		/// its source.
		/// </summary>
		iDataTransfer MakeAck();
	}

	/// <summary>
	/// Kind of user message (u16 on the wire; int-based, as G3_File_Indication checks an int read
	/// off the wire with Enum.IsDefined). The file sender calls a file transfer Data_Transfer, the
	/// receiver FileTransfer.
	/// </summary>
	public enum MessageType
	{
		Invalid_Type = 0,
		Text = 1,
		File_Transfer = 2,
		IntermediateText = 3,
		FileTransfer = File_Transfer,
		Data_Transfer = File_Transfer
	}

	/// <summary>
	/// Step of a user message (u16 on the wire), under the sender's and the receiver's names: what
	/// the file sender sends as CONTROL, DATA, DATA_DONE, QUERY and CANCEL the receiver tests as
	/// Start, Stream, Ack, GetMissingPages and TransferCanceled; it answers a query with
	/// AckReceived, which the sender reads as RESPONSE. A text is Transfer (DataTransferMessage,
	/// Normal); every acknowledgement is ACK (Acknowledgement).
	/// </summary>
	public enum MessageSubtype : ushort
	{
		Transfer = 1, DataTransferMessage = Transfer, Normal = Transfer,
		ACK = 2, Acknowledgement = ACK,
		Resend = 3,
		CONTROL = 4, Start = CONTROL,
		DATA = 5, Stream = DATA,
		DATA_DONE = 6, Ack = DATA_DONE,
		QUERY = 7, GetMissingPages = QUERY,
		RESPONSE = 8, AckReceived = RESPONSE,
		CANCEL = 9, TransferCanceled = CANCEL
	}

	/// <summary>
	/// The text monitor's name for the text message type.
	/// </summary>
	public static class UserMessageType
	{
		public const MessageType DataTransfer = MessageType.Text;
	}

	/// <summary>
	/// The 24-byte header of every user message: type (2), subtype (2), then status, id, page,
	/// page count and length (4 each), little-endian.
	/// </summary>
	static class UserMessageHeader
	{
		public const int Size = 24;

		/// <summary>
		/// The header of m followed by payload
		/// </summary>
		public static byte[] Make(iDataTransfer m, byte[] payload)
		{
			byte[] data = new byte[Size + payload.Length];
			BitConverter.GetBytes((ushort)m.MessageType).CopyTo(data, 0);
			BitConverter.GetBytes((ushort)m.MessageSubtype).CopyTo(data, 2);
			BitConverter.GetBytes(m.Status).CopyTo(data, 4);
			BitConverter.GetBytes(m.MessageId).CopyTo(data, 8);
			BitConverter.GetBytes(m.Page).CopyTo(data, 12);
			BitConverter.GetBytes(m.NumberOfPages).CopyTo(data, 16);
			BitConverter.GetBytes(m.Length).CopyTo(data, 20);
			payload.CopyTo(data, Size);
			return data;
		}

		/// <summary>
		/// Reads the header into m and returns the data after it
		/// </summary>
		public static byte[] Read(iDataTransfer m, byte[] data)
		{
			if (data == null || data.Length < Size)
			{
				throw new ApplicationSuiteLibrary.InvalidMessageException(
						"Not a user message, invalid data length: " + (data == null ? 0 : data.Length).ToString());
			}
			m.MessageType = (MessageType)BitConverter.ToUInt16(data, 0);
			m.MessageSubtype = (MessageSubtype)BitConverter.ToUInt16(data, 2);
			m.Status = BitConverter.ToUInt32(data, 4);
			m.MessageId = BitConverter.ToUInt32(data, 8);
			m.Page = BitConverter.ToUInt32(data, 12);
			m.NumberOfPages = BitConverter.ToUInt32(data, 16);
			m.Length = BitConverter.ToUInt32(data, 20);
			byte[] rest = new byte[data.Length - Size];
			Buffer.BlockCopy(data, Size, rest, 0, rest.Length);
			return rest;
		}

		/// <summary>
		/// The data a file-transfer message carries: the file name in the start message, else its
		/// page data.
		/// </summary>
		public static byte[] Payload(iDataTransfer m)
		{
			return m.MessageSubtype == MessageSubtype.CONTROL ? new System.Text.UTF8Encoding().GetBytes(m.Text) : m.MessageData;
		}

		public static MessageType TypeOf(byte[] data)
		{
			return (data != null && data.Length >= 2) ? (MessageType)BitConverter.ToUInt16(data, 0) : MessageType.Invalid_Type;
		}

		/// <summary>
		/// Makes ack the acknowledgement of m
		/// </summary>
		public static iDataTransfer Ack(iDataTransfer m, iDataTransfer ack)
		{
			ack.MessageType = m.MessageType;
			ack.MessageSubtype = MessageSubtype.ACK;
			ack.MessageId = m.MessageId;
			ack.Page = m.Page;
			ack.NumberOfPages = m.NumberOfPages;
			ack.SAddress = m.DAddress;
			ack.DAddress = m.SAddress;
			return ack;
		}
	}
}
