using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using IP_Protocols;
using System.IO;
using System.Text;


//---------------------------------------------------------------
namespace PLC_Host_Message_Library
{
   /// <summary>
   /// Host request that sets the analyzer's chirp length, tone range and transmit level, as four
   /// 16-bit values.
   /// </summary>
   [ MessageAttribute ( "PLC", "Host", new String [ ] {  "Analyzer" } ) ]
   public class Set_Analyzer_TX_Parameters : Set_Information
   {
      #region ----- private member variables -----

      private UInt16 _ChirpLength;
      private UInt16 _ToneStart;
      private UInt16 _ToneEnd;
      private UInt16 _TX_Level;

      #endregion

      #region ----- public properties -----

      [ MessageData ]
      public UInt16 ChirpLength
      {
         get { return this._ChirpLength; }
         set { this._ChirpLength = value; }
      }

      [ MessageData ]
      public UInt16 ToneStart
      {
         get { return this._ToneStart; }
         set { this._ToneStart = value; }
      }

      [ MessageData ]
      public UInt16 ToneEnd
      {
         get { return this._ToneEnd; }
         set { this._ToneEnd = value; }
      }

      [ MessageData ]
      public UInt16 TX_Level
      {
         get { return this._TX_Level; }
         set { this._TX_Level = value; }
      }
      #endregion

      #region ----- constructors -----

      public Set_Analyzer_TX_Parameters ( )
      {
         // InformationLength 8 is the four two-byte fields below. The body length must change with
         // it if a field is added.
         MessageBodyLength = 16;
         InformationLength = 8;
         Type = Set_Info_TLV_Id.Analyzer_TX_Parameters;
      }	 // end default constructor

      public Set_Analyzer_TX_Parameters ( Byte [ ] serialData, int offset ) : this ( )
      {
         ReadMessage ( serialData, offset );
      }	 // end Set_Analyzer_TX_Parameters constructor

      #endregion

      #region ----- public methods -----

      /// <summary>
      /// Given a buffer of Host serial data, parse it and set the properties
      /// </summary>
      /// <param name="serialData">Buffer of serial data</param>
      /// <param name="offset">Offset into buffer where messging begins</param>
      /// <returns>Updated offset after message processing</returns>
      public override int ReadMessage ( Byte [ ] serialData, int offset )
      {
         try
         {
            offset = base.ReadMessage ( serialData, offset );

            // The field order here must match MakeMessage exactly. Each value is read in
            // BitConverter's platform byte order, little-endian on .NET Framework.
            ChirpLength = BitConverter.ToUInt16 ( serialData, offset );
            offset += 2;
            ToneStart = BitConverter.ToUInt16 ( serialData, offset );
            offset += 2;
            ToneEnd = BitConverter.ToUInt16 ( serialData, offset );
            offset += 2;
            TX_Level = BitConverter.ToUInt16 ( serialData, offset );
            offset += 2;

         }
         catch ( System.Exception )
         {
            // The original exception is not kept as the inner exception, so its cause and stack
            // are lost. A buffer shorter than offset plus 8 ends up here.
            throw new InvalidMessageException ( string.Format ( "Invalid Set Analyzer TX Paramerts format - length={0}", MessageBodyLength ) );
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

         sb.AppendFormat ( "\r    Chirp Length: {0}\r\n", ChirpLength );
         sb.AppendFormat ( "    Tone Start:   {0}\r\n", ToneStart );
         sb.AppendFormat ( "    Tone End:     {0}\r\n", ToneEnd );
         sb.AppendFormat ( "    TX Level:     {0}\r\n\r\n", TX_Level );
         
         return sb.ToString ( );
      }  // end ToString

      /// <summary>
      /// Create a serial form of the class that is in the form of the Host to MAC message structure
      /// </summary>
      /// <param name="headerStream">Memory stream into which the header is written</param>
      /// <param name="messageStream">Memory stream into which the message is written</param>
      /// <returns>Number of bytes written to the stream</returns>
      public override int MakeMessage ( System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream )
      {
         int length = 0;

	     //make base message header
	     base.MakeMessage(headerStream, messageStream);

         //write ext data header

         messageStream.Write ( BitConverter.GetBytes ( ChirpLength ), 0, 2 );
         // There is no check that ToneStart is at most ToneEnd; any pair is written as given.
         messageStream.Write(BitConverter.GetBytes(ToneStart), 0, 2);
       
        messageStream.Write(BitConverter.GetBytes(ToneEnd), 0, 2);

         messageStream.Write ( BitConverter.GetBytes ( TX_Level ), 0, 2 );
         // Fixed at 8 for the four UInt16 fields, excluding the base header bytes.
         length = 8;

         return length;
      }  // end MakeMessage

      #endregion

   }  // end class Set_Analyzer_TX_Parameters
} // end namespace
