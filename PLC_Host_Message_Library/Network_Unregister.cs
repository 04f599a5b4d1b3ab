using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System.IO;
using System.Collections.Generic;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// G3 Network Unregister.Request.   
    /// 
    /// Sets the Mac state to true where it disassociates with the
    /// current PAN network.
    /// 
    /// It has no information except the Id.
    /// 
    /// <code>
    /// class Sample
    /// {
    /// void Register()
    /// {
    ///     Network_Unregister msg = new Network_Unregister();
    ///     msg.Origin = Origin.PLC;
    /// 
    ///     NetworkPacket packet = new NetworkPacket((ushort)msg.TotalMessageLength);
    ///     msg.MakeMessage(packet.MessageStream);
    ///     comPort.Write(packet);
    /// }
    /// }
    /// </code>
    /// </summary>
    [MessageAttribute("PLC", "Host")]
    public class Network_Unregister : HostBaseMessage, iMessageFactory
    {
        /// <summary>
        /// Network_Unregister Constructor 
        /// </summary>
        public Network_Unregister()
        {
            // The body is the 4-byte length set here. The same 4 is used as the low half of the
            // registration key below.
            Id = (uint)HostMessageId.Network_Unregister;
            Origin = Origin.Host;
            Reply = Reply.None;
            MessageBodyLength = 4;
        }

        /// <summary>
        /// Wrapper Constructor
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        public Network_Unregister(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Deserialize the binary message to load up the instance variables.
        /// </summary>
        /// <param name="serialData">serialized Network Unregister.Request message</param>
        /// <param name="offset">location in the stream of the serial data</param>
        /// <returns>location in the stream following this message.</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // Only the header is read; this message carries nothing after it.
                offset = base.ReadMessage(serialData, offset);
            }
            catch (Exception er)
            {
                // Any failure in the header parse is wrapped, with the original kept as the inner
                // exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength, er);
            }
            return offset;

        }




        /// <summary>
        /// Creates a human readable string to view the properties of this
        /// message.
        /// </summary>
        public override string ToString()
        {
            return "G3 Network Unregister.Request\r";
        }

        /// <summary>
        /// Status_Reply 
        /// </summary>
        /// <returns>Status_Reply</returns>
        public override iBaseMessage[] Response()
        {

            // A single Status_Reply built from this message's Id.
            iBaseMessage[] ret = new iBaseMessage[1];
            ret[0] = new Status_Reply(Id);
            return ret;
        }

        /// <summary>
        /// Serialize the message to a binary stream placing the output in the given
        /// MemoryStreams.  This message has no body to serialize.
        /// </summary>
        /// <param name="headerStream">Memory stream containing the serialized message header (part of the base class)</param>
        /// <param name="messageStream"></param>
        /// <returns>0</returns>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Nothing is written because there is no body.
            return 0;
        }

        #region Dynamic Registration

        /// <summary>
        /// Create a new instance of this message.  Used by the dynamic message construction
        /// logic.
        /// </summary>
        /// <param name="serialData">serialized message</param>
        /// <param name="offset">starting location in the message</param>
        /// <returns>iBaseMessage version of the created message.</returns>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // The request and the device's status reply share the key; the origin tells them apart.
            return new Host_Message_Factory().CreateMessage(serialData, offset);
        }

        /// <summary>
        /// Register this message, the <see cref="ActiveMessageList"/>
        /// calles this method to register a message into the active
        /// registered message list
        /// </summary>
        /// <returns>A KeyValuePair collection that lets the Message List know which
        /// messages this class should be registered with</returns>
        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // The key holds Id in the upper 32 bits and 4 in the lower 32. For Id 9 the key is
            // 0x0000000900000004 = 38654705668.
            ulong key = (ulong)(((ulong)Id << 32) + 4);
            KeyValuePair<ulong, iMessageFactory> message = new KeyValuePair<ulong, iMessageFactory>(key, this);

            // One entry, so this class is registered under exactly one key.
            KeyValuePair<ulong, iMessageFactory>[] ret = new KeyValuePair<ulong, iMessageFactory>[1];
            ret[0] = message;
            return ret;
        }

        #endregion
    }
}
