/*
 * Builds and parses a conformance command that carries one 32-bit connection handle, written
 * byte-swapped after the base message fields.
 */
using System;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    #region Close_Unicast_Connection
    [MiddleWareAttribute(
    MiddlewareDevices.FLASH_Test_Bench,
    MessageType.Command,
    (int)ConformanceCommandId.Close_Unicast_Connection)]
    [MessageAttribute("DC", "Host", "Prime")]
    public class CloseUnicastConnection : ConformanceCommandBaseMessage
    {
        int handle;
        [MessageData()]
        public int Handle
        {
            get { return handle; }
            set { handle = value; }
        }

        public CloseUnicastConnection()
            : base(ConformanceCommandId.Close_Unicast_Connection)
        {
            TotalMessageLength = 5;
        }

        public CloseUnicastConnection(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }
        /// <summary>
        /// This overload writes the end offset back to the caller, so several messages can be
        /// parsed from one buffer in turn; the overload above discards it.
        /// </summary>
        public CloseUnicastConnection(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }
        /// <summary>
        /// Reads the base fields first, then returns the offset just past the 4-byte handle.
        /// </summary>
        public override Int32 ReadMessage(Byte[] serialData, Int32 offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // The handle is byte swapped back from network order, matching MakeMessage.
            Handle = Function.SwapBytes(BitConverter.ToInt32(serialData, offset));
            offset += sizeof(UInt32);

            return offset;
        }
        public override Int32 MakeMessage(MemoryStream ms)
        {
            // retVal counts the bytes written: the base part plus 4 for the handle.
            Int32 retVal = base.MakeMessage(ms);

            // byte swap the handle for the network
            int handle = Function.SwapBytes(Handle);
            ms.Write(BitConverter.GetBytes(handle), 0, sizeof(UInt32));
            retVal += sizeof(UInt32);


            return retVal;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     RetryTimeOutSeconds:\t{0}\r", Handle);
            return sb.ToString();
        }
    }







    #endregion


}
