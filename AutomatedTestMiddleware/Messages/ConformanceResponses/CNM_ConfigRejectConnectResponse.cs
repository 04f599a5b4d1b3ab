/*
 * Parses the reply to the CNM_Config_Reject_Connection command. The base class keeps the body
 * text, and Status is set to STATUS_OK whatever that text says.
 */
using System;
using System.Linq;
using System.Text;
using ApplicationSuiteLibrary;
using AutomatedTestMiddleware.Messages.ConformanceCommands;
using System.IO;
using PLC_Attributes;
using PLC_Message_Library;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    [MiddleWareAttribute(MiddlewareDevices.kPrimeMiddleware, MessageType.LOG_MSG_TYPE_SENT, 9505)]
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class CNM_ConfigRejectConnectResponse:ConformanceResponseBaseMessage
    {
        private StatusCode _Status;

        [MessageDataAttribute]
        public StatusCode Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public CNM_ConfigRejectConnectResponse()
            : base(ConformanceCommandId.CNM_Config_Reject_Connection)
        {
            // Stores a length of 1, so MessageBodyLength is 0 until ReadMessage reads the frame's
            // length; response keys leave the length out, so this does not change the registration
            // key.
            TotalMessageLength = 1;
        }

        public CNM_ConfigRejectConnectResponse(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }

        public CNM_ConfigRejectConnectResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // Status does not depend on the body, so every parsed reply reports STATUS_OK.
            Status = StatusCode.STATUS_OK;

            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            //this should not be called
            return 0;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(base.ToString());
            // Adds a Status line after the base lines that name the command and give the message
            // text.
            sb.AppendFormat("     Status: \t{0}\r", ApplicationSuiteLibrary.Print.Enum(Status));

            return sb.ToString();
        }
    }
}
