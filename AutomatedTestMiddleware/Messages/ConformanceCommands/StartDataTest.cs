/*
 * Builds and parses the Start_Data_Test conformance command. After the base part come a 32-bit
 * service node count, a 32-bit retry timeout in seconds, and a ModScheme block handled by
 * ByteArray. The two integers are byte-swapped in the same way on write and read, while the block
 * is handed to ByteArray's own ReadMessage and MakeMessage. ModScheme is created in the
 * constructor, so the parsing constructors can fill it in place.
 */
using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Command, (UInt16)ConformanceCommandId.Start_Data_Test)]
    public class StartDataTest : ConformanceCommandBaseMessage
    {
        // Variables
        private UInt32 serviceNodeCount;
        private UInt32 retryTimeOutSeconds;
        private ByteArray modScheme;

        [MessageDataAttribute]
        public UInt32 ServiceNodeCount
        {
            get { return serviceNodeCount; }
            set { serviceNodeCount = value; }
        }
        [MessageDataAttribute]
        public UInt32 RetryTimeOutSeconds
        {
            get { return retryTimeOutSeconds; }
            set { retryTimeOutSeconds = value; }
        }
        [MessageDataAttribute]
        public ByteArray ModScheme
        {
            get { return modScheme; }
            set { modScheme = value; }
        }

        public StartDataTest()
            : base(ConformanceCommandId.Start_Data_Test)
        {
            // total the length of the message
            TotalMessageLength = 21;
            // Created before any parse, because ReadMessage calls into ModScheme directly.
            ModScheme = new ByteArray(12);
        }

        public StartDataTest(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public StartDataTest(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            ServiceNodeCount = Function.SwapBytes(BitConverter.ToUInt32(serialData, offset));
            offset += 4;
            RetryTimeOutSeconds = Function.SwapBytes(BitConverter.ToUInt32(serialData, offset));
            offset += 4;

            // ByteArray returns its own end offset, and that becomes this message's end offset.
            offset = ModScheme.ReadMessage(serialData, offset);

            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            Int32 count = base.MakeMessage(ms);
            UInt32 temp32 = Function.SwapBytes(ServiceNodeCount);
            ms.Write(BitConverter.GetBytes(temp32), 0, 4);
            count += 4;

            temp32 = Function.SwapBytes(RetryTimeOutSeconds);
            ms.Write(BitConverter.GetBytes(temp32), 0, 4);
            count += 4;

            ModScheme.MakeMessage(ms);
            // The count adds ModScheme.Length rather than a value returned by MakeMessage, so it
            // is right only while ModScheme writes exactly Length bytes.
            count += ModScheme.Length;

            return count;
        }

        public override string ToString()
        {
            StringBuilder objString = new StringBuilder();

            objString.Append(base.ToString());
            objString.AppendFormat("     Service Node Exp_Prec_GMK_Time:\t0x{0}\r", ServiceNodeCount);
            objString.AppendFormat("     Retry TimeOut Seconds:\t0x{0}\r", RetryTimeOutSeconds);
            objString.AppendFormat("     Mod Scheme:\t\t{0}\r", ModScheme.ToString());

            return objString.ToString();
        }
    }
}
