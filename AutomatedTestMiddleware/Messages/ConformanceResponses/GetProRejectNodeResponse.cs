/*
 * Response to the Get_Pro_Reject_Node conformance command. Both constructors give it that
 * command's id, and the second also parses received bytes.
 */
using System;
using global::AutomatedTestMiddleware.Messages.ConformanceCommands;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    /// <summary>
    /// The DC's text telling the pro reject node.
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class GetProRejectNodeResponse : ConformanceResponseBaseMessage
    {
        public GetProRejectNodeResponse()
            : base(ConformanceCommandId.Get_Pro_Reject_Node)
        {
        }

        public GetProRejectNodeResponse(byte[] serialData, int offset)
            : this()
        {
            // The id is already set by this() before serialData is read from offset.
            ReadMessage(serialData, offset);
        }
    }
}
