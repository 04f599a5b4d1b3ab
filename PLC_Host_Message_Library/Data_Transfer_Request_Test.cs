/*
 * Reads and writes a host-originated data transfer request. ReadMessage lets the base class
 * consume the frame header first, then reads the source and destination addressing, the MSDU
 * length and MSDU byte, seven one-byte options and a trailing payload sized from whatever body
 * remains. Each address is 2 bytes in short address mode and 8 bytes in any other mode.
 * MakeMessage writes the same fields in the same order into the body stream and leaves the payload
 * out when it is null. Response answers with one Status_Reply that carries this message's Id, and
 * ToString prints each field on its own line.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
	/// <summary>
	/// Test data transfer request sent by the host.
	/// </summary>
	[Message( "PLC", "Host", new string[] { "G3" } )]
	public class Data_Transfer_Request_Test : HostBaseMessage
	{
		#region Private Data
		// The address mode fields decide how many bytes ReadMessage reads for the matching address
		// and how ToString prints it.
		private AddressMode sourceAddressMode;
		private ushort sourcePanId;
		private ByteArray sourceAddress;
		private AddressMode destinationAddressMode;
		private ushort destinationPanId;
		private ByteArray destinationAddress;
		private ushort msduLength;
		private byte msdu;
		private byte qos;
		private byte txOption;
		private byte dsn;
		private byte securityLevel;
		private byte keyIdMode;
		private byte keyIndex;
		// Holds the trailing bytes after KeyIndex, whose size ReadMessage derives from the body
		// length.
		private ByteArray payload;		//payload
		#endregion
		#region Public Data Members
		[MessageData]
		public AddressMode SourceAddressMode
		{
			get
			{
				return sourceAddressMode;
			}
			set
			{
				sourceAddressMode = value;
			}
		}
		[MessageData]
		public UInt16 SourcePanId
		{
			get
			{
				return sourcePanId;
			}
			set
			{
				sourcePanId = value;
			}
		}
		[MessageData]
		public ByteArray SourceAddress
		{
			get
			{
				return sourceAddress;
			}
			set
			{
				sourceAddress = value;
			}
		}
		[MessageData]
		public AddressMode DestinationAddressMode
		{
			get
			{
				return destinationAddressMode;
			}
			set
			{
				destinationAddressMode = value;
			}
		}
		[MessageData]
		public UInt16 DestinationPanId
		{
			get
			{
				return destinationPanId;
			}
			set
			{
				destinationPanId = value;
			}
		}
		[MessageData]
		public ByteArray DestinationAddress
		{
			get
			{
				return destinationAddress;
			}
			set
			{
				destinationAddress = value;
			}
		}
		[MessageData]
		public UInt16 MSDU_Length
		{
			get
			{
				return msduLength;
			}
			set
			{
				msduLength = value;
			}
		}
		[MessageData]
		public byte MSDU
		{
			get
			{
				return msdu;
			}
			set
			{
				msdu = value;
			}
		}
		[MessageData]
		public byte QOS
		{
			get
			{
				return qos;
			}
			set
			{
				qos = value;
			}
		}
		[MessageData]
		public byte TX_Option
		{
			get
			{
				return txOption;
			}
			set
			{
				txOption = value;
			}
		}
		[MessageData]
		public byte DSN								// Data Sequence Number
		{
			get
			{
				return dsn;
			}
			set
			{
				dsn = value;
			}
		}
		[MessageData]
		public byte SecurityLevel
		{
			get
			{
				return securityLevel;
			}
			set
			{
				securityLevel = value;
			}
		}
		[MessageData]
		public byte KeyIdMode
		{
			get
			{
				return keyIdMode;
			}
			set
			{
				keyIdMode = value;
			}
		}
		[MessageData]
		public byte KeyIndex
		{
			get
			{
				return keyIndex;
			}
			set
			{
				keyIndex = value;
			}
		}
		[MessageData]
		public ByteArray Payload
		{
			get
			{
				return payload;
			}
			set
			{
				payload = value;
			}
		}
		#endregion
		#region Class Constructors
		/// <summary>
		/// Summary description for Data_Transfer_Request_Test.
		/// </summary>
		public Data_Transfer_Request_Test() : base()
		{
			// The byte-array constructor runs this first, so Id 0 and the Host origin are in place
			// before ReadMessage runs.
			this.Id = 0;
			this.Origin = PLC_Message_Library.Origin.Host;
		}
		/// <summary>
		/// Summary description for Data_Transfer_Request_Test.
		/// </summary>
		public Data_Transfer_Request_Test( byte[] serialData, int offset ) : this()
		{
			ReadMessage( serialData, offset );
		}
		#endregion
		#region Overloaded Class Methods
		public override int ReadMessage( byte[] serialData, int offset )
		{
			// Kept so the payload size can be worked out from how many bytes this read has used
			// since the start, base header included.
			int initialOffset = offset;

			try
			{
				// Read the base framer
				offset = base.ReadMessage( serialData, offset );
				
				// The mode is one raw byte cast to AddressMode, so a value outside the enum is
				// kept as it is.
				this.SourceAddressMode = (AddressMode) serialData[ offset++ ];
				// BitConverter reads in the machine's byte order, so on a little-endian host the
				// first byte is the low byte.
				this.SourcePanId = BitConverter.ToUInt16( serialData, offset );
				offset +=2;
				// Only ShortAddressMode gives 2 bytes; every other mode value, including
				// unexpected ones, gives 8.
				if ( this.SourceAddressMode == AddressMode.ShortAddressMode )
				{
					this.SourceAddress = new ByteArray(2);
				}
				else
				{
					this.SourceAddress = new ByteArray(8);
				}
				// The return value of the ByteArray read is not used, and the offset moves on by
				// the array's Length instead.
				this.SourceAddress.ReadMessage( serialData, offset );
				offset += this.SourceAddress.Length;

				this.DestinationAddressMode = (AddressMode) serialData[ offset++ ];
				this.DestinationPanId = BitConverter.ToUInt16( serialData, offset );
				offset +=2;
				if ( this.DestinationAddressMode == AddressMode.ShortAddressMode )
				{
					this.DestinationAddress = new ByteArray(2);
				}
				else
				{
					this.DestinationAddress = new ByteArray(8);
				}
				this.DestinationAddress.ReadMessage( serialData, offset );
				offset += this.DestinationAddress.Length;

				// After both addresses come 2 length bytes and then 7 single bytes, so 9 bytes are
				// read from here to KeyIndex.
				this.MSDU_Length = BitConverter.ToUInt16( serialData, offset );
				offset +=2;
				this.MSDU = serialData[ offset++ ];
				this.QOS = serialData[ offset++ ];
				this.TX_Option = serialData[ offset++ ];
				this.DSN = serialData[ offset++ ];
				this.SecurityLevel = serialData[ offset++ ];
				this.KeyIdMode = serialData[ offset++ ];
				this.KeyIndex = serialData[ offset++ ];

				// Payload bytes equal MessageBodyLength minus the bytes used so far plus 4. With
				// short addresses this class reads 19 bytes before the payload; if the base header
				// took 4 bytes, 23 are used, and a body length of 40 gives 40 - 23 + 4 = 21
				// payload bytes.
				this.Payload = new ByteArray( this.MessageBodyLength - (offset - initialOffset) + 4 );
				this.Payload.ReadMessage( serialData, offset );
				offset += this.Payload.Length;
			}
			catch ( Exception e )
			{
				// Any failure in the read, such as an index past the end of serialData, is
				// rethrown as InvalidMessageException with the Id and body length, and the
				// original exception is kept as the inner one.
				throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " +
					Print.Enum( this.Id ) +" - Len= " + this.MessageBodyLength.ToString(), e );
			}
			// Returns the position just past the payload, where the caller can continue reading.
			return offset;
		}
		public override string ToString()
		{
			UInt16	shortAddress;
			StringBuilder s = new StringBuilder();
			
			// Each line ends with a bare carriage return, as in the other messages' ToString.
			s.Append( "Test DataTransfer.Request:\r" );
			s.AppendFormat( "     Source Address Mode:\t\t{0}\r", Print.Enum( this.SourceAddressMode ) );
			s.AppendFormat( "     Source Pan Id:\t\t\t0x{0:X4}\r", this.SourcePanId );
			if ( this.SourceAddressMode == AddressMode.ShortAddressMode )
			{
				// A short address is shown as one 16-bit hex value built from its first two bytes;
				// a long address uses the ByteArray's own text form.
				shortAddress = BitConverter.ToUInt16( this.SourceAddress.Data, 0 );
				s.AppendFormat( "     Source Address:\t\t0x{0:X4}\r", shortAddress );
			}
			else
			{
				s.AppendFormat( "     Source Address:\t\t{0}\r", this.SourceAddress );
			}
			s.AppendFormat( "     Destination Address Mode:\t{0}\r", Print.Enum( this.DestinationAddressMode ) );
			s.AppendFormat( "     Destination Pan Id:\t\t0x{0:X4}\r", this.DestinationPanId );
			if ( this.DestinationAddressMode == AddressMode.ShortAddressMode )
			{
				shortAddress = BitConverter.ToUInt16( this.DestinationAddress.Data, 0 );
				s.AppendFormat( "     Destination Address:\t\t0x{0:X4}\r", shortAddress );
			}
			else
			{
				s.AppendFormat( "     Destination Address:\t\t{0}\r", this.DestinationAddress );
			}
			s.AppendFormat( "     MSDU Length:\t\t\t{0}\r", this.MSDU_Length );
			s.AppendFormat( "     MSDU:\t\t\t{0}\r", this.MSDU );
			s.AppendFormat( "     QOS:\t\t\t\t{0}\r", this.QOS );
			s.AppendFormat( "     TX Option:\t\t\t{0}\r", this.TX_Option );
			s.AppendFormat( "     DSN:\t\t\t\t{0}\r", this.DSN );
			s.AppendFormat( "     Security Level:\t\t\t{0}\r", this.SecurityLevel );
			s.AppendFormat( "     Key ID Mode:\t\t\t{0}\r", this.KeyIdMode );
			s.AppendFormat( "     Key Index:\t\t\t{0}\r", this.KeyIndex );
			s.AppendFormat( "     Payload:\r{0}\r", this.Payload );
			
	
			return s.ToString();
		}
		public override iBaseMessage[] Response()
		{
			iBaseMessage[] responseMessages = new iBaseMessage[1];
			// The reply reuses this request's Id, so the status answers this message.
			iBaseMessage responseMessage = new Status_Reply( this.Id );
			responseMessages[0] = responseMessage;
			
			return responseMessages;
		}
		public override int MakeMessage( MemoryStream headerStream, MemoryStream messageStream )
		{
			try
			{
				// Only the body goes to messageStream; headerStream is not written here.
				messageStream.WriteByte( (byte) SourceAddressMode );
				messageStream.Write( BitConverter.GetBytes( SourcePanId ), 0, 2 );
				SourceAddress.MakeMessage( messageStream );
				messageStream.WriteByte( (byte) DestinationAddressMode );
				messageStream.Write( BitConverter.GetBytes( DestinationPanId ), 0, 2 );
				DestinationAddress.MakeMessage( messageStream );
				messageStream.Write( BitConverter.GetBytes( MSDU_Length ), 0, 2 );
				messageStream.WriteByte( MSDU );
				messageStream.WriteByte( QOS );
				messageStream.WriteByte( TX_Option );
				messageStream.WriteByte( DSN );
				messageStream.WriteByte( SecurityLevel );
				messageStream.WriteByte( KeyIdMode );
				messageStream.WriteByte( KeyIndex );
				// A null payload adds no bytes; MSDU_Length is written as stored and is not
				// changed to match.
				if ( Payload != null )
				{
					Payload.MakeMessage( messageStream );
				}
			}
			catch
			{
				// This catch keeps no inner exception, unlike the one in ReadMessage.
				throw new InvalidMessageException( "MakeMessage: Invalid Message format: Id= " +
					Print.Enum( this.Id ) +" - Len= " + this.MessageBodyLength.ToString() );
			}
			// The return value is the base class's TotalMessageLength, not a count of the bytes
			// written here.
			return this.TotalMessageLength;
		}
		#endregion
	}
}
