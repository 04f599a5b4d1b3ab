/*
 * Represents the device's reply to PRM_Config_Reject_Request and is registered under that same
 * command id. ReadMessage lets the base parse its part and then sets Status to SUCCESS without
 * reading any further bytes. MakeMessage writes nothing and returns 0. ToString appends the status
 * to the base text, so the printed status carries nothing from the wire.
 */
using System;
using System.IO;
using PLC_Attributes;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using AutomatedTestMiddleware.Messages.ConformanceCommands;
using ConformanceResponseId = AutomatedTestMiddleware.Messages.ConformanceCommands.ConformanceCommandId;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    [MessageAttribute("DC", "Device", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Response, (UInt16)ConformanceResponseId.PRM_Config_Reject_Request)]
    public class PRM_ConfigRejectResponse : ConformanceResponseBaseMessage
    {
        #region Variable
        // Variables
        private StatusCode status;

        [MessageDataAttribute]
        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        #endregion Variables

        public PRM_ConfigRejectResponse()
            : base(ConformanceCommandId.PRM_Config_Reject_Request)
        {
            // total the length of the message
            TotalMessageLength = 1;
        }

        public PRM_ConfigRejectResponse(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public PRM_ConfigRejectResponse(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            // Status here never depends on SplitMessageArray, unlike
            // CloseMultiCastConnectionResponse.
            Status = StatusCode.SUCCESS;
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            // Returning 0 reports that nothing was written to ms.
            return 0;
        }

        public override string ToString()
        {
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            sb.Append(base.ToString());
            sb.AppendFormat("     Status: \t{0}\r", Print.Enum(Status));

            return sb.ToString();
        }
    }
}
