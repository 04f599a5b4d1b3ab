/*
 * Represents the conformance command that asks for multicast connection details for one LCID,
 * registered as request 5390 for TestDC. Serialization builds on ConformanceCommandBaseMessage.
 * MakeMessage lets the base write its part first and then appends the 4-byte LCID, and ReadMessage
 * reads in that same order, so the base fields and the LCID sit in the same positions both ways.
 */
using System;
using System.Linq;
using System.Text;

using PLC_Message_Library;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", new string[] { "Prime" })]
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.TestDC, PLC_Attributes.MessageType.Request, 5390)]
    public class ShowMulticastConnection : ConformanceCommandBaseMessage
    {
        [MessageDataAttribute]
        public int LCID { get; set; }

        public ShowMulticastConnection() 
            : base(ConformanceCommandId.Show_Multicast_Connections)
        {
            TotalMessageLength = 5;
        }

        // Parses from serialData starting at offset but discards the offset reached, unlike the
        // ref overload below.
        public ShowMulticastConnection(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public ShowMulticastConnection(byte[] serialData, ref int offset)
            : this()
        {
            
            // Hands the offset past the LCID back to the caller, so parsing of following data can
            // continue from there.
            offset = ReadMessage(serialData, offset);
        }
       
        #region iiBaseMessage Members
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // ReadMessage swaps the LCID bytes back, matching the swap MakeMessage applies
            // before writing.
            offset = base.ReadMessage(serialData, offset);

            LCID = Function.SwapBytes(BitConverter.ToInt32(serialData, offset));
            offset += 4;

            return offset;
        }


        public override int MakeMessage(System.IO.MemoryStream ms)
        {
             // The returned length is the base's byte count plus the 4 LCID bytes.
             int length = base.MakeMessage(ms);
            int t = Function.SwapBytes(LCID);
            ms.Write(BitConverter.GetBytes(t), 0, 4);
            length += 4;

            return length;
        }
        #endregion

        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();

            buf.Append(base.ToString());
            buf.AppendFormat("     LCID:\t{0}\r", LCID);

            return buf.ToString();
        }
    }
}
