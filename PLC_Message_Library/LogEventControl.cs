using System;
using System.Collections.Generic;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /// <summary>Control the frequency and verbosity of information returned in the LogEvent message.</summary>
    [Message("Diagnostic", "Host")]
    public class LogEventControl : BaseMessage, iMessageFactory
    {
        #region Private members

        private Byte debugLevel;

        #endregion

        #region Constructor

        /// <summary>Create a LogEventControl sub-class of BaseMessage.
        /// <para>Control the logging feature which returns 128 bits of state information from the G3 stack in regular intervals.</para></summary>
        public LogEventControl()
        {
            // Shares its id with LogEvent; CreateMessage tells the two apart by body length.
            Id = (uint)MsgId.Diag_LogEvent;
            Reply = PLC_Message_Library.Reply.Diag_Message_End_Of_Sequence;
            Origin = PLC_Message_Library.Origin.Host;
            // One-byte body holding only the debug level.
            MessageBodyLength = 1;
        }

        /// <summary>Create a LogEventControl sub-class of BaseMessage.
        /// <para>Control the logging feature which returns 128 bits of state information from the G3 stack in regular intervals.</para></summary>
        /// <param name="dataArray">Buffer containing the data stream.</param>
        /// <param name="offset">Offset to the starting position of this message within the buffer.</param>
        public LogEventControl(Byte[] dataArray, Int32 offset)
        {
            // This constructor does not chain to the default one, so Id, Reply, Origin and length
            // come only from what base.ReadMessage fills in.
            ReadMessage(dataArray, offset);
        }

        #endregion

        #region Public members

        /// <summary>Method to deserialize a LogEventControl.</summary>
        /// <param name="serialData">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Offset to the last byte of the message in the byte array.</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);

            DebugLevel = serialData[offset];
            offset++;
            return offset;
        }

        /// <summary>Serializes a Log Event message.</summary>
        /// <param name="ms">MemoryStream where the message is to be serialized to.</param>
        /// <returns>Length of the serialized message = Header length + Body length.</returns>
        public override Int32 MakeMessage(MemoryStream ms)
        {
            int size = base.MakeMessage(ms);

            ms.WriteByte(DebugLevel);
            size++; // Add Byte

            return size;
        }

        /// <summary>Override that returns a String with this objects properties.</summary>
        /// <returns>String with this Log Control Event objects property values.</returns>
        public override string ToString()
        {
            return string.Format("Log Control Msg:  Debug Level= {0}\r", DebugLevel);
        }

        /// <summary>Used in test functionality - simulated a response from the G3 stack.</summary>
        /// <returns>Array of iBaseMessage containing the list of messages that will be a response to this message.</returns>
        public override iBaseMessage[] Response()
        {
            LogEvent le = new LogEvent();
            // Fixed sample payload of four 32-bit words (128 bits) so tests see a recognisable
            // pattern.
            le.LogData = new uint[4] { 0x11111111, 0x22222222, 0x33333333, 0x44444444 };
            le.EventId = 106;
            return new iBaseMessage[] { le };

        }
        #endregion

        #region Log Control properties

        /// <summary>The level to use when logging debug info.
        /// <para>Controls frequency of LogEvent exchange. Log level does not disable debugging information of mac layer,
        /// but does reduce frequency of the LogEvent so that unintended inter PPDU requests can be avoided.</para></summary>
        [MessageData]
        public Byte DebugLevel
        {
            get { return debugLevel; }
            set { debugLevel = value; }
        }

        #endregion

        #region iMessageFactory Members

        /// <summary>Creates a new instance of LogEventControl and loads it with the appropriate data.</summary>
        /// <param name="data">Byte array containing a serial stream of bytes.</param>
        /// <param name="offset">Offset to the starting position of this message within the byte array.</param>
        /// <returns>Reference to a new instance of LogEventControl.</returns>
        public iBaseMessage CreateMessage(Byte[] data, Int32 offset)
        {
            iBaseMessage ibm = null;
            PLC_MessageHeader plh = new PLC_MessageHeader(data, offset);
            // A one-byte body can only be this control message; every other length is parsed as a
            // LogEvent report.
            if (plh.MessageBodyLength == 1)
            {
                ibm = new LogEventControl(data, offset);
            }
            else
            {
              	ibm = new LogEvent(data, offset);
            }
            return ibm;
        }

        /// <summary>Registers LogEventControl with the Message Factory.</summary>
        /// <returns>A KeyValuePair that contains a ulong, iMessageFactory pair that can be used to create this message type.</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Register the LogEventControl Message
            KeyValuePair<UInt64, iMessageFactory>[] kvpArray =
                new KeyValuePair<UInt64, iMessageFactory>[] { 
                    new KeyValuePair<UInt64,iMessageFactory>(ExtendedId, this) };

            return kvpArray;
        }

        #endregion
    }
}
