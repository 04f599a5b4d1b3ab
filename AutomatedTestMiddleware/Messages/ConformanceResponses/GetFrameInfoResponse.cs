/*
 * Parses the Get_Frame_Info reply text into two numbers taken by position from the base class's
 * word array: the sixth word becomes Number_Of_Beacon_Slots and the thirteenth becomes CFP_Offset.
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
    [MiddleWareAttribute(MiddlewareDevices.kPrimeMiddleware, MessageType.LOG_MSG_TYPE_SENT, 9507)]
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]
    public class GetFrameInfoResponse : ConformanceResponseBaseMessage
    {
        private ushort _Number_Of_Beacon_Slots;
        [MessageDataAttribute]
        private ushort Number_Of_Beacon_Slots
        {
            get { return _Number_Of_Beacon_Slots; }
            set { _Number_Of_Beacon_Slots = value; }
        }

        private ushort _CFP_Offset;
        [MessageDataAttribute]
        private ushort CFP_Offset
        {
            get { return _CFP_Offset; }
            set { _CFP_Offset = value; }
        }

        public GetFrameInfoResponse()
            : base(ConformanceCommandId.Get_Frame_Info)
        {
            TotalMessageLength = 1;
        }

        public GetFrameInfoResponse(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }

        public GetFrameInfoResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // Both values are reset to 0 first, so a short reply leaves the missing ones at 0
            // rather than at values from an earlier read.
            Number_Of_Beacon_Slots = 0;
            CFP_Offset = 0;

            if (SplitMessageArray != null)
            {
                // Index 5 needs at least six words; with eight words only the slot count is read
                // and CFP_Offset stays 0.
                if (SplitMessageArray.Length > 5)
                {
                    // UInt16.Parse throws FormatException on a non-numeric word and
                    // OverflowException above 65535, and the exception leaves this method.
                    Number_Of_Beacon_Slots = UInt16.Parse(SplitMessageArray[5]);
                }

                // Index 12 needs at least thirteen words.
                if (SplitMessageArray.Length > 12)
                {
                    CFP_Offset = UInt16.Parse(SplitMessageArray[12]);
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
            // These lines follow the base lines that name the command and give the full reply
            // text.
            sb.AppendFormat("     Number Of Beacon Slots: \t{0}\r", Number_Of_Beacon_Slots);
            sb.AppendFormat("     CFP Offset:\t\t\t{0}\r", CFP_Offset);

            return sb.ToString();
        }
    }
}
