/*
 * Wraps the 24-byte user header of UserMessageHeader around the data of PRIME data-transfer
 * requests and indications. The two request classes (text, file transfer) hold the header fields.
 * Their MakeMessage forces push mode, copies DAddress into the 16-bit destination, rebuilds Data
 * as header plus payload, and then lets the base class write the frame. The two indication classes
 * take a received Data_Transfer_Indication_PRIME, copy its frame fields and addresses, and parse
 * the header back into the same properties. MakeAck builds a request-side object with subtype ACK
 * and swapped addresses.
 */
namespace User_Messages
{
	using System;
	using PLC_Host_Message_Library;

	/// <summary>
	/// PRIME text message as the text panels send it (a DataTransfer.Request in push mode), and the
	/// acknowledgement of a received one.
	/// </summary>
	public class PRIME_Text_Message : Data_Transfer_Request_PRIME, iDataTransfer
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

		private string _text = "";
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				// Kept in step with Text, so the header's length field follows the last text set.
				Length = (uint)_text.Length;
			}
		}

		/// <summary>
		/// MessageData and Data are the same array here, so after MakeMessage it holds the header
		/// and the encoded text.
		/// </summary>
		public byte[] MessageData { get { return Data; } set { Data = value; } }

		/// <summary>
		/// Reading this property also stores the decoded type in MessageType; the result is
		/// Invalid_Type when Data is null or shorter than two bytes.
		/// </summary>
		public MessageType GetMessageType { get { return MessageType = UserMessageHeader.TypeOf(Data); } }

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			Mode = PRIME_PushMode.Push;
			// The cast keeps the low 16 bits of DAddress; for example, 0x12345 becomes 0x2345.
			DestinationAddress = (ushort)DAddress;
			Data = UserMessageHeader.Make(this, new System.Text.UTF8Encoding().GetBytes(Text));
			// Counted once per build, so building the same object again for a resend raises
			// ResendCount.
			ResendCount++;
			return base.MakeMessage(header, body);
		}

		public iDataTransfer MakeAck()
		{
			return UserMessageHeader.Ack(this, new PRIME_Text_Message());
		}

		/// <summary>
		/// New text with a five-second delivery timer, disabled until the sender starts it
		/// </summary>
		public PRIME_Text_Message()
			: base()
		{
			// A text travels as a single page: page 1 of 1.
			Page = 1;
			NumberOfPages = 1;
			MessageType = MessageType.Text;
			MessageSubtype = MessageSubtype.Transfer;
			MessageTimer = new System.Timers.Timer(5000);
		}
	}


	/// <summary>
	/// PRIME text message as received, from the DataTransfer.Indication that carries it
	/// </summary>
	public class PRIME_Text_Indication : Data_Transfer_Indication_PRIME, iDataTransfer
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

		public byte[] MessageData { get { return Data; } set { Data = value; } }

		public MessageType GetMessageType { get { return MessageType = UserMessageHeader.TypeOf(Data); } }

		public iDataTransfer MakeAck()
		{
			return UserMessageHeader.Ack(this, new PRIME_Text_Message());
		}

		public PRIME_Text_Indication(Data_Transfer_Indication_PRIME dti)
			: base()
		{
			Origin = dti.Origin; Reply = dti.Reply; Sequence = dti.Sequence; MessageBodyLength = dti.MessageBodyLength;
			Mode = dti.Mode; Data = dti.Data;
			// The source goes into both the 16-bit frame address and the uint header address,
			// because MakeAck swaps SAddress and DAddress to address the reply.
			SAddress = SourceAddress = dti.SourceAddress;
			DAddress = DestinationAddress = dti.DestinationAddress;
			// UserMessageHeader.Read throws InvalidMessageException for Data under 24 bytes, so
			// construction fails for such frames. Otherwise the header fills the properties and
			// the remaining bytes decode as UTF-8.
			Text = new System.Text.UTF8Encoding().GetString(UserMessageHeader.Read(this, Data));
		}
	}


	/// <summary>
	/// PRIME file-transfer message as the sender makes it (start, pages, query, cancel), in a
	/// DataTransfer.Request in push mode.
	/// </summary>
	public class PRIME_File_Transfer : Data_Transfer_Request_PRIME, iDataTransfer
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
		/// <summary>
		/// Unlike the text classes, MessageData has its own storage here, separate from Data, and
		/// MakeMessage rebuilds Data from it.
		/// </summary>
		public byte[] MessageData { get; set; }

		public MessageType GetMessageType { get { return MessageType = UserMessageHeader.TypeOf(Data); } }

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			Mode = PRIME_PushMode.Push;
			DestinationAddress = (ushort)DAddress;
			// Payload gives the UTF-8 file name for a CONTROL message and MessageData otherwise,
			// so a start message needs Text set and a data page needs MessageData set.
			Data = UserMessageHeader.Make(this, UserMessageHeader.Payload(this));
			return base.MakeMessage(header, body);
		}

		public iDataTransfer MakeAck()
		{
			return UserMessageHeader.Ack(this, new PRIME_File_Transfer());
		}

		public PRIME_File_Transfer()
			: base()
		{
			MessageType = MessageType.File_Transfer;
			MessageSubtype = MessageSubtype.Transfer;
			// Empty rather than null, so Make can copy it when a message carries no page data.
			MessageData = new byte[0];
		}
	}


	/// <summary>
	/// PRIME file-transfer message as received, from the DataTransfer.Indication that carries it.
	/// The file name of a start message (page 0) is read into Text.
	/// </summary>
	public class PRIME_File_Indication : Data_Transfer_Indication_PRIME, iDataTransfer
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

		public MessageType GetMessageType { get { return MessageType = UserMessageHeader.TypeOf(Data); } }

		public iDataTransfer MakeAck()
		{
			return UserMessageHeader.Ack(this, new PRIME_File_Transfer());
		}

		public PRIME_File_Indication(Data_Transfer_Indication_PRIME dti)
			: base()
		{
			Origin = dti.Origin; Reply = dti.Reply; Sequence = dti.Sequence; MessageBodyLength = dti.MessageBodyLength;
			Mode = dti.Mode; Data = dti.Data;
			SAddress = SourceAddress = dti.SourceAddress;
			DAddress = DestinationAddress = dti.DestinationAddress;
			// Read fills Page along with the other header fields, so the test below sees the
			// received page number.
			MessageData = UserMessageHeader.Read(this, Data);
			if (Page == 0)
			{
				// Page 0 is the start message, whose payload is the file name; for any other page
				// Text stays null and the page data stays in MessageData.
				Text = new System.Text.UTF8Encoding().GetString(MessageData);
			}
		}
	}
}
