/*
 * Models the response to the Close_Unicast_Connection conformance command. Parsing defers to the
 * base reader and then sets Status to SUCCESS without reading a status byte. ToString appends that
 * status to the base text, and the ref constructor hands the end offset back for sequential
 * parsing.
 */
using System.IO;
using System.Text;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    using System;
    using global::AutomatedTestMiddleware.Messages.ConformanceCommands;
    using ApplicationSuiteLibrary;
    using PLC_Attributes;
    using PLC_Host_Message_Library;
    using PLC_Message_Library;

    [Message("DC", "Device", "Prime")]
    [MiddleWare(MiddlewareDevices.PCPRIME_DEVICE, MessageType.Response, 9500)]
    public class CloseUniCastConnectionResponse : ConformanceResponseBaseMessage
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

        public CloseUniCastConnectionResponse()
            : base(ConformanceCommandId.Close_Unicast_Connection)
        {
            // Chained constructors run this first, so the one-byte length is in place before their
            // ReadMessage call.
            TotalMessageLength = 1;
        }

        public CloseUniCastConnectionResponse(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public CloseUniCastConnectionResponse(byte[] serialData, ref int offset)
            : this()
        {
            offset = ReadMessage(serialData, offset);
        }

        #endregion Constructors (3)

        #region Methods (3)

        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The returned offset comes only from the base reader, because Status takes no bytes.
            offset = base.ReadMessage(serialData, offset);

            // Default when there is no Status 
            Status = StatusCode.SUCCESS;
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
            // Each field line is indented and tab-separated, and it ends with a bare \r rather
            // than \r\n.
            buffer.AppendFormat("     Status: \t{0}\r", Print.Enum(Status));
            return buffer.ToString();
        }

        #endregion Methods (3)
    }
}
