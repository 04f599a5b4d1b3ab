/*
 * Builds and parses a diagnostic device message made of five unsigned 32-bit counters that follow
 * a header handled by BaseMessage. The byte-array constructor and CreateMessage both parse through
 * ReadMessage. ReadMessage reads the header first and then the five fields in a fixed order, and
 * MakeMessage writes the header and the same fields in the same order. The default constructor
 * fixes the body length at 20 bytes. RegisterMessage keys this instance under its ExtendedId so a
 * factory lookup can create parsed copies.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace PLC_Message_Library
   {
   [PLC_Attributes.Message( "Diagnostic", "Device" )]
   public class Channel_Synchronization_Status : BaseMessage, iMessageFactory
      {
      #region Data Members

      uint _timeSinceLastPacket;
      uint _timeSinceOn;
      uint _packetsSinceOn;
      uint _numberOfCrcErrors;
      uint _numberOfPackets;
      #endregion


      #region Public Properties

      [MessageData]
      public uint TimeSinceLastPacket
         {
         get { return _timeSinceLastPacket; }
         set { _timeSinceLastPacket = value; }
         }

      [MessageData]
      public uint TimeSinceOn
         {
         get { return _timeSinceOn; }
         set { _timeSinceOn = value; }
         }

      [MessageData]
      public uint PacketsSinceOn
         {
         get { return _packetsSinceOn; }
         set { _packetsSinceOn = value; }
         }

      [MessageData]
      public uint NumberOfPPDUCrcErrors
         {
         get { return _numberOfCrcErrors; }
         set { _numberOfCrcErrors = value; }
         }

      [MessageData]
      public uint NumberOfPhyTxPackets
         {
         get { return _numberOfPackets; }
         set { _numberOfPackets = value; }
         }


      #endregion


      #region Constructors
      public Channel_Synchronization_Status()
         {
         Id = (UInt32)DiagMessageId.ChannelSynchronizationStatus;
         Reply = Reply.Diag_Message_End_Of_Sequence;
         // Five fields of 4 bytes each make 20; this must change if a field is added or resized.
         MessageBodyLength = 20;
         }

      /// <summary>
      /// This constructor sets no Id, Reply or length of its own, so those values come only from
      /// what ReadMessage and the base header reading assign.
      /// </summary>
      public Channel_Synchronization_Status( byte[] dataArray, int offset )
         {
         ReadMessage( dataArray, offset );
         }
      #endregion


      #region Public Methods

      public override int ReadMessage( byte[] dataArray, int offset )
         {
         try
            {
            // The base reads the header and returns the offset where the body starts, so the
            // fields below are read from there onward.
            offset = base.ReadMessage( dataArray, offset );
            // BitConverter uses the host byte order, so on a little-endian machine the bytes 01 00
            // 00 00 give 1.
            TimeSinceLastPacket = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            TimeSinceOn = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            PacketsSinceOn = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            NumberOfPPDUCrcErrors = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            NumberOfPhyTxPackets = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;

            }
         catch (Exception ex)
            {
            // Any failure, such as a buffer too short for a 4-byte read, is wrapped so callers see
            // InvalidMessageException with the cause kept as the inner exception.
            throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         // The result is the offset just past the body; a body starting at 10 gives 30.
         return offset;
         }//end ReadMessage

      public override int MakeMessage( MemoryStream ms )
         {
         try
            {
            // get the header
            int offset = base.MakeMessage( ms );

            // The write order must match the read order in ReadMessage, or the fields come back
            // swapped.
            ms.Write( BitConverter.GetBytes( TimeSinceLastPacket ), 0, 4 );
            ms.Write( BitConverter.GetBytes( TimeSinceOn ), 0, 4 );
            ms.Write( BitConverter.GetBytes( PacketsSinceOn ), 0, 4 );
            ms.Write( BitConverter.GetBytes( NumberOfPPDUCrcErrors ), 0, 4 );
            ms.Write( BitConverter.GetBytes( NumberOfPhyTxPackets ), 0, 4 );
            }
         catch (Exception ex)
            {
            throw new InvalidMessageException( "MakeMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         // The value returned is TotalMessageLength, not a count of the bytes written here, and
         // the header offset from the base call is not used.
         return TotalMessageLength;
         }

      public override string ToString()
         {
         StringBuilder sb = new StringBuilder();
         sb.Append( "Channel Synchronization.Report:\r\n" );
         sb.AppendFormat( "     Times since last packet:\t\t{0}\r\n", TimeSinceLastPacket );
         sb.AppendFormat( "     Times since turned on:\t\t{0}\r\n", TimeSinceOn );
         sb.AppendFormat( "     Number of packets since on:\t{0}\r\n", PacketsSinceOn );
         sb.AppendFormat( "     Number of PPDU CRC Errors:\t{0}\r\n", NumberOfPPDUCrcErrors );
         sb.AppendFormat( "     Number of PHY TX Packets:\t{0}\r\n", NumberOfPhyTxPackets );
         return sb.ToString();
         }


      public iBaseMessage CreateMessage( byte[] serialData, int offset )
         {
         return new Channel_Synchronization_Status( serialData, offset );
         }


      public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
         {
         // Only one key is registered, so this factory is found through ExtendedId alone.
         return new KeyValuePair<ulong, iMessageFactory>[] 
            {
            new KeyValuePair<ulong, iMessageFactory>( ExtendedId, this ),
         };
         }
      #endregion
      }


   }
