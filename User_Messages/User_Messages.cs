/*
 * Defines three message classes that carry user text or file payloads inside PLC data-transfer
 * frames, two for G3 and one for LITE. Each class keeps a fixed header of type, subtype, status,
 * id, page, page count and length at the front of the inherited Data array, followed by the
 * payload. For sending, callers set the properties and call MakeMessage, which packs them into
 * Data before handing off to the base class. For receiving, ReadMessage or a copy constructor
 * fills Data and ReadData unpacks it back into the properties. MakeAck turns a received message
 * into an acknowledgement object.
 */
namespace User_Messages
{
	using System;




	/// <summary>
	/// G3 User Message Data
	/// </summary>
	public class G3_Text_Indication : PLC_Host_Message_Library.Data_Transfer_Indication_G3, ApplicationSuiteLibrary.iBaseMessage, iDataTransfer
	{
		public MessageType MessageType { get; set; }
		public MessageSubtype MessageSubtype { get; set; }
		public uint Status { get; set; }
		public int ResendCount { get; set; }
		public uint Page { get; set; }
		public uint NumberOfPages { get; set; }
		public uint Length { get; set; }

		private string _text = "";
		/// <summary>
		/// The setter keeps Length equal to the string's character count, so assigning "hello" sets
		/// Length to 5.
		/// </summary>
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				Length = (uint)_text.Length;
			}
		}
		/// <summary>
		/// MessageId reads and writes this static field, so every G3_Text_Indication shares one id
		/// value. Both ReadData and MakeMessage change it.
		/// </summary>
		static uint _messageCount = 0;

		System.Timers.Timer iDataTransfer.MessageTimer { get; set; }
		public uint MessageId
		{
			get
			{
				return _messageCount;
			}
			set
			{
				_messageCount = value;
			}
		}
		public uint SAddress { get; set; }

		public uint DAddress { get; set; }

		/// <summary>
		/// Reading this property also overwrites MessageType. It becomes Invalid_Type when Data is
		/// null or shorter than 2 bytes, otherwise the first two bytes of Data.
		/// </summary>
		public MessageType GetMessageType
		{
			get
			{
				MessageType = MessageType.Invalid_Type;
				if (Data != null && Data.Length >= 2)
				{ MessageType = (MessageType)BitConverter.ToUInt16(Data, 0); }
				return MessageType;
			}
		}

		public override int ReadMessage(byte[] data, int offset)
		{
			// The base class parses the frame and fills Data, then ReadData decodes the user
			// header from it. The base offset is passed back unchanged.
			offset = base.ReadMessage(data, offset);
			ReadData();
			return offset;
		}

		public void ReadData()
		{
			// Fields sit at offsets 0, 2, 4, 8, 12, 16 and 20, and the UTF-8 text starts at byte
			// 24.
			int d = 0;
			// An exception here is swallowed, so fields decoded before the failure keep their new
			// values and the rest keep their old ones.
			try
			{
				MessageType = (MessageType)BitConverter.ToUInt16(Data, d); d += 2;
				MessageSubtype = (MessageSubtype)BitConverter.ToUInt16(Data, d); d += 2;
				Status = BitConverter.ToUInt32(Data, d); d += 4;
				MessageId = BitConverter.ToUInt32(Data, d); d += 4;
				Page = BitConverter.ToUInt32(Data, d); d += 4;
				NumberOfPages = BitConverter.ToUInt32(Data, d); d += 4;
				Length = BitConverter.ToUInt32(Data, d); d += 4;
				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
				// Assigning Text runs its setter, which replaces the Length just read from the
				// header with the decoded string's character count.
				Text = encoding.GetString(Data, d, Data.Length - d);
			}
			catch { }
		}

		/// <summary>
		/// Create Message
		/// </summary>
		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			// This uses the id before the increment below, so id 300 gives 300 % 255 = 45.
			LinkQualityIndicator = (byte)(MessageId % 255);

			// Security is disabled only when the firmware version is at or below 0x01040000 and
			// the device is not a PLC_IP_Device. Every other combination enables it.
			if (PLC_Message_Library.BaseMessage.FirmwareVersion <= 0x01040000 &&
				PLC_Message_Library.BaseMessage.PLC_Type != PLC_Message_Library.DeviceType.PLC_IP_Device)
			{ SecurityFlag = PLC_Host_Message_Library.Security.SecurityDisabled; }
			else
			{ SecurityFlag = PLC_Host_Message_Library.Security.SecurityEnabled; }
			ConfirmationFlag = PLC_Host_Message_Library.Confirmation.IndicationOnlyMode;
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			byte[] textBytes = encoding.GetBytes(Text);
			// Incrementing before the header is written means an id of 7 goes out as 8. Because
			// the counter is static, the increment is seen by every instance.
			MessageId++;
			// The buffer holds the header size plus the encoded text bytes, which may be more than
			// the character count held in Length.
			Data = new byte[UserMessageHeader.Size + textBytes.Length];
			int d = 0;
			// Each field uses BitConverter's machine byte order, matching the order ReadData
			// decodes them in.
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageType), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageSubtype), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Status), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(MessageId), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Page), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(NumberOfPages), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Length), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(textBytes, 0, Data, d, textBytes.Length);

			// ResendCount counts how many times this instance has been built for sending.
			ResendCount++;

			return base.MakeMessage(header, body);
		}

		public iDataTransfer MakeAck()
		{
			// The acknowledgement is built by G3_Text_Message from this instance.
			return new G3_Text_Message(this);
		}

		/// <summary>
		/// This is an alias for the inherited Data array, not separate storage.
		/// </summary>
		public byte[] MessageData { get { return Data; } set { Data = value; } }

		/// <summary>
		/// Initialise New Instance
		/// </summary>
		public G3_Text_Indication()
			: base()
		{
			Page = 1;
			NumberOfPages = 1;
		}

		/// <summary>
		/// Create New from G3 DT Indication Message
		/// </summary>
		public G3_Text_Indication(PLC_Host_Message_Library.Data_Transfer_Indication_G3 dtr)
			: base()
		{
			Page = 1;
			NumberOfPages = 1;
			ConfirmationFlag = dtr.ConfirmationFlag;
			LinkQualityIndicator = dtr.LinkQualityIndicator;
			MessageBodyLength = dtr.MessageBodyLength;
			Origin = dtr.Origin;
			Reply = dtr.Reply;
			SecurityFlag = dtr.SecurityFlag;
			Sequence = dtr.Sequence;
			// Data is copied into a new array so this object does not share the buffer with dtr.
			// ReadData then decodes it, which also overwrites the shared static MessageId.
			Data = new byte[dtr.Data.Length];
			System.Buffer.BlockCopy(dtr.Data, 0, Data, 0, Data.Length);
			ReadData();
		}
	}


	/// <summary>
	/// G3 User Message Data
	/// </summary>
	public class G3_File_Indication : PLC_Host_Message_Library.Data_Transfer_Indication_G3, ApplicationSuiteLibrary.iBaseMessage, iDataTransfer
	{
		public MessageType MessageType { get; set; }
		public MessageSubtype MessageSubtype { get; set; }
		public uint Status { get; set; }
		public uint MessageId { get; set; }

		public uint Page { get; set; }
		public uint NumberOfPages { get; set; }

		public int ResendCount { get; set; }

		public string Text { get; set; }

		public uint Length { get; set; }


		System.Timers.Timer iDataTransfer.MessageTimer { get; set; }

		public uint SAddress { get; set; }
		public uint DAddress { get; set; }

		public override int ReadMessage(byte[] data, int offset)
		{
			offset = base.ReadMessage(data, offset);
			ReadData();
			return offset;
		}

		/// <summary>
		/// Read Message Data into Fields
		/// </summary>
		public void ReadData()
		{
			int d = 0;

			// Frames shorter than the header are rejected with InvalidMessageException before any
			// field is read.
			if (Data.Length < UserMessageHeader.Size)
			{
				throw new ApplicationSuiteLibrary.InvalidMessageException(
						"Not a G3 File Transfer Data packet, invalid data length: " + Data.Length.ToString());
			}

			int msgType = BitConverter.ToUInt16(Data, d);
			d += 2;
			// Type values not defined in MessageType are rejected, so non-file traffic fails here
			// rather than being decoded.
			if (!Enum.IsDefined(typeof(MessageType), msgType))
			{
				throw new ApplicationSuiteLibrary.InvalidMessageException(
						"Not a G3 File Transfer Data packet, invalid Message Type: " + msgType.ToString());
			}
			MessageType = (MessageType)msgType;
			MessageSubtype = (MessageSubtype)BitConverter.ToUInt16(Data, d); d += 2;
			Status = BitConverter.ToUInt32(Data, d); d += 4;
			MessageId = BitConverter.ToUInt32(Data, d); d += 4;
			Page = BitConverter.ToUInt32(Data, d); d += 4;
			NumberOfPages = BitConverter.ToUInt32(Data, d); d += 4;
			Length = BitConverter.ToUInt32(Data, d); d += 4;
			// Everything after the 24 header bytes is copied into MessageData, which is separate
			// storage in this class. An exact-length frame gives an empty array.
			MessageData = new byte[Data.Length - d];
			System.Buffer.BlockCopy(Data, d, MessageData, 0, MessageData.Length);
			// Only page 0 is decoded as UTF-8 into Text; other pages keep just the raw bytes. For
			// example, a frame with Page 3 leaves Text unchanged.
			if (Page == 0)
			{
				System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
				Text = encoding.GetString(MessageData, 0, MessageData.Length);
			}
		}

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			// MessageData must be set before this call, because its length sizes the buffer and
			// its bytes follow the header.
			Data = new byte[UserMessageHeader.Size + MessageData.Length];
			int d = 0;
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageType), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageSubtype), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Status), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(MessageId), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Page), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(NumberOfPages), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Length), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(MessageData, 0, Data, d, MessageData.Length);

			// Unlike the text classes, this neither changes MessageId nor counts resends.
			return base.MakeMessage(header, body);
		}

		public MessageType GetMessageType
		{
			get
			{
				MessageType = MessageType.Invalid_Type;
				if (Data != null && Data.Length >= 2)
				{ MessageType = (MessageType)BitConverter.ToUInt16(Data, 0); }
				return MessageType;
			}
		}

		public iDataTransfer MakeAck()
		{
			return new G3_File_Transfer(this);
		}

		/// <summary>
		/// Auto-property holding the raw payload, independent of Data until MakeMessage copies it
		/// in.
		/// </summary>
		public byte[] MessageData { get; set; }

		/// <summary>
		/// Initialise New Instance
		/// </summary>
		public G3_File_Indication()
			: base()
		{
			// File messages default to page 0 with a File_Transfer type and Transfer subtype.
			Page = 0;
			NumberOfPages = 0;
			MessageType = MessageType.File_Transfer;
			MessageSubtype = MessageSubtype.Transfer;
		}

		/// <summary>
		/// Create New from G3 DT Indication Message
		/// </summary>
		public G3_File_Indication(PLC_Host_Message_Library.Data_Transfer_Indication_G3 dtr)
			: base()
		{
			Page = 0;
			NumberOfPages = 0;
			ConfirmationFlag = dtr.ConfirmationFlag;
			LinkQualityIndicator = dtr.LinkQualityIndicator;
			MessageBodyLength = dtr.MessageBodyLength;
			Origin = dtr.Origin;
			Reply = dtr.Reply;
			SecurityFlag = dtr.SecurityFlag;
			Sequence = dtr.Sequence;
			Data = new byte[dtr.Data.Length];
			System.Buffer.BlockCopy(dtr.Data, 0, Data, 0, Data.Length);
			// ReadData can throw InvalidMessageException, so constructing from a short or non-file
			// frame fails.
			ReadData();
		}
	}


	/// <summary>
	/// LITE User Message Data
	/// </summary>
	public class LITE_Text_Message : PLC_Host_Message_Library.Data_Transfer_LITE, ApplicationSuiteLibrary.iBaseMessage, iDataTransfer
	{
		public MessageType MessageType { get; set; }
		public MessageSubtype MessageSubtype { get; set; }
		public uint Status { get; set; }
		public uint MessageId { get; set; }

		private string _text = "";
		public string Text
		{
			get { return _text; }
			set
			{
				_text = value;
				Length = (uint)_text.Length;
			}
		}

		public uint Page { get; set; }
		public uint NumberOfPages { get; set; }

		public int ResendCount { get; set; }

		public uint Length { get; set; }


		public System.Timers.Timer MessageTimer { get; set; }

		public uint SAddress { get; set; }
		public uint DAddress { get; set; }

		public override int ReadMessage(byte[] data, int offset)
		{
			offset = base.ReadMessage(data, offset);
			ReadData();
			return offset;
		}

		public override int MakeMessage(System.IO.MemoryStream header, System.IO.MemoryStream body)
		{
			// Every send uses push mode and advances the inherited Sequence by one.
			Mode = PLC_Host_Message_Library.PRIME_PushMode.Push;
			Sequence++;
			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			byte[] textBytes = encoding.GetBytes(Text);
			// The LITE layout adds a source and a destination address, each AddressLength bytes,
			// between the header and the text.
			Data = new byte[UserMessageHeader.Size + 2 * PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength + textBytes.Length];
			int d = 0;
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageType), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes((ushort)MessageSubtype), 0, Data, d, 2);
			d += 2;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Status), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(MessageId), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Page), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(NumberOfPages), 0, Data, d, 4);
			d += 4;
			System.Buffer.BlockCopy(BitConverter.GetBytes(Length), 0, Data, d, 4);
			d += 4;
			// Only the first AddressLength bytes of the 4-byte BitConverter output are copied.
			// SAddress is written first, then DAddress.
			System.Buffer.BlockCopy(BitConverter.GetBytes(SAddress), 0, Data, d, (int)PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength);
			d += (int)PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength;
			System.Buffer.BlockCopy(BitConverter.GetBytes(DAddress), 0, Data, d, (int)PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength);
			d += (int)PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength;
			System.Buffer.BlockCopy(textBytes, 0, Data, d, textBytes.Length);

			ResendCount++;

			// The timer is armed on each send, but only when one exists; acknowledgements clear it
			// in their constructor.
			if (MessageTimer != null)
			{
				MessageTimer.Enabled = true;
			}
			return base.MakeMessage(header, body);
		}

		public void ReadData()
		{
			int d = 0;
			MessageType = (MessageType)BitConverter.ToUInt16(Data, d); d += 2;
			MessageSubtype = (MessageSubtype)BitConverter.ToUInt16(Data, d); d += 2;
			Status = BitConverter.ToUInt32(Data, d); d += 4;
			MessageId = BitConverter.ToUInt32(Data, d); d += 4;
			Page = BitConverter.ToUInt32(Data, d); d += 4;
			NumberOfPages = BitConverter.ToUInt32(Data, d); d += 4;
			Length = BitConverter.ToUInt32(Data, d); d += 4;
			// Addresses are decoded only for an AddressLength of 1, 2 or 4. For any other value,
			// neither address is read and the text starts right after the header.
			if (PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength == 1)
			{
				SAddress = Data.Data[d++];
				DAddress = Data.Data[d++];
			}
			else if (PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength == 2)
			{
				SAddress = BitConverter.ToUInt16(Data, d); d += 2;
				DAddress = BitConverter.ToUInt16(Data, d); d += 2;
			}
			else if (PLC_Host_Message_Library.Data_Transfer_LITE.AddressLength == 4)
			{
				SAddress = BitConverter.ToUInt32(Data, d); d += 4;
				DAddress = BitConverter.ToUInt32(Data, d); d += 4;
			}

			System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();
			// The remaining bytes become Text, whose setter resets Length to the character count.
			Text = encoding.GetString(Data, d, Data.Length - d);
		}

		public MessageType GetMessageType
		{
			get
			{
				MessageType = MessageType.Invalid_Type;
				// MessageData is the same array as Data, so this inspects the first two bytes of
				// the frame.
				if (MessageData != null && MessageData.Length >= 2)
				{ MessageType = (MessageType)BitConverter.ToUInt16(MessageData, 0); }
				return MessageType;
			}
		}

		iDataTransfer iDataTransfer.MakeAck()
		{
			// The acknowledgement is a new LITE_Text_Message copied from this one by the copy
			// constructor below.
			return new LITE_Text_Message(this);
		}

		public byte[] MessageData { get { return Data; } set { Data = value; } }

		/// <summary>
		/// Initialise New Instance
		/// </summary>
		public LITE_Text_Message()
			: base()
		{
			Page = 1;
			NumberOfPages = 1;
			MessageType = MessageType.Text;
			MessageSubtype = MessageSubtype.Transfer;
			Page = 1;
			NumberOfPages = 1;
			Text = "";
			// A 5000 ms timer is created disabled; MakeMessage enables it when the message is
			// sent.
			MessageTimer = new System.Timers.Timer(5000);
			MessageTimer.Enabled = false;
		}

		/// <summary>
		/// Use fields from specified Message to construct an Ack
		/// </summary>
		/// <param name="ltm">Message to acknowledge</param>
		public LITE_Text_Message(LITE_Text_Message ltm) : this()
		{
			// Starts from the defaults of the parameterless constructor, then copies the
			// identifying fields so the receiver can match this ACK to its message.
			MessageId = ltm.MessageId;
			MessageType = ltm.MessageType;
			MessageSubtype = MessageSubtype.ACK;
			Page = ltm.Page;
			NumberOfPages = ltm.NumberOfPages;
			Mode = PLC_Host_Message_Library.PRIME_PushMode.Push;
			Origin = PLC_Message_Library.Origin.Host;
			// Source and destination are swapped so the ACK goes back to the original sender.
			DAddress = ltm.SAddress;
			SAddress = ltm.DAddress;
			// Clearing the timer stops MakeMessage from arming a resend timer for the
			// acknowledgement.
			MessageTimer = null;
			MessageTime = DateTime.Now;
		}

		/// <summary>
		/// Create New from LITE DT Message
		/// </summary>
		/// <param name="dtl">Received LITE data transfer message</param>
		public LITE_Text_Message(PLC_Host_Message_Library.Data_Transfer_LITE dtl)
			: this()
		{
			Page = 1;
			NumberOfPages = 1;
			MessageBodyLength = dtl.MessageBodyLength;
			Origin = dtl.Origin;
			Reply = dtl.Reply;
			Mode = dtl.Mode;
			// The payload is copied before decoding. ReadData has no exception handling, so a
			// frame shorter than the header throws out of this constructor.
			Data = new byte[dtl.Data.Length];
			System.Buffer.BlockCopy(dtl.Data, 0, Data, 0, Data.Length);
			ReadData();
		}
	}
}
