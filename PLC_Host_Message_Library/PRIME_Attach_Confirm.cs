/*
 * Reads and writes the device's confirm to an Attach request. ReadMessage consumes the base header
 * and then reads a 2-byte status, a 2-byte identifier length, that many identifier bytes, and then
 * a 2-byte source address and a 2-byte base address. MakeMessage writes the same body fields in
 * the same order. Response returns null, so nothing is sent back.
 */
using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
	[Message( "PLC", "Device", new string[] { "PRIME" } )]
	public class PRIME_Attach_Confirm : HostBaseMessage
	{
		PLC_Message_Library.StatusCode status;
		UInt16 deviceIdentifierLength;
		ByteArray deviceIdentifier;
		UInt16 sourceAddress;
		UInt16 baseAddress;

		/// <summary>
		/// 	Status
		/// </summary>
		[MessageData]
		public PLC_Message_Library.StatusCode Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		/// <summary>
		///	Length of the device identifier address
		/// </summary>
		[MessageData]
		public UInt16 DeviceIdentiferLength
		{
			get
			{
				return deviceIdentifierLength;
			}
			set
			{
				deviceIdentifierLength = value;
			}
		}

		/// <summary>
		/// 	Device Identifier
		/// </summary>
		[MessageData]
		public ByteArray DeviceIdentifier
		{
			get
			{
				return deviceIdentifier;
			}
			set
			{
				deviceIdentifier = value;
			}
		}
		/// <summary>
		/// Source Address
		/// </summary>
		[MessageData]
		public UInt16 SourceAddress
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
		/// <summary>
		/// Base Address
		/// </summary>
		[MessageData]
		public UInt16 BaseAddress
		{
			get
			{
				return baseAddress;
			}
			set
			{
				baseAddress = value;
			}
		}


		#region Class Constructors
		/// <summary>
		/// Summary description for PRIME_Attach_Confirm.
		/// </summary>
	    public PRIME_Attach_Confirm() : base() 
		{
			// The identifier starts empty so ToString and MakeMessage have an object to use before
			// any read.
			this.Id = (uint)HostMessageId.Attach;
			this.Origin = PLC_Message_Library.Origin.Device;
			this.MessageBodyLength = 0;
			this.Reply = PLC_Message_Library.Reply.Confirm;
			this.DeviceIdentifier = new ByteArray(0);
		}
		public PRIME_Attach_Confirm( byte[] serialData, int offset ) : this() 
		{
			ReadMessage( serialData, offset );
		}
		#endregion
		#region Overloaded Class Methods
		public override int ReadMessage( byte[] serialData, int offset )
		{
			offset = base.ReadMessage( serialData, offset );				// Read the base framer
			// The status arrives as a 16-bit value and is cast to StatusCode without a range
			// check.
			this.Status = (StatusCode) BitConverter.ToUInt16( serialData, offset );	// Read the data specific to this message
			offset +=2;
			this.DeviceIdentiferLength = BitConverter.ToUInt16( serialData, offset );
			offset +=2;
			// The identifier is sized from the length just read, so a length of 0 gives an empty
			// array.
			this.DeviceIdentifier = new ByteArray( DeviceIdentiferLength );
			// The ByteArray read returns the offset just past its bytes, and that offset is where
			// the source address is read.
			offset = this.DeviceIdentifier.ReadMessage( serialData, offset );		
			this.SourceAddress = BitConverter.ToUInt16( serialData, offset );
			offset +=2;
			this.BaseAddress = BitConverter.ToUInt16( serialData, offset );
			offset +=2;
			
			return offset;		
		}
		public override iBaseMessage[] Response()
		{
			return null;
		}
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			
			s.AppendFormat( "PRIME Attach.Confirm\r" );
			s.AppendFormat( "     Status:\t\t\t\t{0}\r", Print.Enum( this.Status ) );
			s.AppendFormat( "     Device Identifier Length:\t{0}\r", this.DeviceIdentiferLength );
			s.AppendFormat( "     Device Identifier:\t\t\t{0}\r", this.DeviceIdentifier );
			s.AppendFormat( "     Source Address:\t\t\t{0}\r", this.SourceAddress );
			s.AppendFormat( "     Base Address:\t\t\t{0}\r", this.BaseAddress );
			
			return s.ToString();		
		}
		public override int MakeMessage( MemoryStream headerStream, MemoryStream messageStream )
		{
			// DeviceIdentiferLength is written as stored and not measured from DeviceIdentifier,
			// so both must be set together before sending.
			messageStream.Write( BitConverter.GetBytes((UInt16) Status), 0, 2 );
			messageStream.Write( BitConverter.GetBytes( DeviceIdentiferLength ), 0, 2 );
			DeviceIdentifier.MakeMessage( messageStream );
			messageStream.Write( BitConverter.GetBytes( SourceAddress ), 0, 2 );
			messageStream.Write( BitConverter.GetBytes( BaseAddress ), 0, 2 );
					
			// Returns 0 rather than the number of bytes written.
			return 0;
		}

	#endregion
	}
}
