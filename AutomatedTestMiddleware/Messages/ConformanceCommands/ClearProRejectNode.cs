/*
 * Defines the request that carries the Clear_Pro_Reject_Node conformance command id, with
 * constructors that parse it from a byte buffer through ReadMessage.
 */
namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    using ApplicationSuiteLibrary;
    using PLC_Attributes;
    using PLC_Host_Message_Library;
    using PLC_Message_Library;

    [Message("DC", "Host", "Prime")]
    [MiddleWare(MiddlewareDevices.PCPRIME_DEVICE, MessageType.Request, 5406)]
    public class ClearProRejectNode : ConformanceCommandBaseMessage
    {
        public ClearProRejectNode()
            : base(ConformanceCommandId.Clear_Pro_Reject_Node)
        {
        }
        /// <summary>
        /// Parses from serialData at offset but drops the end position ReadMessage returns, so a
        /// caller cannot continue parsing from here.
        /// </summary>
        public ClearProRejectNode(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Writes the position ReadMessage returns back into offset, so consecutive messages can be
        /// read from one buffer.
        /// </summary>
        public ClearProRejectNode(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }
    }
}
