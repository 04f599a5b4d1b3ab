/*
 * Models a firmware-upgrade message whose four-byte payload is a 16-bit sub-type followed by a
 * 16-bit status code, read after the base header and written in the same order. The abort variant
 * only presets the sub-type to Abort and otherwise reuses the parent's parsing and serialization.
 */
using System;
using System.Text;
using System.IO;

using PLC_Attributes;
using PLC_Message_Library;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Host")]
    public class Firmware_Upgrade_Reply : HostBaseMessage
    {
        #region Fields

        FirmwareMessageSubType subType;
        StatusCode status;
        #endregion  //END::Fields

        #region Properties
        public FirmwareMessageSubType MessageSubType { get { return this.subType; } set { this.subType = value; } }

        [MessageData]
        public StatusCode Status { get { return this.status; } set { this.status = value; } }
        #endregion //END::Properties

        #region Construction
        public Firmware_Upgrade_Reply()
        {
            this.Id = (uint)HostMessageId.Firmware_Upgrade;
            // The sub-type stays Invalid until a constructor or ReadMessage supplies a real one.
            this.MessageSubType = FirmwareMessageSubType.Invalid;
            this.Origin = Origin.Host;
            this.MessageBodyLength = 8;
            this.Reply = Reply.Request;
        }

        /// <summary>
        /// Runs the parameterless defaults first, then overrides only the sub-type.
        /// </summary>
        public Firmware_Upgrade_Reply(FirmwareMessageSubType type) : this() { this.MessageSubType = type; }

        public Firmware_Upgrade_Reply(byte[] serialData, int offset): this()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion //END::Construction

        #region Host_Base_Message Interface
        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // Both fields are raw 16-bit values cast to their enums, so a number with no named
            // enum member is kept as it is rather than rejected.
            this.MessageSubType = (FirmwareMessageSubType)BitConverter.ToUInt16(serialData, offset);
            offset += sizeof(UInt16);
            this.Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
            offset += sizeof(UInt16);
            return (offset);
        }

        public override iBaseMessage[] Response()
        {
            // No reply is generated for this message; callers get null, not an empty array.
            return (null);
        }

        public override string ToString()
        {
            StringBuilder xml = new StringBuilder();
            xml.AppendFormat("Firmware Upgrade {0}.Request\r", this.MessageSubType);
            xml.AppendFormat("     Message Subtype:\t{0}\r", Print.Enum(this.MessageSubType));
            xml.AppendFormat("     Status:\t\t\t{0}\r", Print.Enum(this.Status));
            return (xml.ToString());
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            messageStream.Write(BitConverter.GetBytes((UInt16)this.MessageSubType), 0, sizeof(UInt16));
            messageStream.Write(BitConverter.GetBytes((UInt16)this.Status), 0, sizeof(UInt16));
            // Returns 4, the byte count of the two UInt16 values just written to messageStream.
            return (sizeof(UInt32));
        }
        #endregion // END::Host_Base_Message Interface
    }

    [MessageAttribute("PLC", "Host")]
    public class Firmware_Upgrade_Abort_Reply : Firmware_Upgrade_Reply
    {
        public Firmware_Upgrade_Abort_Reply() { this.MessageSubType = FirmwareMessageSubType.Abort; }

        /// <summary>
        /// The implicit base constructor call runs the parent's parameterless defaults, setting the
        /// sub-type to Invalid, before ReadMessage replaces it with the value read from the data.
        /// </summary>
        public Firmware_Upgrade_Abort_Reply(byte[] serialData, int offset)
        {
            offset = this.ReadMessage(serialData, offset);
        }

    }
}
