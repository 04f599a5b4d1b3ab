/*
 * Reads and writes the host's Attach request, whose body is a 2-byte identifier length followed by
 * that many identifier bytes. By default the identifier is 6 bytes and the length is 6;
 * ReadMessage replaces both with the values read from the data. Response builds a
 * PRIME_Attach_Confirm with only its constructor defaults.
 */
using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
	[Message( "PLC", "Host", new string[] { "PRIME" } )]
	public class PRIME_Attach_Request : HostBaseMessage
	{
		UInt16 deviceIdentifierLength;
		ByteArray deviceIdentifier;

		/// <summary>
		///	Length of the device identifier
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
		
		#region Class Constructors
		/// <summary>
		/// Summary description for PRIME_Attach_Request.
		/// </summary>
	    public PRIME_Attach_Request() : base() 
		{
			this.Id = (uint)HostMessageId.Attach;
			this.Origin = PLC_Message_Library.Origin.Host;
			this.MessageBodyLength = 0;
			this.Reply = PLC_Message_Library.Reply.Confirm;
			// The default 6-byte identifier and its length of 6 are set together so the written
			// length matches the bytes written.
			this.DeviceIdentifier = new ByteArray(6);
			this.DeviceIdentiferLength = 6;
		}
		public PRIME_Attach_Request( byte[] serialData, int offset ) : this() 
		{
			// This repeats what this() has already set, and the ReadMessage call below replaces
			// both values.
			this.DeviceIdentifier = new ByteArray(6);
			this.DeviceIdentiferLength = 6;
			ReadMessage( serialData, offset );
		}
		#endregion

		#region Overloaded Class Methods
		public override int ReadMessage( byte[] serialData, int offset )
		{
			offset = base.ReadMessage( serialData, offset );				// Read the base framer

			this.DeviceIdentiferLength = BitConverter.ToUInt16( serialData, offset );
			offset +=2;
			// The identifier length read from the data replaces the default 6.
			this.DeviceIdentifier = new ByteArray( DeviceIdentiferLength );
			offset = this.DeviceIdentifier.ReadMessage( serialData, offset );		
			
			return offset;		
		}
		public override iBaseMessage[] Response()
		{
			iBaseMessage[] responseMessages = new iBaseMessage[1];
			// The confirm takes nothing from this request, so its identifier is empty and its
			// addresses are not set.
			iBaseMessage responseMessage = new PRIME_Attach_Confirm();
			responseMessages[0] = responseMessage;
			
			return responseMessages;
		}
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			
			s.AppendFormat( "PRIME Attach.Request\r" );
			s.AppendFormat( "     Device Identifier Length:\t{0}\r", this.DeviceIdentiferLength );
			s.AppendFormat( "     Device Identifier:\t{0}\r", Print.ByteArray( this.DeviceIdentifier ) );
			
			return s.ToString();		
		}
		public override int MakeMessage( MemoryStream headerStream, MemoryStream messageStream )
		{
			// The length is written as stored, so after replacing DeviceIdentifier the caller must
			// also update DeviceIdentiferLength.
			messageStream.Write( BitConverter.GetBytes( DeviceIdentiferLength ), 0, 2 );
			DeviceIdentifier.MakeMessage( messageStream );
			
			return 0;
		}
	#endregion
	}
}
