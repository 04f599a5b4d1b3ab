using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
   {
   #region Diagnostic Link Quality Report
   /// <summary>
   /// Message sent by parameter change device to provide information about the link quality.
   /// BER for packets is calculated by the the error rate (# of errored bits/total # of bits). The total # of bits
   /// is calculated by counting # bits for each tone * # of packets sent.
   /// </summary>
   [MiddleWare( MessageType.Response, 8228,
   new MiddlewareDevices[] { MiddlewareDevices.STM32_PLC_ST7580_487xy } )]

   [Message( "Diagnostic", "Device" )]
   public class Link_Quality_Report : BaseMessage, iMessageFactory
      {
      #region Data Members
      // Written as 4 trailing bytes only for FLEX_Lite devices.
      public uint Reserved;
      private RSSI _rssi;
      private SNR _snr;
      private ushort[] _packetErrors;
      private ushort[] _totalPackets;
      private uint[] _berBitErrors;
      private uint[] _bits;
      private uint _reportPeriod;
      private uint _onTimeDataRate;
      private uint _averageDataRate;
      // Sub-band SNR count decides the body length: 0 entries gives 112, 6 gives 124, 24 gives
      // 136.
      SNR[] _subbandSNR = new SNR[24];

      #endregion

      #region Public Properties
      [MessageData]
      public RSSI RSSI
         {
         get { return _rssi; }
         set { _rssi = value; }
         }


      [MessageData]
      public SNR SNR
         {
         get { return _snr; }
         set { _snr = value; }
         }


      [MessageData]
      public ushort[] PER
         {
         get { return _packetErrors; }
         set { _packetErrors = value; }
         }


      [MessageData]
      public ushort[] TotalNumberOfPackets
         {
         get { return _totalPackets; }
         set { _totalPackets = value; }
         }


      [MessageData]
      public uint[] BER
         {
         get { return _berBitErrors; }
         set { _berBitErrors = value; }
         }


      [MessageData]
      public uint[] TotalNumberBits
         {
         get { return _bits; }
         set { _bits = value; }
         }


      [MessageData]
      public uint ReportPeriod
         {
         get { return _reportPeriod; }
         set { _reportPeriod = value; }
         }


      [MessageData]
      public uint PhyOntimeDataRate
         {
         get { return _onTimeDataRate; }
         set { _onTimeDataRate = value; }
         }


      [MessageData]
      public uint PhyActualDataRxRate
         {
         get { return _averageDataRate; }
         set { _averageDataRate = value; }
         }


      /// <summary>
      /// Get or set the SNR values for the sub-bands.  Some devices support only 6 
      /// sub-bands some support 24.  Use this property to get or set the values 
      /// generically based upon the size of the supplied value parameter.
      /// </summary>
      [MessageData]
      public SNR[] SubbandSNR
         {
         get { return _subbandSNR; }
         // Setting this also sets MessageBodyLength, so any explicit length assignment must come
         // after it. Null is stored as an empty array; any count other than 0, 6 or 24 clears the
         // field and throws.
         set
            {
            if (value == null)
               {
               _subbandSNR = new SNR[0];
               MessageBodyLength = 112;
               }
            else if (value.Length == 0)
               {
               _subbandSNR = value;
               MessageBodyLength = 112;
               }
            else if (value.Length == 6)
               {
               _subbandSNR = value;
               MessageBodyLength = 124;
               }
            else if (value.Length == 24)
               {
               _subbandSNR = value;
               MessageBodyLength = 136;
               }
            else
               {
               _subbandSNR = null;
               throw new InvalidMsgDataException( "Invalid Link Quality Report Subband SNR value length: Length= " + value.Length.ToString() );
               }
            }
         }


      #endregion


      #region Constructors

      /// <summary>
      /// Link Quality Report
      /// </summary>
      public Link_Quality_Report()
         {
         // Outgoing default is the 24-sub-band layout with a 136-byte body.
         PER = new ushort[8];
         TotalNumberOfPackets = new ushort[8];
         BER = new uint[8];
         TotalNumberBits = new uint[8];
         SubbandSNR = new SNR[24];
         Id = (UInt32)DiagMessageId.LinkQualityReport;
         Origin = Origin.Device;
         Reply = Reply.Diag_Message_End_Of_Sequence;
         // Repeats the 136 the SubbandSNR setter already set.
         MessageBodyLength = 136;
         }

      /// <summary>
      /// Constructor: Uses data in existing array to set property values.
      /// </summary>
      /// <param name="dataArray">Array containing message content data.</param>
      /// <param name="offset">Offset in the array where messages content starts.</param>
      public Link_Quality_Report( byte[] dataArray, int offset )
         {
         PER = new ushort[8];
         TotalNumberOfPackets = new ushort[8];
         BER = new uint[8];
         TotalNumberBits = new uint[8];
         // The layout is picked from device type and firmware before reading, because the buffer
         // alone does not say how many sub-band values follow. FLEX_Lite has no sub-bands plus 4
         // padding bytes, 116 in total.
         if (PLC_Type == DeviceType.FLEX_Lite)
            {
            SubbandSNR = new SNR[0];
            // Has to follow the SubbandSNR assignment, which would otherwise reset the length to
            // 112.
            MessageBodyLength = 112 + 4;
            }
         else if (FirmwareVersion >= 0x02000000u || PLC_Type == DeviceType.P1901_2)
            {
            SubbandSNR = new SNR[24];
            MessageBodyLength = 136;
            }
         else if (FirmwareVersion >= 0x01030100u)
            {
            SubbandSNR = new SNR[6];
            MessageBodyLength = 124;
            }
         else
            {
            SubbandSNR = new SNR[0];
            MessageBodyLength = 112;
            }

         // ReadMessage re-sizes the arrays from MessageBodyLength after the header is read, so the
         // header length has the final say over the choices above.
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

            // RSSI and SNR each take only the first byte of a 2-byte slot; the second byte is
            // skipped.
            RSSI = (RSSI)dataArray[offset];
            offset += 2;
            SNR = (SNR)dataArray[offset];
            offset += 2;

            PER = new ushort[8];
            TotalNumberOfPackets = new ushort[8];
            BER = new uint[8];
            TotalNumberBits = new uint[8];
            // Fixed part is 2+2 bytes, 8x2 PER, 8x2 packet totals, 8x4 BER, 8x4 bit totals and
            // three 4-byte values, 112 bytes. 6 sub-bands add 6x2 for 124, 24 add 24x1 for 136,
            // and FLEX_Lite adds 4 padding bytes for 116. Any other length is rejected.
            if (MessageBodyLength == 112)
               SubbandSNR = new SNR[0];
            else if (MessageBodyLength == 112+4)
                SubbandSNR = new SNR[0];
            else if (MessageBodyLength == 124)
               SubbandSNR = new SNR[6];
            else if (MessageBodyLength == 136)
               SubbandSNR = new SNR[24];
            else
               throw new InvalidMessageException( "Bad Message Length" );

            for (int i = 0; i < PER.Length; i++)
               {
               PER[i] = BitConverter.ToUInt16( dataArray, offset );
               offset += 2;
               }

            for (int i = 0; i < TotalNumberOfPackets.Length; i++)
               {
               TotalNumberOfPackets[i] = BitConverter.ToUInt16( dataArray, offset );
               offset += 2;
               }

            // now copy over all BERs
            for (int i = 0; i < BER.Length; i++)
               {
               BER[i] = BitConverter.ToUInt32( dataArray, offset );
               offset += 4;
               }

            for (int i = 0; i < TotalNumberBits.Length; i++)
               {
               TotalNumberBits[i] = BitConverter.ToUInt32( dataArray, offset );
               offset += 4;
               }

            ReportPeriod = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            PhyOntimeDataRate = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            PhyActualDataRxRate = BitConverter.ToUInt32( dataArray, offset );
            offset += 4;
            // Six sub-bands are 2 bytes each and twenty-four are 1 byte each. Reads stop at the
            // end of the buffer, leaving remaining entries at their default value instead of
            // throwing.
            for (int i = 0; i < SubbandSNR.Length; i++)
               {
               if (SubbandSNR.Length == 6)
                  {
                  if (dataArray.Length >= offset + 2)
                     {
                     SubbandSNR[i] = (SNR)BitConverter.ToUInt16( dataArray, offset );
                     offset += 2;
                     }
                  }
               else if (SubbandSNR.Length == 24)
                  {
                  if (dataArray.Length > offset)
                     {
                     SubbandSNR[i] = (SNR)dataArray[offset];
                     offset += 1;
                     }
                  }

               }
            //if we have a FLEX_Lite device we need to pad an additional 2 bytes 
            //to account for hardwares byte alignment issues
            if (PLC_Type == DeviceType.FLEX_Lite)
                {
                offset += 2;
                //pad 2 bytes 
                }
            }
         catch (Exception ex)
            {
            throw new InvalidMessageException( "ReadMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         // Returns the offset after the sub-band values and any FLEX_Lite padding.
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
            // make the header
            MakeHeader( dataStream );



            // Writes RSSI and SNR as 2-byte values, matching the 2-byte slots ReadMessage steps
            // over.
            dataStream.Write( BitConverter.GetBytes( (ushort)RSSI ), 0, 2 );
            dataStream.Write( BitConverter.GetBytes( (ushort)SNR ), 0, 2 );

            // now copy over all Packet Errors
            for (int i = 0; i < PER.Length; i++)
               {
               dataStream.Write( BitConverter.GetBytes( PER[i] ), 0, 2 );
               }

            // now copy over all Total Packets
            for (int i = 0; i < TotalNumberOfPackets.Length; i++)
               {
               dataStream.Write( BitConverter.GetBytes( TotalNumberOfPackets[i] ), 0, 2 );
               }

            // now copy over all BERs
            for (int i = 0; i < BER.Length; i++)
               {
               dataStream.Write( BitConverter.GetBytes( BER[i] ), 0, 4 );
               }


            // now copy over all Total Bits
            for (int i = 0; i < TotalNumberBits.Length; i++)
               {
               dataStream.Write( BitConverter.GetBytes( TotalNumberBits[i] ), 0, 4 );
               }

            // now the rest of the values
            dataStream.Write( BitConverter.GetBytes( ReportPeriod ), 0, 4 );
            dataStream.Write( BitConverter.GetBytes( PhyOntimeDataRate ), 0, 4 );
            dataStream.Write( BitConverter.GetBytes( PhyActualDataRxRate ), 0, 4 );
            // The per-entry width follows the array count, matching ReadMessage: 2 bytes for 6
            // entries, 1 byte for 24, nothing for 0.
            for (int i = 0; i < SubbandSNR.Length; i++)
               {
               if (SubbandSNR.Length == 6)
                  {
                  dataStream.Write( BitConverter.GetBytes( (ushort)SubbandSNR[i] ), 0, 2 );
                  }
               else if (SubbandSNR.Length == 24)
                  {
                  dataStream.WriteByte( (byte)SubbandSNR[i] );
                  }
               }

            if (PLC_Type == DeviceType.FLEX_Lite)
               {
               // the extra padding on the end
               dataStream.Write( BitConverter.GetBytes( Reserved ), 0, 4 );
               }
            }

         catch (Exception ex)
            {
            throw new InvalidMessageException( "MakeMessage: Invalid Message format: Id= " + Print.Enum( Id ) + " - Len= " + MessageBodyLength.ToString(), ex );
            }
         return TotalMessageLength;
         }



      public override string ToString()
         {
         StringBuilder sb = new StringBuilder();
         sb.Append( "Link Quality Report.Response:\r" );
         sb.AppendFormat( "     RSSI:\t\t\t\t{0}\r", Print.Enum( RSSI ) );
         sb.AppendFormat( "     SNR:\t\t\t\t{0}\r", Print.Enum( SNR ) );
         sb.AppendFormat( "     Packet Errors:\t\t\t{0}\r", Print.DecimalArray( PER ) );
         sb.AppendFormat( "     Total Number of Packets:\t\t{0}\r", Print.DecimalArray( TotalNumberOfPackets ) );
         sb.AppendFormat( "     Error Bits:\t\t\t{0}\r", Print.DecimalArray( BER ) );
         sb.AppendFormat( "     Total Number of Bits:\t\t{0}\r", Print.DecimalArray( TotalNumberBits ) );
         sb.AppendFormat( "     Report Period (ms):\t\t{0}\r", ReportPeriod );
         sb.AppendFormat( "     Data Throughput in On-Time:\t{0}\r", PhyOntimeDataRate );
         sb.AppendFormat( "     Average Data Throughput:\t{0}\r", PhyActualDataRxRate );
         if (SubbandSNR != null && SubbandSNR.Length > 0)
            sb.AppendFormat( "     Sub-Band SNR:\r{0}", Print.EnumArray( SubbandSNR ) );


         return sb.ToString();
         }
      #endregion

      #region iMessageFactory Interface
      /// <summary>
      /// Fulfills the iMessageFactory interface contract of the MessageManager Library.
      /// Creates an instance of this message based on serial data provided.
      /// </summary>
      /// <param name="serialData">Serial data.</param>
      /// <param name="offset">Location in the serial array to start converting from.</param>
      /// <returns>A valid iBaseMessage object.</returns>
      public iBaseMessage CreateMessage( byte[] serialData, int offset )
         {
         return new Link_Quality_Report( serialData, offset );
         }

      /// <summary>
      /// Provides link between the passed in extended ID and the Create method of this message.
      /// </summary>
      /// <returns>A key-value pair containing the created extended ID and a refernece to
      /// the message returned.</returns>
      public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
         {
         // One key per accepted body length (112, 116, 124, 136), each added to Id in the upper 32
         // bits, so every layout reaches the same factory. A new layout needs a key here and a
         // branch in ReadMessage.
         ulong extended = (ulong)Id << 32;
         return new KeyValuePair<ulong, iMessageFactory>[] 
         { 
            new KeyValuePair<ulong, iMessageFactory>( extended+(uint)124, this ) ,
            new KeyValuePair<ulong, iMessageFactory>( extended+(uint)112, this ) ,
            new KeyValuePair<ulong, iMessageFactory>( extended+(uint)136, this ) ,
            new KeyValuePair<ulong, iMessageFactory>( extended+(uint)(112+4), this ) ,
         };
         }
      #endregion
      }
   #endregion
   }
