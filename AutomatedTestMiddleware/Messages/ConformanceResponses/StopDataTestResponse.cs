/*
 * Parses the reply to Stop_Data_Test: Status is ERROR when the reply text starts with the word Not
 * and STATUS_OK otherwise.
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
    [MiddleWareAttribute(MiddlewareDevices.kPrimeMiddleware, MessageType.LOG_MSG_TYPE_SENT, 9510)]
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class StopDataTestResponse: ConformanceResponseBaseMessage
    {
        private StatusCode _Status;

        [MessageDataAttribute]
        public StatusCode Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        public StopDataTestResponse()
            : base(ConformanceCommandId.Stop_Data_Test)
        {
            // Sets the stored length to 1, the same as the header default; ReadMessage replaces it
            // with the frame's length.
            TotalMessageLength = 1;
        }

        public StopDataTestResponse(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }

        public StopDataTestResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            Status = StatusCode.STATUS_OK;
            // Only replies of two or more words are checked, so "Not running" gives ERROR while a
            // lone "Not" stays STATUS_OK.
            if (SplitMessageArray != null && SplitMessageArray.Length > 1)
            {
                // The match is on the whole first word and is case-sensitive, so "Nothing to stop"
                // and "not running" both stay STATUS_OK.
                if (SplitMessageArray[0].CompareTo("Not") == 0)
                {
                    Status = StatusCode.ERROR;
                }
            }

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
            // Status follows the base lines with the command and the reply text.
            sb.AppendFormat("     Status: \t{0}\r", ApplicationSuiteLibrary.Print.Enum(Status));

            return sb.ToString();
        }
    }
}
