/*
 * Builds and parses the host's request that starts the channel analyzer's waveform output, a
 * header-only message with a zero-length body. The parameterless constructor fills the header for
 * sending, and MakeMessage writes only the base header. ReadMessage parses a received header and
 * wraps any failure in InvalidMessageException naming the id and length. RegisterMessage and
 * CreateMessage let the message factory decode frames with this id.
 */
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
    /// Host-originated diagnostic message with id 177 (DiagMessageId.ChannelAnalyzerStartWaveForm)
    /// and an empty body: the channel analyzer starts sending the waveform flashed to it, until a
    /// Diagnositc_Stop_Waveform.
    /// </summary>
    [MessageAttribute("Diagnostic", "Host")]
    public class Diagnositc_Start_Waveform : BaseMessage, iMessageFactory
    {
        public Diagnositc_Start_Waveform()
        {
            Id = (uint)DiagMessageId.ChannelAnalyzerStartWaveForm;
            Origin = PLC_Message_Library.Origin.Host;
            Reply = 0;
            MessageBodyLength = 0;
        }

        public Diagnositc_Start_Waveform(byte[] dataArray, int offset)
        {
            // Set before reading, so the exception text in ReadMessage reports a length even when
            // the base read throws.
            MessageBodyLength = 0;

            ReadMessage(dataArray, offset);
        }

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);
            }
            catch (Exception e)
            {
				throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }

            return offset;
        }

        public override int MakeMessage(System.IO.MemoryStream ms)
        {
            try
            {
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
            // Id is narrowed through int to DiagMessageId so that Print.Enum prints the enum name
            // rather than the bare number; the line ends with a carriage return only.
            output.AppendFormat("{0}.Channel Analyzer Start Waveform\r",
                Print.Enum((DiagMessageId)(int)Id));

            return output.ToString();
        }

        // Required by Interface iMessageFactory
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Called on the registered instance, and returns a new message parsed from serialData
            // at offset, leaving the registered instance unchanged.
            return new Diagnositc_Start_Waveform(serialData, offset);
        }
        // Required by Interface iMessageFactory
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The id goes in the upper 32 bits of the key and the lower 32 bits stay zero; for
            // example, id 177 gives 177 << 32 = 760209211392.
            UInt64 key = (UInt64)Id << 32;

            KeyValuePair<UInt64, iMessageFactory>[] RegistryKey =
            {
                new KeyValuePair<UInt64,iMessageFactory>(key, this)
            };
            return RegistryKey;
        }
    }//End of class Diagnositc_Start_Waveform
}
