/*
 * Describes a host request that closes a connection, identified by a connection type and a 16-bit
 * handle, with a 16-bit data-length word completing a six-byte body. ReadMessage parses the three
 * words after the base header and wraps any failure in InvalidMessageException. MakeMessage writes
 * the same three words in the same order. Response answers with a single reply object built with
 * its defaults.
 */
using System;
using System.Text;
using System.IO;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host", "G3", "P1901.2")]
    public class G3_Virtual_Mapping_Disconnection : HostBaseMessage
    {
        #region Fields
        HCT_ConnectionType connectionType;
        UInt16 connectionHandle;
        UInt16 disconnectionDataLength;
        #endregion // END:: Fields

        #region Properties

        [MessageData]
        public HCT_ConnectionType ConnectionType { get { return this.connectionType; } set { this.connectionType = value; } }
        [MessageData]
        public UInt16 HCT_ConnectionHandle { get { return this.connectionHandle; } set { this.connectionHandle = value; } }
        [MessageData]
        public UInt16 DisconnectionDataLength { get { return this.disconnectionDataLength; } set { this.disconnectionDataLength = value; } }
        #endregion // END:: Properties
        #region Construction
        public G3_Virtual_Mapping_Disconnection()
        {
            this.Id = (uint)HostMessageId.G3_Virtual_Mapping_Disconnection;
            this.Reply = Reply.Request;
            this.Origin = Origin.Host;
            this.MessageBodyLength = 0;

        }

        /// <summary>
        /// Chains to the defaults first, so the id and origin are set before the header is parsed.
        /// </summary>
        public G3_Virtual_Mapping_Disconnection(byte[] serialData, int offset): this()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion //END:: Construction

        #region Host_BaseMessage Interface

        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                offset = base.ReadMessage(serialData, offset);
                // The connection type is read as a UInt16 and cast to the enum without validation.
                this.ConnectionType = (HCT_ConnectionType)BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                this.HCT_ConnectionHandle = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
                this.DisconnectionDataLength = BitConverter.ToUInt16(serialData, offset);
                offset += sizeof(UInt16);
            }
            catch (Exception e)
            {
                // Any exception thrown while reading, such as a buffer too short for the three
                // words, is rethrown with the id and length, and the original exception as the
                // inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength.ToString(), e);
            }
            return (offset);
        }

        public override string ToString()
        {
            StringBuilder xmlData = new StringBuilder();

            xmlData.AppendFormat("G3 Virtual Mapping Disconnection:\r");
            xmlData.AppendFormat("     HCT Connection Type:\t\t{0}\r", Print.Enum(this.ConnectionType));
            xmlData.AppendFormat("     HCT Connection Handle:\t{0}\r", this.HCT_ConnectionHandle);
            xmlData.AppendFormat("     Connection Data Length:\t{0}\r", this.DisconnectionDataLength);

            return (xmlData.ToString());

        }

        public override iBaseMessage[] Response()
        {
            // Each request maps to exactly one reply built with its defaults; nothing from the
            // request, not even the handle, is copied into it.
            iBaseMessage[] response = { new G3_Virtual_Mapping_Disconnection_Reply() };
            return (response);
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // The data-length field is set to zero before writing, so any value parsed or set
            // earlier is never sent, and the property reads 0 afterwards.
            this.DisconnectionDataLength = 0;
            // Six body bytes follow: type, handle and data length, each as two bytes in
            // BitConverter's host byte order.
            messageStream.Write(BitConverter.GetBytes((UInt16)(this.ConnectionType)), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes(this.HCT_ConnectionHandle), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes(this.DisconnectionDataLength), 0, sizeof(UInt16));
            return (this.TotalMessageLength);
        }
        #endregion //END:: Host_BaseMessage Interface
    }
}
