/*
 * Sets P1901.2 transmit parameters as a Set_Information TLV of Type G3_PHY_TX. The value is a
 * flags byte (bit 0 tone map request, bit 3 coherent modulation, bit 6 FCC band), a modulation
 * byte, a 16-bit transmit level and a tone mask. In both directions the base class reads or writes
 * its own part first, and this class handles the bytes that follow. The constructor sets the
 * defaults (tone map requested, coherent off, Cenelec, ROBO, level 32) and derives both lengths
 * from the tone mask size.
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
	/// Set P1901.2 PHY TX Parameters
	/// </summary>
	[Message( "PLC", "Host", new string[] { "P1901.2" } )]
	public class Set_P19012_PHY_TX_Parameters : Set_Information
	{

		#region Private Data
		private ToneMapRequestMode tmr;
		private CoherentModulation coh;
		private BandSelection bandSelection;
		private P19012_Modulation modulation;
		private UInt16 transmitLevel;
		private ToneMask toneMask;
		#endregion
		#region Public Data Members
		/// <summary>
		/// B0 - Tone map request.
		/// Zero: The transmitter does not need to transmit a ToneMap.
		/// One:  The Tx is requested to transmit a data frame with ToneMap.
		/// </summary>
		[MessageData]
		public ToneMapRequestMode TMR
		{
			get
			{
				return tmr;
			}
			set
			{
				tmr = value;
			}
		}
		[MessageData]
		public CoherentModulation COH
		{
			get
			{
				return coh;
			}
			set
			{
				coh = value;
			}
		}
		[MessageData]
		public BandSelection BandSelection
		{
			get
			{
				return bandSelection;
			}
			set
			{
				bandSelection = value;
			}
		}
		[MessageData]
		public P19012_Modulation Modulation
		{
			get
			{
				return modulation;
			}
			set
			{
				modulation = value;
			}
		}
		[MessageData]
		public UInt16 TransmitLevel
		{
			get
			{
				return transmitLevel;
			}
			set
			{
				transmitLevel = value;
			}
		}
		[MessageData]
		public ToneMask ToneMask
		{
			get
			{
				return toneMask;
			}
			set
			{
				toneMask = value;
			}
		}
		#endregion
		#region Class Constructors
		/// <summary>
		/// Summary description for Set_P19012_PHY_TX_Parameters.
		/// </summary>
		public Set_P19012_PHY_TX_Parameters() : base()
		{
			this.ToneMask = new ToneMask();
			// Both lengths follow the mask: information is 4 parameter bytes plus the mask, and
			// the body adds 8 bytes more. For example, a 6-byte mask gives an InformationLength of
			// 10 and a MessageBodyLength of 18.
			this.MessageBodyLength = (UInt16) ( 4 + 8 + this.ToneMask.Length );
			this.InformationLength = (UInt16) ( 4 + this.ToneMask.Length );
			this.Type = Set_Info_TLV_Id.G3_PHY_TX;
			
			this.TMR = ToneMapRequestMode.ToneMapRequestMode;
			this.COH = CoherentModulation.Off;
			this.BandSelection = PLC_Host_Message_Library.BandSelection.Cenelec;
			this.Modulation = P19012_Modulation.ROBO;
			this.TransmitLevel = 32;
		}
		public Set_P19012_PHY_TX_Parameters( byte[] serialData, int offset ) : this()
		{
			ReadMessage( serialData, offset );
		}
		#endregion
		#region Overloaded Class Methods
		/// <summary>
		/// 	Read the message off the wire
		/// </summary>
		public override int ReadMessage( byte[] serialData, int offset )
		{
			try
			{
				// Read the base framer
				offset = base.ReadMessage( serialData, offset );
				// Only bit 0 is kept before the cast, so the tone map request value is 0 or 1.
				this.TMR = (ToneMapRequestMode) ( serialData[ offset ] & 0x01 );
				this.COH = CoherentModulation.Off;
				// The coherent and band settings go back to Off and Cenelec unless their bits are
				// set; all other bits of the flags byte are ignored.
				if ( ( serialData[ offset ] & 0x08 ) == 0x08 )	this.COH = CoherentModulation.On;
				this.BandSelection = PLC_Host_Message_Library.BandSelection.Cenelec;
				if ( ( serialData[ offset ] & 0x40 ) == 0x40 )	this.BandSelection = PLC_Host_Message_Library.BandSelection.FCC;
				offset++;
				this.Modulation = (P19012_Modulation) serialData[ offset ];
				offset++;
				this.TransmitLevel = BitConverter.ToUInt16( serialData, offset );
				offset +=2;
				// The mask is sized as InformationLength minus the 4 bytes of flags, modulation
				// and level; an InformationLength of 10 gives a 6-byte mask.
				this.ToneMask = new ToneMask( this.InformationLength - 4 );
				offset = this.ToneMask.ReadMessage( serialData, offset );
			}
			catch ( InvalidMessageException e )
			{
				// An InvalidMessageException is passed on as it is, so it is not wrapped a second
				// time by the general catch below.
				throw e;
			}
			catch ( Exception e )
			{
				// Any other failure, such as reading past the end of the buffer, is wrapped with
				// the Id and body length.
				throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " +
					Print.Enum( this.Id ) +" - Len= " + this.MessageBodyLength.ToString(), e );
			}
			return offset;
		}
		public override string ToString()
		{
			StringBuilder s = new StringBuilder();
			s.Append( base.ToString() );				
			s.AppendFormat( "\r     TMR:\t\t{0}\r", Print.Enum( this.TMR ) );
			s.AppendFormat( "     COH:\t\t{0}\r", Print.Enum( this.COH ) );
			s.AppendFormat( "     Band Selection:\t{0}\r", Print.Enum( this.BandSelection ) );
			s.AppendFormat( "     Modulation:\t{0}\r", Print.Enum( this.Modulation ) );
			s.AppendFormat( "     TX Level:\t{0}\r", this.TransmitLevel );
			s.AppendFormat( "     Tone Mask:\t{0}\r", this.ToneMask );
			return s.ToString();		
		}
		public override int MakeMessage( MemoryStream headerMemoryStream, MemoryStream messageMemoryStream )
		{
			int bytesSent = 0;
			// The base part is written first, but its return value is not added, so bytesSent
			// counts only this class's 4 bytes plus the mask.
			base.MakeMessage( headerMemoryStream, messageMemoryStream );
			byte flags = 0;
			// The same bit positions that ReadMessage tests are used here, so a message that is
			// written and then read back keeps these three settings.
			if ( this.TMR == ToneMapRequestMode.ToneMapRequestMode ) flags |= 0x01;
			if ( this.COH == CoherentModulation.On ) flags |= 0x08;
			if ( this.BandSelection == BandSelection.FCC ) flags |= 0x40;
			messageMemoryStream.WriteByte( flags );  bytesSent++;
			messageMemoryStream.WriteByte( (byte) this.Modulation );  bytesSent++;
			messageMemoryStream.Write( BitConverter.GetBytes( this.TransmitLevel ), 0, 2 ); bytesSent +=2;
			this.ToneMask.MakeMessage( messageMemoryStream );
			bytesSent += this.ToneMask.Length;
			return bytesSent;
		}
		#endregion
	}

}
