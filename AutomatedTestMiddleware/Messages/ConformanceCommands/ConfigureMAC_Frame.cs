/*
 * Builds and parses the Configure_MAC_Frame conformance command, whose payload after the base part
 * is one flag byte followed by a 16-bit CFP length. MakeMessage writes the base part, then the
 * flag, then the byte-swapped length. ReadMessage consumes the same layout in the same order and
 * returns the offset just past it. The ref-offset constructor passes that end offset back to the
 * caller, so several messages can be read one after another from a single buffer.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Command, (UInt16)ConformanceCommandId.Configure_MAC_Frame)]
    public class ConfigureMAC_Frame : ConformanceCommandBaseMessage
    {
        #region Variables
        // Variables
        private Byte flag;
        private UInt16 cfpLength;

        [MessageDataAttribute]
        public byte Flag
        {
            get { return flag; }
            set { flag = value; }
        }

        [MessageDataAttribute]
        public UInt16 CfpLength
        {
            get { return cfpLength; }
            set { cfpLength = value; }
        }
        #endregion Variables

        public ConfigureMAC_Frame()
            : base(ConformanceCommandId.Configure_MAC_Frame)
        {
            // total the length of the message
            TotalMessageLength = 4;
        }

        public ConfigureMAC_Frame(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public ConfigureMAC_Frame(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            Flag = serialData[offset++];
            // Swapped after reading to match the byte order that MakeMessage writes.
            CfpLength = Function.SwapBytes(BitConverter.ToUInt16(serialData, offset));
            offset+=2;

            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            // count starts from whatever the base wrote and then gains 1 for the flag and 2 for
            // the length, so the return value is the number of bytes this call added to ms.
            Int32 count = base.MakeMessage(ms);
            ms.WriteByte(Flag);
            count++;
            UInt16 temp16 = Function.SwapBytes(CfpLength);
            ms.Write(BitConverter.GetBytes(temp16), 0, 2);
            count += 2;            

            return count;
        }

        public override string ToString()
        {
            StringBuilder objString = new StringBuilder();

            objString.Append(base.ToString());
            objString.AppendFormat("     Flag:\t\t0x{0:X2}\r", Flag);
            objString.AppendFormat("     Cfp Length:\t{0}\r", CfpLength);

            return objString.ToString();
        }
    }
}
