/*
 * Defines one entry of a Get Info response that carries four 16-bit values: chirp length, tone
 * start, tone end and transmit level. It extends Get_Info_Response, which reads or writes its own
 * part first; the four values then follow in that fixed order. Its text form appends these values
 * after the base class's text.
 */
using System;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host", "Analyzer")]
    public class Get_Analyzer_TX_Parameters : Get_Info_Response
    {
        #region Fields

        UInt16 chirpLength;
        UInt16 toneStart;
        UInt16 toneEnd;
        UInt16 txLevel;
        #endregion //END:: Fields

        #region Properties

        [MessageData]
        public UInt16 ChirpLength { set { this.chirpLength = value; } get { return this.chirpLength; } }

        [MessageData]
        public UInt16 ToneStart { set { this.toneStart = value; } get { return this.toneStart; } }

        [MessageData]
        public UInt16 ToneEnd { set { this.toneEnd = value; } get { return this.toneEnd; } }

        [MessageData]
        public UInt16 TX_Level { set { this.txLevel = value; } get { return this.txLevel; } }

        #endregion //END:: Properties


        #region Construction
        public Get_Analyzer_TX_Parameters()
        {
            this.MessageBodyLength = 16;
            // TLV_Length 8 matches the four UInt16 values, two bytes each, that this class adds
            // after the base part.
            this.TLV_Length = 8;
            this.Type = Get_Info_TLV_Id.Analyzer_TX_Parameters;
        }

        public Get_Analyzer_TX_Parameters(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion // END:: Construction

        #region Host Base Message Interface

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base part is consumed first, and the offset it returns marks where the chirp
                // length begins.
                offset = base.ReadMessage(serialData, offset);
                this.ChirpLength = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                this.ToneStart = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                this.ToneEnd = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                this.TX_Level = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
            }
            catch (Exception)
            {
                // Any read failure, such as a buffer that ends before the fourth value, is
                // reported with the current body length.
                throw new InvalidMessageException(String.Format("Invalid Set Analyzer TX Paramerts format - length={0}", this.MessageBodyLength));
            }
            return (offset);
        }

        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.Append(base.ToString());
            // The leading \r separates these lines from the base class's text.
            ret.AppendFormat("\r   Chirp Length: {0}\r\n", this.ChirpLength);
            ret.AppendFormat("   Tone Start:   {0}\r\n", this.ToneStart);
            ret.AppendFormat("   Tone End:     {0}\r\n", this.ToneEnd);
            ret.AppendFormat("   TX Level:     {0}\r\n\r\n", this.TX_Level);

            return (ret.ToString());
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int length = 0;
            // The base class writes its part into the streams first, so the four values land after
            // it; its return value is not added to the length reported here.
            base.MakeMessage(headerStream, messageStream);
            
            messageStream.Write(BitConverter.GetBytes(ChirpLength), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes(ToneStart), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes(ToneEnd), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes(TX_Level), 0, sizeof(UInt16));

            // 2 * sizeof(UInt32) is 8, the byte count of the four UInt16 values written above, and
            // that is all this method reports.
            length += 2 * sizeof(UInt32);

            return (length);
        }
        #endregion // END:: Host Base Message Interface
    }
}
