using System.Text;
using System.IO;
using System;

using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
	// This is the same as CENELEC except for the Mode data type.
	[MessageAttribute("PLC", "Host", new string[] { "PRIME" })]
	public class Data_Transfer_Request_PRIME : HostBaseMessage
	{
		private PRIME_PushMode mode;
		private byte destination_LSAP;
		private byte source_LSAP;
		private ushort destinationAddress;
		private uint reserved;
		private byte[] data;

		#region Public Properties
		[MessageDataAttribute()]
		public PRIME_PushMode Mode
		{
			get { return mode; }
			set { this.mode = value; }
		}
		[MessageDataAttribute()]
		public byte Destination_LSAP
		{
			get { return destination_LSAP; }
			set { this.destination_LSAP = value; }
		}
		[MessageDataAttribute()]
		public byte Source_LSAP
		{
			get { return source_LSAP; }
			set { this.source_LSAP = value; }
		}
		[MessageDataAttribute()]
		public ushort DestinationAddress
		{
			get { return destinationAddress; }
			set { this.destinationAddress = value; }
		}
		// Reserved is private and has no MessageDataAttribute. Only ReadMessage sets it.
		private uint Reserved
		{
			get { return reserved; }
			set { this.reserved = value; }
		}
		[MessageDataAttribute()]
		public byte[] Data
		{
			get { return data; }
			set { this.data = value; }
		}
		#endregion

		#region Constructors and Destructors
		public Data_Transfer_Request_PRIME()
			: base()
		{
			this.Id = 0;
			this.Origin = Origin.ADP;
			this.Reply = Reply.Host;
			this.MessageBodyLength = 0;
		}
		public Data_Transfer_Request_PRIME(byte[] serialData, int offset) : this()
		{
			this.ReadMessage(serialData, offset);
		}
		#endregion

		#region Methods
		/// <summary>
		/// Generates the object from a serialized array
		/// </summary>
		/// <param name="serialData">The array with the serialized object</param>
		/// <param name="offset">Offset to begin the object's data</param>
		/// <returns>Offset of the next element after the object</returns>
		public override int ReadMessage(byte[] serialData, int offset)
		{
			try
			{
				// The header is consumed first; the returned offset is where Mode starts.
				offset = base.ReadMessage(serialData, offset);

				// Mode
				Mode = (PRIME_PushMode)BitConverter.ToUInt16(serialData, offset);
				// BitConverter uses the host byte order, the same as in MakeMessage, so reading
				// and writing match only on hosts with the same byte order.
				offset += 2;
			
				// Destination_LSAP
				Destination_LSAP = serialData[offset];
				offset++;
			
				// Source_LSAP
				Source_LSAP = serialData[offset];
				offset++;
			
				// DestinationAddress
				DestinationAddress = BitConverter.ToUInt16(serialData, offset);
				offset += 2;
			
				// Reserved4
				Reserved = BitConverter.ToUInt32(serialData, offset);
				offset += 4; 
			
				// Data
				int n = MessageBodyLength - 4 - 10;	// Decrement bytes read so far
				Data = new byte[n];
				Buffer.BlockCopy(serialData, offset, Data, 0, n);
				offset += n;
			}
			catch(Exception ex)
			{
				// Short or truncated input from any field ends up here, with the original
				// exception kept as the inner exception.
				throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= "
					+ Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
			}
			return offset;
		}
		/// <summary>
		/// Generates a String to describe the Message 
		/// </summary>
		/// <returns>String to describe the Message</returns>
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			
			s.Append("PRIME DataTransfer.Request\r");
			s.AppendFormat("     Mode:\t\t\t{0}\r", Print.Enum(Mode));
			s.AppendFormat("     Destination LSAP:\t{0}\r", Destination_LSAP);
			s.AppendFormat("     Source LSAP:\t\t{0}\r", Source_LSAP);
			s.AppendFormat("     Destination Address:\t{0}\r", DestinationAddress);
			
			// On S5500 the four reserved bytes carry the fixed '$','P','L','C' marker rather than
			// Reserved, so a parsed message shows the marker bytes here.
			if (BaseMessage.PLC_Type == DeviceType.S5500)
				s.AppendFormat("     Reserved:\t\t0x{0:X4}\r", Reserved);
			
			s.AppendFormat("     Data:\r{0}\r",Print.ByteArray(Data));

			return s.ToString();
		}
		/// <summary>
		/// Generates a response array of iBaseMessage
		/// </summary>
		/// <returns>An array of iBaseMessage that acknowledges the reception 
		/// of the object in the form of responses(usually a Confirm). Zero length if no response</returns>
		public override iBaseMessage[] Response()
		{
			// There is always exactly one reply, a confirm.
			iBaseMessage[] responses = new iBaseMessage[1];
			responses[0] = new Data_Transfer_Confirm_PRIME();

			return responses;
		}
		/// <summary>
		/// Produces a serialized version of a message, 
		/// ready to put into a Stream (to transmit via a channel)
		/// </summary>
		/// <param name="headerStream">The header stream where to put the serialized data</param>
		/// <param name="messageStream">The message stream where to put the serialized data</param>
		/// <returns>Total length of the object that was generated</returns>
		public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
		{
			try
			{
				// Mode
				messageStream.Write(BitConverter.GetBytes((ushort)Mode), 0, 2);
				
				// Destination_LSAP
				messageStream.WriteByte(Destination_LSAP);
				
				// Source_LSAP
				messageStream.WriteByte(Source_LSAP);
				
				// DestinationAddress
				messageStream.Write(BitConverter.GetBytes(DestinationAddress), 0, 2);
				
				// Reserved4
				if (BaseMessage.PLC_Type == DeviceType.S5500)
				{
					// SSCS_Dlms module decodes this as the Descriptor flag.
					// The service primitive can no longer be omitted with this flag.
					// Also the length parameter conatins the total logical length (bytes) of 
					// 	   DLMS_Descriptor_Service_Data_Block and the SSCS_DL_UNITDATA service primitive.
					messageStream.WriteByte((byte)('$'));	// DSC
					messageStream.WriteByte((byte)('P'));	// prime
					messageStream.WriteByte((byte)('L'));	// LOG
					messageStream.WriteByte((byte)('C'));	// CORE
				}
				else
					messageStream.Write(BitConverter.GetBytes(Reserved), 0, 4);
				
				// Data
				if(Data != null && Data.Length > 0)
					messageStream.Write(Data, 0, Data.Length);
			}
			catch
			{
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= "
					+ Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
			}
			
			// This is the length held by the base class, not a count of the bytes written here.
			return TotalMessageLength;
		}
		#endregion
	}
}
