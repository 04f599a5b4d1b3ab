/*
 * Conformance command with no body, keyed by Get_Pro_Reject_Node. The byte-array constructors
 * chain to the parameterless one, so Id is set before ReadMessage replaces Id and length with the
 * values in the frame.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace AutomatedTestMiddleware.Messages.ConformanceCommands
{
    [MiddleWareAttribute(MiddlewareDevices.kPrimeMiddleware, MessageType.LOG_MSG_TYPE_RCV, 5408)]
    [MessageAttribute("DC", "Host", new string[] { "Prime" })]
    public class GetProRejectNode :ConformanceCommandBaseMessage
    {
        public GetProRejectNode()
            : base(ConformanceCommandId.Get_Pro_Reject_Node)
        {
        }

        public GetProRejectNode(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }

        public GetProRejectNode(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }
    }
}
