using System;
using System.Collections.Generic;
using System.Text;
using PLC_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using System.IO;


namespace System_GUI
{
    /// <summary>
    /// Host-originated diagnostic message with id 178 and an empty body, so it consists of the
    /// header only.
    /// </summary>
    [MessageAttribute("Diagnostic", "Host")]
    public class Diagnositc_Stop_Waveform : BaseMessage, iMessageFactory
    {
        /// <summary>
        /// Default constructor for a Diagnositc_Stop_Waveform
        /// </summary>
        public Diagnositc_Stop_Waveform()
        {
            Id = 178;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = 0;
            MessageBodyLength = 0;
        }

        /// <summary>
        /// Constructor for received Diagnositc_Stop_Waveform
        /// </summary>
        /// <param name="dataArray">byte array of received serial data</param>
        /// <param name="offset">offset index where messsage starts in byte array</param>
        public Diagnositc_Stop_Waveform(byte[] dataArray, int offset)
        {
            // The body length is set before parsing, so an error message built from a failed parse
            // still reports the expected length.
            MessageBodyLength = 0;

            ReadMessage(dataArray, offset);
        }


        /// <summary>
        /// Parses a serial data buffer into message properties 
        /// </summary>
        /// <param name="dataArray">byte array of received serial data</param>
        /// <param name="offset">offset index where message starts in byte array</param>
        /// <returns></returns>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // Only the header is read; any failure there is wrapped in an
                // InvalidMessageException that carries the id and length.
                offset = base.ReadMessage(dataArray, offset);
            }
            catch (Exception e)
            {
				throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }

            return offset;
        }


        /// <summary>
        /// Constructs serial data message buffer (byte array) from message properties
        /// </summary>
        /// <returns>byte array containg serial data buffer</returns>
        public override int MakeMessage(System.IO.MemoryStream ms)
        {
            try
            {
                // Only the header is written, because the body length is 0.
                int retVal = base.MakeMessage(ms);//make the header
            }
            catch
            {
				throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }
            return TotalMessageLength;
        }


        public override string ToString()
        {
            StringBuilder output = new StringBuilder();
            // Prints the id as a DiagMessageId name.
            output.AppendFormat("{0}.Channel Analyzer Data Request\r",
                Print.Enum((DiagMessageId)(int)Id));

            return output.ToString();
        }

        // Required by Interface iMessageFactory
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new Diagnositc_Stop_Waveform(serialData, offset);
        }
        // Required by Interface iMessageFactory
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The registry key keeps the message id in the upper 32 bits and leaves the lower 32
            // bits zero; for id 178 the key is 0x000000B2_00000000.
            UInt64 key = (UInt64)Id << 32;

            KeyValuePair<UInt64, iMessageFactory>[] RegistryKey =
            {
                new KeyValuePair<UInt64,iMessageFactory>(key, this)
            };
            return RegistryKey;
        }
    }//End of class Diagnositc_Stop_Waveform
}
