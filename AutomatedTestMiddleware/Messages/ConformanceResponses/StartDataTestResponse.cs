/*
 * Models the response to the Start_Data_Test conformance command. Status is worked out from the
 * SplitMessageArray left after base parsing, not from a status byte. MakeMessage writes nothing.
 * ToString appends the derived status to the base description, and the ref constructor returns the
 * end offset for sequential parsing.
 */
using System.IO;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    using System;
    using global::AutomatedTestMiddleware.Messages.ConformanceCommands;
    using ApplicationSuiteLibrary;
    using PLC_Attributes;
    using PLC_Host_Message_Library;
    using PLC_Message_Library;
    using System.Text;

    [Message("DC", "Device", "Prime")]
    [MiddleWare(MiddlewareDevices.PCPRIME_DEVICE, MessageType.Response, 9509)]
    public class StartDataTestResponse : ConformanceResponseBaseMessage
    {
        #region Fields (1)

        StatusCode status;

        #endregion Fields (1)

        #region Properties (1)

        [MessageData()]
        public StatusCode Status
        {
            get { return status; }
            set { status = value; }
        }

        #endregion Properties (1)

        #region Constructors (3)

        public StartDataTestResponse()
            : base(ConformanceCommandId.Start_Data_Test)
        {
            TotalMessageLength = 1;
        }

        public StartDataTestResponse(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public StartDataTestResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        #endregion Constructors (3)

        #region Methods (3)

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // Base parsing runs before the check below reads SplitMessageArray.
            offset = base.ReadMessage(serialData, offset);

            // Default when there is no Status 
            Status = StatusCode.SUCCESS;

            // If there is a statuscode available
            if (SplitMessageArray != null && SplitMessageArray.Length > 1
                && SplitMessageArray[0].CompareTo("Request") != 0)
            {
                // Reached only when there are at least two parts and the first is not equal to
                // "Request". For example, ["Request","x"] stays SUCCESS and ["Fail","x"] becomes
                // ERROR. A null array or a single part also stays SUCCESS.
                Status = StatusCode.ERROR;
            }

            // The offset is returned as the base reader left it, because the status check consumes
            // no bytes.
            return offset;
        }

        /// <summary>
        /// Writes nothing to ms and reports zero bytes.
        /// </summary>
        public override int MakeMessage(MemoryStream ms)
        {
            return default(int);
        }

        public override string ToString()
        {
            var buffer = new StringBuilder();
            buffer.Append(base.ToString());
            buffer.AppendFormat("     Status: \t{0}\r", Print.Enum(Status));
            return buffer.ToString();
        }

        #endregion Methods (3)
    }
}
