/*
 * Declares the reply to the sniffer command, using Status_Reply for everything except its message
 * id.
 */
using System;
using AutomatedTestMiddleware.Messages.ConformanceResponses;
using PLC_Attributes;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages
{
    /// <summary>
    /// Reply to SnifferCommand.
    /// </summary>
    [MessageAttribute(Type = "SNIFFER", Source = "Host")]
    [MiddleWareAttribute(MessageType.CC_Reply, 0x3005, MiddlewareDevices.NC_QCA7420,  MiddlewareDevices.MicrochipGUIBridge)]
    public class WireSharkReply : Status_Reply
    {
        /// <summary>
        /// Id is assigned after the base constructor runs, so it overrides any base value with the
        /// 0x3005 given in the attribute.
        /// </summary>
        public WireSharkReply() : base() { Id = 0x3005; }
    }

   

}
