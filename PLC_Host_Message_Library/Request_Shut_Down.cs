using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
	/// <summary>
	/// Reset.Request.  Request that the Device be shutdown in an orderly fasion, typicaly just
	/// before requesting a new image be loaded onto the PLC.
    /// 
    /// This base message is also creates aand response that acknowledges the request
	/// </summary>
    [MessageAttribute("PLC", "Host")]
    [MiddleWareAttribute(MessageType.MessageOriginator, 0x1000, MiddlewareDevices.HPGP, MiddlewareDevices.G3, MiddlewareDevices.PLC_1_0, MiddlewareDevices.PLC_1_2, MiddlewareDevices.JLite, MiddlewareDevices.PLCBridge, MiddlewareDevices.RF)]
	public class Request_Shut_Down : HostBaseMessage, iMessageFactory
	{
        /// <summary>
        /// Type of reset requested.
        /// </summary>
        [MessageDataAttribute]
        public ResetType ResetType { get; set; }

		/// <summary>
		/// Construct a Request_Shut_Down message and initializes it to sensible values.
		/// </summary>
		public Request_Shut_Down() : base()
		{
            // Id 5 also feeds the factory key built in RegisterMessage, so changing it changes
            // which frames this factory claims.
            Id = (uint)HostMessageId.ShutDown;
            Origin = Origin.Host;
            Reply = PLC_Message_Library.Reply.MessageOnly;
            // Body length of 6 is used only in the exception text here; the body itself is the
            // 2-byte reset type.
            MessageBodyLength = 6;
		}

        /// <summary>
        /// Create a Request_Shut_Down message, and parses data from the buffer.
        /// </summary>
        /// <param name="serialData">Binary containing serialized data to create Reset.</param>
        /// <param name="offset">Location of begining of message data</param>
        public Request_Shut_Down(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Parse data from the serial data buffer and populated member variables.
        /// </summary>
        /// <param name="serialData">Binary containing serialized data to create Reset.</param>
        /// <param name="offset">Location of begining of message data</param>
        /// <returns>Updated offset of last byte read from buffer</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                // Reset type is a 16-bit little-endian value; an unknown number still casts into
                // ResetType without error.
                ResetType = (ResetType)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }

            return offset;
        }

        /// <summary>
        /// Return all attributes of Reset
        /// </summary>
        /// <returns>String containing a multi-line description of Reset message</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("Shutdown.Request\r");
            sb.AppendFormat("     Reset Type: \t{0}", Print.Enum(ResetType));

            return sb.ToString();
        }

        /// <summary>
        /// Generates and returns a message response to this message.  
        /// </summary>
        /// <returns>Array of Response Messages</returns>
        public override iBaseMessage[] Response()
        {
            iBaseMessage[] response = new iBaseMessage[1];
            // The test reply is a Status_Reply tagged with HostMessageId.ShutDown; CreateMessage
            // parses the same class for frames coming from the PLC.
            response[0] = new Status_Reply(HostMessageId.ShutDown);

            return response;
        }

        /// <summary>
        /// Serialize Reset message class into a byte array to be set to a remote device.
        /// </summary>
        /// <param name="headerStream">Memory stream with only the message serial data</param>
        /// <param name="messageStream">Memory stream with header and message serial data</param>
        /// <returns>Number of bytes written into byte buffer</returns>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Only the reset type is serialized, and the header stream is left to the caller.
            messageStream.Write(BitConverter.GetBytes((UInt16)ResetType), 0, 2);
            
            // The return value is the 2 body bytes written, not the total message length as some
            // other messages return.
            return 2;
        }

        /// <summary>
        /// This method is part of the factory pattern necessary to produce messages from serial buffers.
        /// </summary>
        /// <param name="serialData">Serialized message buffer</param>
        /// <param name="offset">Location of begining of message in buffer</param>
        /// <returns>Newly crated message class that are in the indicated buffer.</returns>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader();
            // Only the header is read here to pick the class; the chosen constructor reparses the
            // buffer from the same offset.
            header.ReadHeader(serialData, offset);

            iBaseMessage message = null;

            // The header origin decides the class: frames from the Host become requests, anything
            // else is taken to be the PLC's Status_Reply.
            if (header.Origin == Origin.Host)
                message = new Request_Shut_Down(serialData, offset);
            else
                message = new Status_Reply(serialData, offset);
            
            return message;
        }

        /// <summary>
        /// Registers this class as the message factory for the message class it understands.
        /// 
        /// Must match the MessageTYpeId that is the key object in the Data_Type_Request subclass.
        /// </summary>
        /// <returns>Registration information</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // The key packs the message Id into the upper 32 bits and 6 into the lower, e.g. Id 5
            // gives 0x0000000500000006; the other side of the lookup must build the same value.
            UInt64 key = (ulong)Id * 0x100000000UL + 6UL;
            KeyValuePair<UInt64, iMessageFactory> pair = new KeyValuePair<UInt64, iMessageFactory>(key, this);

            KeyValuePair<UInt64, iMessageFactory>[] pairs = new KeyValuePair<UInt64, iMessageFactory>[1];
            pairs[0] = pair;
            
            return pairs;
        }
	}
}
