using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
   {
   /// <summary>
   /// Host command; a Success DiagnositcStatus is its expected reply.
   /// </summary>
   [PLC_Attributes.Message( "Diagnostic", "Host" )]
   public class Set_PHY_TX_Parameters : BaseMessage, iMessageFactory
      {
      #region Data Members
      PHY_TX_Flags _phyTxFlags;
      ModulationType _modulation;
      TransmitLevelDB _transmitLevel;
      ToneMask _toneMask;
      Subbands _subbands;
      #endregion


      #region Public Properties

      /// <summary>
      /// PHY_Tx_Flags
      /// </summary>
      [MessageData( MultipleSelect = true )]
      public PHY_TX_Flags Flags
         {
         get { return _phyTxFlags; }
         set { _phyTxFlags = value; }
         }

      /// <summary>
      /// Modulation
      /// </summary>
      [MessageData]
      public ModulationType Modulation
         {
         get { return _modulation; }
         set { _modulation = value; }
         }

      /// <summary>
      /// TX PHY Level
      /// </summary>
      [MessageData]
      public TransmitLevelDB TransmitLevel
         {
         get { return _transmitLevel; }
         set { _transmitLevel = value; }
         }

      /// <summary>
      /// Tone Mask
      /// </summary>
      [MessageData]
      public ToneMask ToneMask
         {
         get { return _toneMask; }
         set { _toneMask = value; }
         }

      /// <summary>
      /// Subbands
      /// </summary>
      [MessageData]
      public Subbands Subbands
         {
         get { return _subbands; }
         set { _subbands = value; }
         }

      #endregion


      #region Constructors
      /// <summary>
      /// Initialize TX PHY Mode
      /// </summary>
      public Set_PHY_TX_Parameters()
         {
         // Length is 6 bytes for Flags, Modulation and TransmitLevel, plus the variable tone mask
         // and sub-band blocks.
         Id = (UInt32)DiagMessageId.Set_TX_PHY_Parameters;
         Origin = Origin.Host;
         Reply = Reply.Diag_Message_Reply_Expected;
         ToneMask = new ToneMask();
         Subbands = new Subbands();
         // Must come after ToneMask and Subbands are created, since their Length values feed the
         // total.
         MessageBodyLength = 6 + ToneMask.Length + Subbands.Length;
         }

      /// <summary>
      /// Constructor: Uses data in existing array to set property values.
      /// </summary>
      /// <param name="dataArray">Array containing message content data.</param>
      /// <param name="offset">Offset in the array where messages content starts.</param>
      public Set_PHY_TX_Parameters( byte[] dataArray, int offset )
         : this()
         {
         ReadMessage( dataArray, offset );
         }
      #endregion


      #region Public Methods

      /// <summary>
      /// Extracts data from the serial array and assigns the proper values to the matching properties of this object.
      /// </summary>
      /// <param name="dataArray">Array containing message content data.</param>
      /// <param name="offset">Offset in the array where messages content starts.</param>
      /// <returns>Next available offset.</returns>
      public override int ReadMessage( byte[] dataArray, int offset )
         {
         try
            {
            offset = base.ReadMessage( dataArray, offset );
            // The tone mask size is whatever the received body length leaves after the 6 fixed
            // bytes and the sub-bands. Example: a 30-byte body with 4 sub-band bytes gives a
            // 20-byte tone mask. This needs MessageBodyLength already updated by base.ReadMessage.
            ToneMask = new ToneMask( MessageBodyLength - 6 - Subbands.Length );
            // Each fixed field is a 2-byte value cast to its enum; an undefined value is kept as
            // is, not rejected.
            Flags = (PHY_TX_Flags)BitConverter.ToUInt16( dataArray, offset );
            offset += 2;

            Modulation = (ModulationType)BitConverter.ToUInt16( dataArray, offset );
            offset += 2;

            TransmitLevel = (TransmitLevelDB)BitConverter.ToUInt16( dataArray, offset );
            offset += 2;
            // Tone mask and sub-bands each advance the offset themselves, so their order here must
            // match MakeMessage.
            offset = ToneMask.ReadMessage( dataArray, offset );
            offset = Subbands.ReadMessage( dataArray, offset );
            }
         catch (InvalidMessageException ex)
            {
            // Advances past the body before rethrowing the parser's own exception; other failures
            // are wrapped below.
            offset += MessageBodyLength;
            throw ex;
            }
         catch (Exception ex)
            {
            throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         return offset;
         }

      /// <summary>
      /// Goes through the properties and packs the message content data into 
      /// a serial buffer.
      /// </summary>
      /// <param name="dataStream">Stream used to store the serial data for this message.</param>
      /// <returns>Number of bytes the message is using inside the buffer.</returns>
      public override int MakeMessage( MemoryStream dataStream )
         {
         try
            {
            // Recomputed before the header is written, so a tone mask or sub-band change made
            // after construction is reflected in the header length.
            MessageBodyLength = 6 + ToneMask.Length + Subbands.Length;
            base.MakeMessage( dataStream );
            dataStream.Write( BitConverter.GetBytes( (ushort)Flags ), 0, 2 );
            dataStream.Write( BitConverter.GetBytes( (ushort)Modulation ), 0, 2 );
            dataStream.Write( BitConverter.GetBytes( (ushort)TransmitLevel ), 0, 2 );

            ToneMask.MakeMessage( dataStream );
            Subbands.MakeMessage( dataStream );
            }

         catch (Exception ex)
            {
            throw new InvalidMessageException( "MakeMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         return TotalMessageLength;
         }

      /// <summary>
      /// Printable description of the command
      /// </summary>
      /// <returns>String description of the command</returns>
      public override string ToString()
         {
         StringBuilder sb = new StringBuilder();
         sb.Append( "Set TX PHY Parameters.Command:\r" );
         sb.AppendFormat( "     Flags:\t\t{0}\r", PhyFlags.ToString( (ushort)Flags ) );
         sb.AppendFormat( "     Modulation:\t{0}\r", Print.Enum( Modulation ) );
         sb.AppendFormat( "     Transmit Level:\t{0}\r", Print.Enum( TransmitLevel ) );
         sb.AppendFormat( "     TX Tone Mask:\t{0}", ToneMask.ToString() );
         // Sub-bands are printed only when present and non-empty.
         if (Subbands != null && Subbands.Length > 0)
            sb.AppendFormat( "\r     Sub-Bands:\t{0}", Subbands.ToString() );
         return sb.ToString();
         }

      /// <summary>
      /// Canned reply: a DiagnositcStatus for this Id with Success.
      /// </summary>
      public override iBaseMessage[] Response()
         {
         DiagnositcStatus ds = new DiagnositcStatus( Id );
         ds.Status = StatusCode.Success;
         return new iBaseMessage[] { ds };
         }

      public iBaseMessage CreateMessage( byte[] serialData, int offset )
         {
         return new Set_PHY_TX_Parameters( serialData, offset );
         }


      /// <summary>
      /// Registers two keys: this command under Id shifted into the upper 32 bits (139 gives
      /// 0x8B00000000), and the matching DiagnositcStatus reply under its own ExtendedId.
      /// </summary>
      public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
         {
         DiagnositcStatus ds = new DiagnositcStatus( Id );
         ulong ext = (ulong)Id << 32;
			return new KeyValuePair<ulong, iMessageFactory>[] 
            {
            new KeyValuePair<ulong, iMessageFactory>( ext, this ),
            new KeyValuePair<ulong, iMessageFactory>( ds.ExtendedId, ds )
         };
         }
      #endregion
      }

   }
