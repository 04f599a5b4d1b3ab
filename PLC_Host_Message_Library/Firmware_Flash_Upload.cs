/*
 * Defines a host request with a four-byte body, a 16-bit packet number followed by a 16-bit
 * reserved word, and also acts as the factory for its message id. Parsing reads the base header
 * first, then reads the two body fields from the offset it returns. MakeMessage writes only the
 * body into the message stream. CreateMessage reads the header to decide whether the bytes hold a
 * device reply or a host request, and RegisterMessage exposes one key built from the id. Response
 * builds a successful reply that echoes the packet number.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("Diagnostic", "Host")]
    public class Firmware_Flash_Upload : HostBaseMessage, iMessageFactory
    {
        #region Fields
        UInt16 packetNumber;
        UInt16 reserved;
        #endregion //END:: Fields

        #region Properties
        [MessageData]
        public UInt16 PacketNumber { get { return this.packetNumber; } set { this.packetNumber = value; } }
        public UInt16 Reserved { get { return this.reserved; } set { this.reserved = value; } }
        #endregion //END:: Properties

        #region Construction
        public Firmware_Flash_Upload()
        {
            this.Id = (uint)HostMessageId.Firmware_Flash_Upload;
            this.Reply = Reply.Request;
            this.Origin = Origin.Host;
            // Body length 4 is the two UInt16 fields that ReadMessage reads and MakeMessage
            // writes.
            this.MessageBodyLength = 4;
        }

        /// <summary>
        /// Sets the same identity as the parameterless constructor and then parses, but does not
        /// chain to it, so the two constructors must be kept in step.
        /// </summary>
        public Firmware_Flash_Upload(byte[] dataArray, int offset)
        {
            this.Id = (uint)HostMessageId.Firmware_Flash_Upload;
            this.Reply = Reply.Request;
            this.Origin = Origin.Host;
            this.MessageBodyLength = 4;
            this.ReadMessage(dataArray, offset);
        }
        #endregion // END:: Construction

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // base.ReadMessage consumes the header and returns the offset of the body, from
                // which the two fields are read in order.
                offset = base.ReadMessage(dataArray, offset);
                this.PacketNumber = BitConverter.ToUInt16(dataArray, offset);
                offset += sizeof(UInt16);
                this.Reserved = BitConverter.ToUInt16(dataArray, offset);
                offset += sizeof(UInt16);
            }
            catch (Exception e)
            {
                // Any failure while reading, such as an array too short for the four body bytes,
                // is rethrown as InvalidMessageException with the id and length, and the original
                // exception as the inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return (offset);
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                // The bytes are written in host byte order, as BitConverter produces them; this
                // override does not touch headerStream.
                messageStream.Write(BitConverter.GetBytes(this.PacketNumber), 0, sizeof(UInt16));
                messageStream.Write(BitConverter.GetBytes(this.Reserved), 0, sizeof(UInt16));
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return (this.TotalMessageLength);
        }
        public override string ToString()
        {
            StringBuilder strBuilder = new StringBuilder();

            strBuilder.Append("Upload Firmware.Request:\r\n");
            strBuilder.AppendFormat("     Packet Number: {0}\r\n", this.packetNumber);

            return (strBuilder.ToString());
        }

        public override iBaseMessage[] Response()
        {
            // Builds one reply that copies the request's packet number and sets a Success status,
            // so a request for packet 7 is answered with packet 7.
            Firmware_Flash_Reply reply = new Firmware_Flash_Reply();
            reply.PacketNumber = this.PacketNumber;
            reply.Status = Firmware_Flash_Reply.FirmwareStatus.Success;
            return (new iBaseMessage[] { reply });
        }

        #region Message Factory Methods
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            iBaseMessage msg = null;
            PLC_MessageHeader headerMessage = new PLC_MessageHeader();

            // Only the header is parsed here, to read Origin; the chosen constructor then parses
            // the whole message again from the same offset.
            headerMessage.ReadHeader(serialData, offset);
            if (headerMessage.Origin == Origin.Device)
            {
                msg = new Firmware_Flash_Upload_Reply(serialData, offset);
            }
            else // request
            {
                msg = new Firmware_Flash_Upload(serialData, offset);
            }
            return (msg);
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Every body length: the requests and the replies of any payload size.
            return (new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>((ulong)this.Id << 32, this) });
        }

        #endregion //END:: Message factory
    }
}
