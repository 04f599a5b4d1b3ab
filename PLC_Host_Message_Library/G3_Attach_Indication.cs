using System;
using ApplicationSuiteLibrary;
using System.Text;
using PLC_Attributes;
using System.IO;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// G3 Attach.Indication Message
    /// </summary>
    /// <code>
    /// class SampleHost
    /// {
    ///     void Attach()
    ///     {
    ///         G3_Attach_Indication msg = new G3_Attach_Indication();
    ///     
    ///         msg.NetworkAddress1[0] = 0x1122;
    ///         msg.NetworkAddress1[1] = 0x3344;
    ///         msg.NetworkAddress1[2] = 0x5566;
    ///         msg.NetworkAddress1[3] = 0x7788;
    /// 
    ///         msg.NetworkAddress2[0] = 0x99aa;
    ///         msg.NetworkAddress2[1] = 0xbbcc;
    ///         msg.NetworkAddress2[2] = 0xddee;
    ///         msg.NetworkAddress2[3] = 0xff00;
    ///     
    ///         msg.Origin = Origin.PLC;
    ///         NetworkPacket packet = new NetworkPacket((ushort)msg.TotalMessageLength);
    ///         msg.MakeMessage(packet.MessageStream);
    ///         comPort.Write(packet);
    ///     }
    /// }
    /// </code>
    [MiddleWareAttribute(MiddlewareDevices.RTS_092, MessageType.Notification, 8195)]
    [MessageAttribute("PLC", "Device", new string[]
        {
            "G3", "P1901.2"
        })]
    public class G3_Attach_Indication : HostBaseMessage
    {
        // The three address arrays are created with 4 entries each by the constructor. ReadMessage
        // fills them in place.
        private WordArray networkAddress1;
        private WordArray networkAddress2;
        private WordArray extendedAddress;
        private byte capabilityInfo;
        private byte reserved;

        /// <summary>
        /// Network address
        /// 
        /// NetworkAddress[0] = First Word 
        /// </summary>
        [MessageData()]
        public WordArray NetworkAddress1
        {
            get { return this.networkAddress1; }
            set { this.networkAddress1 = value; }
        }

        [MessageData()]
        public WordArray NetworkAddress2
        {
            get { return this.networkAddress2; }
            set { this.networkAddress2 = value; }
        }

        [MessageData()]
        public WordArray ExtendedAddress
        {
            get { return this.extendedAddress; }
            set { this.extendedAddress = value; }
        }

        [MessageData()]
        public byte CapabilityInfo
        {
            get { return this.capabilityInfo; }
            set { this.capabilityInfo = value; }
        }

        public byte Reserved
        {
            get { return this.reserved; }
            set { this.reserved = value; }
        }

        /// <summary>
        /// Default constructor
        /// </summary>
        public G3_Attach_Indication()
        {
            Id = (uint)HostMessageId.Attach;
            Origin = Origin.PLC;
            MessageBodyLength = 30;
            Reply = Reply.None;

            // Allocated here so ReadMessage can read into them and callers can index them without
            // assigning first.
            networkAddress1 = new WordArray(4);
            networkAddress2 = new WordArray(4);
            extendedAddress = new WordArray(4);
 

        }

        /// <summary>
        /// Wrapper Constructor
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        public G3_Attach_Indication(byte[] serialData, int offset)
            : this()
        {
            // this() runs first so the address arrays exist before ReadMessage reads into them.
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Deserializes the G3 Attach.Indication message and stores the contents into the local objects
        /// created above.
        /// </summary>
        /// <param name="serialData">Byte array containing the G3 Attach.Indication serialized message</param>
        /// <param name="offset">Offset within the serialized message where this message is contained</param>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // There is no try/catch in this method, so a short buffer surfaces as the raw
            // exception from the read, not as InvalidMessageException.
            offset = base.ReadMessage(serialData, offset);

            // The order NetworkAddress1, NetworkAddress2, ExtendedAddress, CapabilityInfo,
            // Reserved must match MakeMessage.
            offset = NetworkAddress1.ReadMessasge(serialData, offset);
            offset = NetworkAddress2.ReadMessasge(serialData, offset);
            offset = ExtendedAddress.ReadMessasge(serialData, offset);

            // Single bytes are taken directly, so byte order does not matter for these two fields.
            CapabilityInfo = serialData[offset];
            offset++;

            // Reserved is kept so MakeMessage writes back the same byte it read, although ToString
            // does not print it.
            Reserved = serialData[offset];
            offset++;

            return offset;
        }

        /// <summary>
        /// No response to the Attach.Indication message
        /// </summary>
        /// <returns>null</returns>
        public override iBaseMessage[] Response()
        {
            // Null means no reply message is produced, which agrees with Reply.None set in the
            // constructor.
            return null;
        }

        /// <summary>
        /// Create a human readable string to view all of the messages properties
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();
            ret.AppendFormat("G3 Attach.Indication\r");
            ret.AppendFormat("     Network Address:\t{0}\r", NetworkAddress1);
            ret.AppendFormat("     Network Address:\t{0}\r", NetworkAddress2);
            ret.AppendFormat("     Extended Address:\t{0}\r", ExtendedAddress);
            ret.AppendFormat("     Capability Info:\t{0}\r", CapabilityInfo);
            return ret.ToString();
        }

        /// <summary>
        /// Serializes the G3 Attach.Indication message and copies
        /// it into the given memory stream.
        /// </summary>
        /// <param name="headerStream">Stream for the serialized message header</param>
        /// <param name="messageStream">Stream to put the serialized G3 Attach.Indication message</param>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Only the body is written, in the same order ReadMessage reads it. headerStream is
            // not touched here.
            NetworkAddress1.MakeMessage(messageStream);
            NetworkAddress2.MakeMessage(messageStream);
            ExtendedAddress.MakeMessage(messageStream);
            messageStream.WriteByte(this.CapabilityInfo);
            messageStream.WriteByte(Reserved);


            // Returns 0 rather than a byte count.
            return 0;
        }


    }
}
