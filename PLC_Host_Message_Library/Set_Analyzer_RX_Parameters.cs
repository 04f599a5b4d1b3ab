/*
 * Carries the channel analyzer's receiver settings as a Set_Information message whose information
 * part is four bytes. The constructor fixes the body length, information length and Type, and the
 * byte-array constructor goes through it before parsing. ReadMessage and MakeMessage handle only
 * the four bytes that follow what Set_Information itself reads or writes.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Set Info of the channel analyzer's receiver: [AGC u8][gain u8][capture mode u16].
    /// </summary>
    [MessageAttribute("PLC", "Host", new String[] { "Analyzer" })]
    public class Set_Analyzer_RX_Parameters : Set_Information
    {
        [MessageData]
        public AGC AGC { get; set; }
        [MessageData]
        public byte GainValue { get; set; }
        [MessageData]
        public Analzer_Capture_Mode CaptureMode { get; set; }

        public Set_Analyzer_RX_Parameters()
        {
            // Set here, so both the plain and the reading constructor have them before ReadMessage
            // runs.
            MessageBodyLength = 12;
            InformationLength = 4;
            Type = Set_Info_TLV_Id.Analyzer_RX_Parameters;
        }

        public Set_Analyzer_RX_Parameters(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            AGC = (AGC)serialData[offset];
            GainValue = serialData[offset + 1];
            CaptureMode = (Analzer_Capture_Mode)BitConverter.ToUInt16(serialData, offset + 2);
            // Returns the offset past the four information bytes: AGC, gain, then the u16 capture
            // mode.
            return offset + 4;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // The base writes first so its fields come before these four bytes; its return value
            // is not used, and the result is the fixed 8 below.
            base.MakeMessage(headerStream, messageStream);
            messageStream.WriteByte((byte)AGC);
            messageStream.WriteByte(GainValue);
            messageStream.Write(BitConverter.GetBytes((ushort)CaptureMode), 0, 2);
            return 8;
        }

        public override string ToString()
        {
            return base.ToString() + string.Format("\r     AGC:\t\t{0}\r     Gain:\t\t{1}\r     Capture Mode:\t{2}\r", Print.Enum(AGC), GainValue, Print.Enum(CaptureMode));
        }
    }
}
