/*
 * Builds and parses the PRM_Config_Reject_Request conformance command, whose only payload after
 * the base part is a single flag byte. ReadMessage and MakeMessage handle that byte at the same
 * position, and ToString appends it in hex after the base text.
 */
using System;
using System.IO;
using PLC_Attributes;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Command, (UInt16)ConformanceCommandId.PRM_Config_Reject_Request)]
    public class PRM_ConfigRejectRequest : ConformanceCommandBaseMessage
    {
        // Variables
        private Byte flag;

        [MessageDataAttribute]
        public byte Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        public PRM_ConfigRejectRequest()
            : base(ConformanceCommandId.PRM_Config_Reject_Request)
        {
            // total the length of the message
            TotalMessageLength = 2;
        }

        public PRM_ConfigRejectRequest(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public PRM_ConfigRejectRequest(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // There is no bounds check here, so an offset at the end of serialData throws
            // IndexOutOfRangeException.
            Flag = serialData[offset++];

            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            // Returns the base count plus 1 for the flag byte, which is the number of bytes
            // appended to ms.
            Int32 count = base.MakeMessage(ms);
            ms.WriteByte(Flag);
            count++;
            return count;
        }

        public override string ToString()
        {
            StringBuilder objString = new StringBuilder();

            objString.Append(base.ToString());
            objString.AppendFormat("     Flag:\t0x{0:X2}\r", Flag);

            return objString.ToString();
        }
    }
}
