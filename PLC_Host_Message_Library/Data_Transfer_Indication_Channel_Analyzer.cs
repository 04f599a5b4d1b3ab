using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System.Text;
using System.IO;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// The Channel Analyzer Data Transfer.Indication message is sent from the PLC 
    /// to the Host when the mode of the PLC is set to Non-Coordinator Channel 
    /// Analyzer
    /// </summary>
    /// <code>
    /// class Sample
    /// {
    ///     Data_Transfer_Indication_Channel_Analyzer msg = new Data_Transfer_Indication_Channel_Analyzer();
    ///     msg.Mode = DataTransferMode.Data;
    ///     msg.SymbolLength = 10;
    ///     msg.SymbolNumber = 1;
    ///     msg.TotalSymbols = 1;
    ///     msg.DataPayload = new short[msg.SymbolLength];
    /// 
    ///     for(int i=0; i&lt;msg.SymbolLength;i++)
    ///     {
    ///         msg.DataPayload[i] = i;
    ///     }
    /// }
    /// </code>
    [MessageAttribute("PLC", "Device", new string[] 
        {
            "Analyzer"
        })]
    public class Data_Transfer_Indication_Channel_Analyzer : HostBaseMessage
    {

        // Body fields follow the header in this order: Mode, SymbolLength, TotalSymbols,
        // SymbolNumber (2 bytes each), then the payload. ReadMessage and MakeMessage both depend
        // on this order.
        private DataTransferMode mode;
        private ushort symbolLength = 0;
        private ushort totalSymbols = 0;
        private ushort symbolNumber = 0;
        private short[] dataPayload;

        /// <summary>
        /// The format of the MAC service data unit carried in MPDU (request primitive
        /// parameter)
        /// </summary>
        [MessageData()]
        public DataTransferMode Mode
        {
            get { return this.mode; }
            set { this.mode = value; }
        }

        /// <summary>
        /// Symbol Length.
        /// </summary>
        [MessageData()]
        public ushort SymbolLength
        {
            get { return this.symbolLength; }
            set { this.symbolLength = value; }
        }

        /// <summary>
        /// Total Symbols.
        /// </summary>
        public ushort TotalSymbols
        {
            get { return this.totalSymbols; }
            set { this.totalSymbols = value; }
        }

        /// <summary>
        /// Symbol Number.
        /// </summary>
        public ushort SymbolNumber
        {
            get { return this.symbolNumber; }
            set { this.symbolNumber = value; }
        }

        /// <summary>
        /// Data Payload Bytestream.
        /// </summary>
        public short[] DataPayload
        {
            get { return this.dataPayload; }
            set { this.dataPayload = value; }
        }

        /// <summary>
        /// Empty Constructor.
        /// Used by the <see cref="MessageAttribute"> Attribute Searches</see>.
        /// </summary>
        public Data_Transfer_Indication_Channel_Analyzer()
        {
            Id = 0;
            Origin = Origin.PLC;
            MessageBodyLength = 12; // Minimum length without dataPayload.
            // An empty array, not null, so that MakeMessage on a default-constructed message
            // writes no payload instead of failing in its foreach.
            dataPayload = new short[0];
        }

        /// <summary>
        /// Wrapper constructor to parse the serialized bytestream.
        /// </summary>
        /// <param name="serialData">well formed Data_Transfer_Indication_Channel_Analyzer bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public Data_Transfer_Indication_Channel_Analyzer(byte[] serialData, int offset)
            : this()
        {
            // this() runs first, so the defaults are in place before ReadMessage overwrites them
            // from the buffer.
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Parses the serialized data and pulls it out into a Data_Transfer_Indication_Channel_Analyzer object.
        /// </summary>
        /// <param name="serialData">well formed Data_Transfer_Indication_Channel_Analyzer bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base parse consumes the header and returns the offset where Mode starts.
                offset = base.ReadMessage(serialData, offset);


                // BitConverter uses the host byte order, and MakeMessage writes the same way, so
                // both ends must share it.
                Mode = (DataTransferMode)BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                SymbolLength = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                TotalSymbols = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                SymbolNumber = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // The payload count comes from SymbolLength, not from the bytes left in the
                // buffer. The body is 8 + 2 * SymbolLength bytes; SymbolLength 10 gives 28 bytes.
                // SymbolLength 0 gives an empty array.
                dataPayload = new short[SymbolLength];
                for (int i = 0; i < SymbolLength; i++)
                {
                    // If the buffer is shorter than SymbolLength entries, BitConverter throws here
                    // and the catch below reports it.
                    dataPayload[i] = BitConverter.ToInt16(serialData, offset);
                    offset += 2;
                }


            }
            catch (Exception er)
            {
                // Every parse failure, including a short buffer, becomes InvalidMessageException.
                // The original exception is kept as the inner one.
                throw new InvalidMessageException("ReadMessage: " + "Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength, er);
            }
            // Offset just past the last payload entry, so the caller can go on parsing from here.
            return offset;
        }

        /// <summary>
        /// Creates a human readable string of the message properties.
        /// </summary>
        public override string ToString()
        {
            // Only the header fields are printed. Payload values are left out.
            StringBuilder ret = new StringBuilder();

            ret.AppendFormat("Channel Analyzer DataTransfer.Indication: {0}\r", Print.Enum(Id));
            ret.AppendFormat("     Mode:\t\t\t{0}\r\n", Print.Enum(Mode));
            ret.AppendFormat("     Symbol Length:\t\t{0}\r\n", SymbolLength);
            ret.AppendFormat("     Total Symbols:\t\t{0}\r\n", TotalSymbols);
            ret.AppendFormat("     Symbol Number:\t\t{0}\r\n", SymbolNumber);
            return ret.ToString();
        }


        /// <summary>
        /// Serializes the Data_Transfer_Indication_Channel_Analyzer message object to an bytestream 
        /// and copies it the output MemoryStream object.
        /// </summary>
        /// <param name="headerStream">Stream for the serialized message header</param>
        /// <param name="messageStream">Passed in stream that will have the Data_Transfer_Indication_Channel_Analyzer object serialized information appended to it</param>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {

                // Write order must match ReadMessage exactly; reordering breaks the round trip.
                messageStream.Write(BitConverter.GetBytes((ushort)this.Mode), 0, 2);
                // The reader sizes the payload from SymbolLength, so keep it equal to
                // DataPayload.Length or the parsed payload will differ from what was written.
                messageStream.Write(BitConverter.GetBytes(this.SymbolLength), 0, 2);
                messageStream.Write(BitConverter.GetBytes(this.TotalSymbols), 0, 2);
                messageStream.Write(BitConverter.GetBytes(this.SymbolNumber), 0, 2);
                // A null DataPayload throws here and is reported by the catch below.
                foreach (short b in this.DataPayload)
                {
                    messageStream.Write(BitConverter.GetBytes(b), 0, 2);
                }
            }
            catch
            {
                // The bare catch keeps no inner exception, so the original cause is not carried
                // along.
                throw new InvalidMessageException("MakeMessage: " + "Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength);
            }
            // Returns the base TotalMessageLength, not a count of the bytes written above.
            return this.TotalMessageLength;
        }


    }
}
