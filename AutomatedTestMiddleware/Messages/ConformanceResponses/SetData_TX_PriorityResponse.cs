/*
 * Parses the reply to the Set_Data_TX_Priority conformance command into a single status. Both data
 * constructors run the parameterless one for the command id, then call ReadMessage, which lets the
 * base class parse first and then inspects the SplitMessageArray it leaves behind. Status defaults
 * to success and changes to coordination failure when that array has more than one element and its
 * first is "Connection". MakeMessage writes no bytes, and ToString adds the status line to the
 * base text.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using AutomatedTestMiddleware.Messages.ConformanceCommands;
using ApplicationSuiteLibrary;
using AutomatedTestMiddleware.Messages;
using PLC_Attributes;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    [MessageAttribute("DC", "Device", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.EthernetPLCModem, MessageType.CC_Reply, 0x2504)]
    public class SetData_TX_PriorityResponse : ConformanceResponseBaseMessage
    {
        public SetData_TX_PriorityResponse() : base(ConformanceCommandId.Set_Data_TX_Priority) {}

        [MessageDataAttribute]
        public StatusCode Status { get; set; }

        public SetData_TX_PriorityResponse(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Hands the offset returned by ReadMessage back through ref, so the caller can continue
        /// reading from where this message ended.
        /// </summary>
        public SetData_TX_PriorityResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // Success is set first, so any reply that fails the check below, including a null
            // array, reads as success.
            this.Status = StatusCode.STATUS_SUCCESS;
            // Needs at least two elements: ["Connection"] alone stays success, while
            // ["Connection", "x"] becomes a coordination failure.
            if(this.SplitMessageArray != null && this.SplitMessageArray.Length > 1)
            {
                if(this.SplitMessageArray[0].CompareTo("Connection") == 0)
                    this.Status = StatusCode.STATUS_PLC_CM_COORDINATION_FAIL;
           }
            return offset;
        }

        /// <summary>
        /// This response writes no data.
        /// </summary>
        /// <param name="ms">buffer to receive data</param>
        /// <returns>always 0</returns>
        public override int MakeMessage(MemoryStream ms)
        {
            return 0;
        }

        /// <summary>
        /// OVERRIDDEN: String the SetData_TX_PriorityResponse object.
        /// </summary>
        /// <returns>String version of the SetData_TX_PriorityResponse</returns>
        override public string ToString()
        {
            var sb = new StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     Status: \t{0}\r", Print.Enum(this.Status));
            return sb.ToString();
        }

    }
}
