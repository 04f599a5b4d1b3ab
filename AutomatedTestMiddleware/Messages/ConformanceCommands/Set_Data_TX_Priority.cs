/*
 * Builds and parses the Set_Data_TX_Priority conformance command, which carries a 32-bit priority
 * followed by a 32-bit handle after the base part. Both values go through Function.SwapBytes on
 * write and again on read, so a value written by MakeMessage reads back unchanged through
 * ReadMessage. The two fields must stay in this order on both sides, because neither one carries a
 * tag or a length.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Command, (UInt16)ConformanceCommandId.Set_Data_TX_Priority)]
    public class Set_Data_TX_Priority : ConformanceCommandBaseMessage
    {
        // Variables
        private UInt32 priority;
        private UInt32 handle;

        [MessageDataAttribute]
        public UInt32 Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        [MessageDataAttribute]
        public UInt32 Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public Set_Data_TX_Priority()
            : base(ConformanceCommandId.Set_Data_TX_Priority)
        {
            // total the length of the message
            TotalMessageLength = 9;
        }

        public Set_Data_TX_Priority(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public Set_Data_TX_Priority(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // Swap bytes on read as MakeMessage swaps on write, so parsing and building are
            // mirror images.
            Priority = Function.SwapBytes(BitConverter.ToUInt32(serialData, offset));
            offset += 4;
            // BitConverter.ToUInt32 needs four bytes starting at offset, so a buffer that ends
            // early throws instead of yielding a partial value.
            Handle = Function.SwapBytes(BitConverter.ToUInt32(serialData, offset));
            offset += 4;

            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            // Each field adds 4 to the base count, so the return value is the number of bytes this
            // call appended to ms.
            Int32 count = base.MakeMessage(ms);
            UInt32 temp32 = Function.SwapBytes(Priority);
            ms.Write(BitConverter.GetBytes(temp32), 0, 4);
            count += 4;

            temp32 = Function.SwapBytes(Handle);
            ms.Write(BitConverter.GetBytes(temp32), 0, 4);
            count += 4;

            return count;
        }

        public override string ToString()
        {
            StringBuilder objString = new StringBuilder();

            objString.Append(base.ToString());
            objString.AppendFormat("     ServiceNodeCount:\t0x{0}\r", Priority);
            objString.AppendFormat("     RetryTimeOutSeconds:\t0x{0}\r", Handle);

            return objString.ToString();
        }
    }
}
