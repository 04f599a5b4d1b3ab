/*
 * Represents the device's reply to Close_Multicast_Connection. ReadMessage lets the base consume
 * its part and sets Status to SUCCESS by default. It changes Status to FAILED only when the
 * base-filled SplitMessageArray has at least two entries and the first one is "Failed".
 * MakeMessage writes nothing and returns 0, and ToString prints the base text plus the status.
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
    [MiddleWareAttribute(MiddlewareDevices.PrimeIDA, MessageType.Response, (UInt16)ConformanceResponseId.Close_Multicast_Connection)]
    public class CloseMultiCastConnectionResponse : ConformanceResponseBaseMessage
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

        public CloseMultiCastConnectionResponse()
            : base(ConformanceCommandId.Close_Multicast_Connection)
        {
            // total the length of the message
            TotalMessageLength = 1;
        }

        public CloseMultiCastConnectionResponse(Byte[] serialData, Int32 offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public CloseMultiCastConnectionResponse(Byte[] serialData, ref Int32 offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            Status = StatusCode.SUCCESS;

            // A null array or a single entry leaves SUCCESS in place. For example, {"Failed", "x"}
            // gives FAILED, but {"Failed"} gives SUCCESS.
            if (SplitMessageArray != null && SplitMessageArray.Length > 1)
            {
                // CompareTo is a culture-aware, case-sensitive comparison, so "failed" or "Failed
                // " with a trailing space does not match.
                if (SplitMessageArray[0].CompareTo("Failed") == 0)
                {
                    Status = StatusCode.FAILED;
                }
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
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
