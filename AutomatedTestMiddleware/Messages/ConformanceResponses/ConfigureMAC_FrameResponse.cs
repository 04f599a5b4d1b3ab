/*
 * Response to the Configure_MAC_Frame conformance command. Both constructors give it that
 * command's id, and the second also fills it from received bytes.
 */
using System;
using global::AutomatedTestMiddleware.Messages.ConformanceCommands;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    /// <summary>
    /// The DC's text telling the MAC frame configured.
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class ConfigureMAC_FrameResponse : ConformanceResponseBaseMessage
    {
        public ConfigureMAC_FrameResponse()
            : base(ConformanceCommandId.Configure_MAC_Frame)
        {
        }

        public ConfigureMAC_FrameResponse(byte[] serialData, int offset)
            : this()
        {
            // Runs after this() has set the id, so parsing starts on a message that already
            // carries its command id.
            ReadMessage(serialData, offset);
        }
    }
}
