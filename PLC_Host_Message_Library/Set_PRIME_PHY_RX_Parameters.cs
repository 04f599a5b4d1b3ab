/*
 * Sets PRIME receive parameters as a Set_Information TLV of Type PRIME_PHY_RX. The value is 4
 * bytes: a reserved byte, a flags byte (bit 0 AGC, bit 1 ROBO) and a 16-bit gain. The base class
 * reads or writes its part first, and the body and information lengths are fixed at 12 and 4.
 * ReadMessage turns the flag bits into the AGC and ROBO settings, and MakeMessage builds the flags
 * byte from those settings again.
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
	/// Set PRIME PHY RX Parameters
	/// </summary>
	[Message( "PLC", "Host", new string[] { "PRIME" } ),
	MiddleWare( MessageType.Both, 0x1020, PLC_Attributes.MiddlewareDevices.Master, PLC_Attributes.MiddlewareDevices.SubMaster, PLC_Attributes.MiddlewareDevices.Device )]
	public class Set_PRIME_PHY_RX_Parameters : Set_Information
	{

		#region Private Data
		// Four bytes: the reserved byte, the flags byte and the 2-byte gain.
		private const UInt16 info_length = 4;
		private byte	reserved;
		private byte	flags;
		ROBO robo;
		AGC agc;
		RX_GAIN gain;
		#endregion
		#region Private Data Members
		private byte Reserved
		{
			get
			{
				return reserved;
			}
			set
			{
				reserved = value;
			}
		}
		private byte Flags
		{
			get
			{
				return flags;
			}
			set
			{
				flags = value;
			}
		}
		#endregion
		#region Public Data Members
		[MessageData]
		public ROBO ROBO
		{
			get
			{
				return robo;
			}
			set
			{
				robo = value;
			}
		}

		[MessageData]
		public AGC AGC
		{
			get
			{
				return agc;
			}
			set
			{
				agc = value;
			}
		}
		[MessageData]
		public RX_GAIN Gain
		{
			get
			{
				return gain;
			}
			set
			{
				gain = value;
			}
		}
		#endregion
		#region Class Constructors
		/// <summary>
		/// Summary description for Set_PRIME_PHY_RX_Parameters.
		/// </summary>
		public Set_PRIME_PHY_RX_Parameters() : base()
		{
			this.MessageBodyLength = 12;
			this.InformationLength = info_length;
			this.Type = Set_Info_TLV_Id.PRIME_PHY_RX;
		}
		// This constructor does not chain to this(), so it repeats the length and Type settings
		// before reading.
		public Set_PRIME_PHY_RX_Parameters( byte[] serialData, int offset )
		{
			this.MessageBodyLength = 12;
			this.InformationLength = info_length;
			this.Type = Set_Info_TLV_Id.PRIME_PHY_RX;
			ReadMessage( serialData, offset );
		}
		#endregion
		#region Overloaded Class Methods
		public override int ReadMessage( byte[] serialData, int offset )
		{
			offset = base.ReadMessage( serialData, offset );
			// The reserved byte is kept after reading, but MakeMessage always writes 0 in its
			// place.
			this.Reserved = serialData[ offset++ ];
			this.Flags = serialData[ offset++ ];
			// ROBO is Prime_Mode when bit 1 is clear; MakeMessage sets that bit only for On, so
			// Prime_Mode and any other value both go out as a clear bit.
			this.ROBO = ROBO.Prime_Mode;
			if ( ( this.Flags & 0x02 ) == 0x02 )
			{
				this.ROBO = ROBO.On;
			}
			this.AGC = AGC.Off;
			if ( ( this.Flags & 0x01 ) == 0x01 )
			{
				this.AGC = AGC.On;
			}
			// The gain is 2 bytes cast to RX_GAIN without a range check.
			this.Gain = ( RX_GAIN ) BitConverter.ToUInt16( serialData, offset );
			offset +=2;
			return offset;
		}
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			string baseS = base.ToString();
			s.Append( baseS );
			s.AppendFormat( "\r     AGC:\t\t\t{0}\r", Print.Enum( this.AGC ));
			s.AppendFormat( "     ROBO:\t\t\t{0}\r", Print.Enum( this.ROBO ));
			s.AppendFormat( "     Gain Value:\t\t{0}\r", Print.Enum( this.Gain ));
			return s.ToString();		
		}
		public override int MakeMessage( MemoryStream headerMemoryStream, MemoryStream messageMemoryStream )
		{
			int bytesSent = 0;
			base.MakeMessage( headerMemoryStream, messageMemoryStream );
			messageMemoryStream.WriteByte( 0 ); bytesSent++;				// Reserved
			// This local hides the Flags property; the byte is built again from AGC and ROBO, and
			// any other bits that were read are dropped.
			byte Flags = 0;
			if ( this.AGC == AGC.On )
			{
				Flags |= 0x01; // Set AGC bit
			}
			if ( this.ROBO == ROBO.On )
			{
				Flags |= 0x02; // Set ROBO bit
			}
			messageMemoryStream.WriteByte( Flags);  bytesSent++;
			messageMemoryStream.Write( BitConverter.GetBytes( (UInt16) this.Gain ), 0, 2 ); bytesSent +=2;
			// Returns 4, the bytes written by this class only, since the base part is not counted.
			return bytesSent;
		}
		#endregion
	}
}
