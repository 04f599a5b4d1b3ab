using System;
using ApplicationSuiteLibrary;
using System.Text;
using PLC_Message_Library;
using System.IO;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Network Register Response
    /// </summary>
    /// <code>
    /// class SampleHost
    /// {
    ///     void Test()
    ///     {
    ///         Network_Register_Reply msg = new Network_Register_Reply();
    ///     
    ///         msg.SNA[0] = 0x1122;
    ///         msg.SNA[1] = 0x3344;
    ///         msg.SNA[2] = 0x5566;
    ///     
    ///         msg.EUI48[0] = 0x1122;
    ///         msg.EUI48[1] = 0x3344;
    ///         msg.EUI48[2] = 0x5566;
    ///         msg.Origin = (Origin)Origin.PLC;
    /// 
    ///         NetworkPacket packet = new NetworkPacket((ushort)msg.TotalMessageLength);
    ///         msg.MakeMessage(packet.MessageStream);
    ///         comPort.Write(packet);
    ///     }
    /// }
    /// </code>
    [MessageAttribute("PLC", "Device", new string[] { "PRIME" })]
    public class Network_Register_Reply : HostBaseMessage
    {
        // Body layout: Status (2 bytes), then SNA and EUI48, each a 3-entry WordArray.
        private StatusCode status;
        WordArray sna;
        WordArray eui48;

        [MessageData()]
        public StatusCode Status
        {
            get { return this.status; }
            set { this.status = value; }
        }

        /// <summary>
        /// Short Network Address
        /// </summary>
        [MessageData()]
        public WordArray SNA
        {
            get { return this.sna; }
            set { this.sna = value; }
        }

        /// <summary>
        /// EUI48
        /// </summary>
        [MessageData()]
        public WordArray EUI48
        {
            get { return this.eui48; }
            set { this.eui48 = value; }
        }

        /// <summary>
        /// Message constructor.
        /// </summary>
        public Network_Register_Reply()
        {
            // The body length of 18 and the 3-entry arrays below go together; change both if the
            // layout changes.
            Id = (uint)HostMessageId.Network_Register;
            MessageBodyLength = 18;
            SNA = new WordArray(3);
            EUI48 = new WordArray(3);
            Origin = Origin.PLC;
        }

        /// <summary>
        /// Wrapper constructor to parse the serialized bytestream.
        /// </summary>
        /// <param name="serialData">well formed Network_Register_Reply bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public Network_Register_Reply(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Parses the serialized data and pulls it out into a Network_Register_Reply object.
        /// </summary>
        /// <param name="serialData">well formed Network_Register_Reply bytestream</param>
        /// <param name="offset">start location in bytestream</param>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);

                // Status is read as 2 bytes in host byte order and cast without a range check.
                Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Fresh 3-entry arrays replace whatever the caller assigned, so each is read with
                // the 3-entry size.
                SNA = new WordArray(3);
                EUI48 = new WordArray(3);

                offset = SNA.ReadMessasge(serialData, offset);
                offset = EUI48.ReadMessasge(serialData, offset);
            }
            catch (Exception er)
            {
                // Every parse failure is wrapped, with the original kept as the inner exception.
                throw new InvalidMessageException("ReadMessage: " + "Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength, er);
            }
            return offset;
        }


        /// <summary>
        /// Creates a human readable string of the message properties.
        /// </summary>
        public override string ToString()
        {
            StringBuilder ret = new StringBuilder();

            ret.AppendFormat("Network Register Reply:\r");
            ret.AppendFormat("     Status:\t{0}\r", Print.Enum(Status));
            // The casts rely on WordArray converting to ushort[].
            ret.AppendFormat("     SNA:\t\t{0}\r", Print.WordArray((ushort[])SNA));
            ret.AppendFormat("     EUI48:\t\t{0}\r", Print.WordArray((ushort[])EUI48));
            return ret.ToString();
        }

        /// <summary>
        /// Serializes the Network_Register_Reply message object to an bytestream 
        /// and copies it the output MemoryStream object.
        /// </summary>
        /// <param name="headerStream">Stream for the serialized message header</param>
        /// <param name="messageStream">Passed in stream that will have the Network_Register_Reply  object serialized information appended to it</param>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                // Write order Status, SNA, EUI48 must match ReadMessage.
                messageStream.Write(BitConverter.GetBytes((UInt16)this.Status), 0, 2);
                SNA.MakeMessage(messageStream);
                EUI48.MakeMessage(messageStream);
            }
            catch
            {
                // The bare catch keeps no inner exception, so the original cause is not carried
                // along.
                throw new InvalidMessageException("MakeMessage: " + "Invalid Message format: " +
                                                        "Id= " + Print.Enum(Id) +
                                                        " - Len= " + MessageBodyLength);
            }
            // Returns the base TotalMessageLength, not a count of the bytes written above.
            return TotalMessageLength;
        }

    }
}
