/*
 * Response to the Show_Multicast_Connections conformance command. Both constructors give it that
 * id, and the second also parses a received frame.
 */
using System;
using global::AutomatedTestMiddleware.Messages.ConformanceCommands;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    /// <summary>
    /// The DC's text telling the multicast connection shown.
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class ShowMulticastConnectionResponse : ConformanceResponseBaseMessage
    {
        // The command id is plural while the class name is singular; the id, not the class name,
        // is what the message carries.
        public ShowMulticastConnectionResponse()
            : base(ConformanceCommandId.Show_Multicast_Connections)
        {
        }

        public ShowMulticastConnectionResponse(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }
    }
}
