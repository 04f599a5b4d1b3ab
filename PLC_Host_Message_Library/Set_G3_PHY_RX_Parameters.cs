/*
 * Reads and writes the G3 PHY receive parameters entry of a Set Information message: a reserved
 * byte, a flag byte packing AGC, ROBO, block-level interleaver, coherent modulation and band
 * selection bits, a 16-bit gain, then a tone mask. The default constructor sets the default
 * settings and sizes both lengths from a new tone mask. ReadMessage lets the base class consume
 * its own part first, then decodes these fields in that fixed order. MakeMessage writes the base
 * part and then the same fields in the same order, so the two methods must change together.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using IP_Protocols;
using System.IO;
using System.Text;
using PLC_Message_Library;


//---------------------------------------------------------------
namespace PLC_Host_Message_Library
{
   [MessageAttribute("PLC", "Host", new string[] { "G3", "P1901.2" }), MiddleWareAttribute(MessageType.Request, 4100, new MiddlewareDevices[] { MiddlewareDevices.PLME, MiddlewareDevices.AdaptationManager, MiddlewareDevices.ChannelManager, MiddlewareDevices.SNR_Manager })]
   public class Set_G3_PHY_RX_Parameters : Set_Information
   {
      #region ----- private member variables -----

      // Holds the reserved byte from a parsed buffer so that MakeMessage writes it back unchanged;
      // ToString does not show it.
      private byte Reserved;
      private AGC m_AGC;
      private ROBO m_ROBO;
      private BlockLevelInterLeaver m_BLI;
      private CoherentModulation m_COH;
      private BandSelection m_BandSelection;
      private RX_GAIN m_Gain;
      private ToneMask m_ToneMask;

      #endregion

      #region ----- public properties -----

      [MessageData]
      public AGC AGC
      {
         get { return m_AGC; }
         set { m_AGC = value; }
      }

      [MessageData]
      public ROBO ROBO
      {
         get { return m_ROBO; }
         set { m_ROBO = value; }
      }

      [MessageData]
      public BlockLevelInterLeaver BLI
      {
         get { return m_BLI; }
         set { m_BLI = value; }
      }

      [MessageData]
      public CoherentModulation COH
      {
         get { return m_COH; }
         set { m_COH = value; }
      }

      [MessageData]
      public BandSelection BandSelection
      {
         get { return m_BandSelection; }
         set { m_BandSelection = value; }
      }

      [MessageData]
      public RX_GAIN Gain
      {
         get { return m_Gain; }
         set { m_Gain = value; }
      }

      [MessageData]
      public ToneMask ToneMask
      {
         get { return m_ToneMask; }
         set { m_ToneMask = value; }
      }
      #endregion

      #region ----- constructors -----

      public Set_G3_PHY_RX_Parameters ( )
      {
         m_ToneMask = new ToneMask ( );
         Type = Set_Info_TLV_Id.G3_PHY_RX;
         // The body length counts 12 fixed bytes and the information length counts 4 (reserved,
         // flags, two-byte gain), each plus the mask; a 9-byte mask would give 21 and 13.
         MessageBodyLength = 12 + m_ToneMask.Length;
         InformationLength = ( ushort ) ( 4 + m_ToneMask.Length );
         AGC = AGC.On;
         ROBO = ROBO.On;
         BLI = BlockLevelInterLeaver.On;
         COH = CoherentModulation.Off;
         BandSelection = BandSelection.Cenelec;
         Gain = RX_GAIN.m0dB;
      }	 // end default constructor

      public Set_G3_PHY_RX_Parameters ( Byte[] serialData, int offset ) : this ( )
      {
         ReadMessage ( serialData, offset );
      }	 // end Set_G3_PHY_RX_Parameters constructor

      #endregion

      #region ----- public methods -----

      /// <summary> 
      /// Given a buffer of Host serial data, parse it and set the properties
      /// </summary>
      /// <param name="serialData">Buffer of serial data</param>
      /// <param name="offset">Offset into buffer where messging begins</param>
      /// <returns>Updated offset after message processing</returns>
      public override int ReadMessage ( Byte[] serialData, int offset )
      {
         try
         {
           offset = base.ReadMessage ( serialData, offset );
           Reserved = serialData [ offset ]; ;
           offset += 1;
           // Flag bits: 0x01 AGC, 0x02 ROBO, 0x04 BLI, 0x08 COH, 0x40 FCC band; other bits are
           // ignored. For example, 0x45 gives AGC On, BLI On, FCC, COH Off and ROBO Prime_Mode.
           Byte flags = serialData [ offset ];
           offset += 1;

           m_AGC = AGC.Off;
           if ( ( flags & 0x01 ) == 1 )
              m_AGC = AGC.On;

           // A clear ROBO bit decodes to Prime_Mode rather than Off, and MakeMessage sets the bit
           // only for On, so Off and Prime_Mode both write a clear bit and read back as
           // Prime_Mode.
           m_ROBO = ROBO.Prime_Mode;
           if ((flags & 0x02) == 2)
              m_ROBO = ROBO.On;

           m_BLI = BlockLevelInterLeaver.Off;
           if ( ( flags & 0x04 ) == 4 )
              m_BLI = BlockLevelInterLeaver.On;

           m_COH = CoherentModulation.Off;
           if ( ( flags & 0x08 ) == 8 )
              m_COH = CoherentModulation.On;

           BandSelection = BandSelection.Cenelec;
           if ( ( flags & 0x40 ) == 0x40 )
              BandSelection = BandSelection.FCC;
           
           // Gain is read in BitConverter's host byte order and cast to the enum without a range
           // check, so an undefined value is kept as a number.
           m_Gain = ( RX_GAIN ) BitConverter.ToUInt16 ( serialData, offset );

           offset += 2;

           // The mask size is InformationLength minus the four fixed bytes, using the value
           // InformationLength has after the base read; the mask's own ReadMessage returns the
           // offset just past it.
           m_ToneMask = new ToneMask ( InformationLength - 4 );
           offset = m_ToneMask.ReadMessage ( serialData, offset );
         }
         catch ( InvalidMessageException ex )
         {
            // Format errors that are already InvalidMessageException pass through without extra
            // wrapping.
            throw ex;
         }
         catch ( System.Exception ex )
         {
            // Any other failure, such as reading past the end of the buffer, is wrapped with the
            // message Id and body length.
            throw new InvalidMessageException ( "ReadMessage: Invalid Message format: Id= " + Print.Enum ( Id ) + " - Len= " + MessageBodyLength.ToString ( ), ex );
         }

         return offset;
      }	 // end ReadMessage

	  /// <summary>
	  /// Create a string representation of the class
	  /// </summary>
	  /// <returns></returns>
      public override string ToString ( )
      {
         StringBuilder sb = new StringBuilder ( );
         sb.Append ( base.ToString ( ) );
         // Lines are split by a bare carriage return, while the analyzer message also uses a line
         // feed.
         sb.AppendFormat ( "\r     AGC:\t\t{0}\r", Print.Enum ( AGC ) );
         sb.AppendFormat ( "     Gain:\t\t{0}\r", Print.Enum ( Gain ) );
         sb.AppendFormat ( "     ROBO:\t{0}\r", Print.Enum ( ROBO ) );
         sb.AppendFormat ( "     BLI:\t\t{0}\r", Print.Enum ( BLI ) );
         sb.AppendFormat ( "     COH:\t\t{0}\r", Print.Enum ( COH ) );
         sb.AppendFormat ( "     Band Selection:\t{0}\r", Print.Enum ( BandSelection ) );
         sb.AppendFormat ( "     Tone Mask:\t{0}\r", m_ToneMask.ToString ( ) );

         return sb.ToString ( );
      }  // end ToString

	  /// <summary>
      /// Create a serial form of the class that is in the form of the Host to MAC message structure
	  /// </summary>
	  /// <param name="headerMemoryStream">Memory stream into which the header is written</param>
	  /// <param name="messageMemoryStream">Memory stream into which the message is written</param>
	  /// <returns>Number of bytes written to the stream</returns>
	  public override int MakeMessage(System.IO.MemoryStream headerMemoryStream, System.IO.MemoryStream messageMemoryStream)
      {
         int length = 0;

         //make base message header
         base.MakeMessage ( headerMemoryStream, messageMemoryStream );

         //write ext data header
         messageMemoryStream.WriteByte ( Reserved );
         length += 1;
         // The flag byte uses the same bit positions as ReadMessage, so bits 0x10, 0x20 and 0x80
         // are always written as zero.
         Byte flags = 0x00;
         if ( AGC == AGC.On )
            flags |= 0x01;
         if ( ROBO == ROBO.On )
            flags |= 0x02;
         if ( BLI == BlockLevelInterLeaver.On )
            flags |= 0x04;
         if ( COH == CoherentModulation.On )
            flags |= 0x08;
         if ( BandSelection == BandSelection.FCC ) 
            flags |= 0x40;

         messageMemoryStream.WriteByte ( flags );

         messageMemoryStream.Write ( BitConverter.GetBytes ( ( UInt16 ) Gain ), 0, 2 );
         length += 2;
         // This adds the flag byte written above, so the fixed part totals 4 bytes, matching the
         // constructor's InformationLength.
         length += 1;

         // The mask is written last, after the gain, matching the read order; the returned length
         // counts only this entry's bytes and excludes the base part.
         m_ToneMask.MakeMessage ( messageMemoryStream );
         length += m_ToneMask.Length;

         return length;
      }  // end MakeMessage

      #endregion

   }  // end class Set_G3_PHY_RX_Parameters
} // end namespace
