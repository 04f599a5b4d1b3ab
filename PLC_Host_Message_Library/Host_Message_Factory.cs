/*
 * Picks the class for each host message it registers by message id, by origin and, for some ids,
 * by the first bytes of the payload, then returns an instance that has parsed the frame.
 * CreateMessage reads only the PLC_MessageHeader to decide, and the chosen class then parses the
 * whole frame again from the same offset. Some choices also depend on the global
 * BaseMessage.PLC_Type or on MessageBodyLength. G3_Virtual_Mapping_Disconnection_Reply is the
 * status reply for one of those ids.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Decodes the host messages of ids 6 to 11 and 16 to 19 in both directions: requests sent by
    /// the host (flag 0x80) and what the device sends (replies, confirms, indications, and the
    /// firmware upgrade requests).
    /// </summary>
    public class Host_Message_Factory : iMessageFactory
    {
        public uint Id { get; set; }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            HostMessageId[] ids = { HostMessageId.Setup_Alarm, HostMessageId.Alarm, HostMessageId.Network_Start, HostMessageId.Network_Register, HostMessageId.Network_Unregister,
                HostMessageId.G3_Virtual_Mapping_Disconnection, HostMessageId.Attach, HostMessageId.Detach,
                HostMessageId.Path_Discovery, HostMessageId.Firmware_Upgrade };
            // One key per id, each with the id shifted into the upper 32 bits, all mapped to this
            // same factory instance.
            return Array.ConvertAll(ids, id => new KeyValuePair<ulong, iMessageFactory>((ulong)id << 32, this));
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);
            // The origin separates a request sent by the host from a frame sent by the device;
            // most ids use it to choose between request and reply.
            bool fromHost = header.Origin == Origin.Host;
            // Skips the header and the two 2-byte CRCs, so payload indexes the first payload byte,
            // which some cases below read before choosing a class.
            int payload = offset + header.HeaderLength + 4;
            switch ((HostMessageId)header.Id)
            {
                case HostMessageId.Setup_Alarm:
                    return fromHost ? (iBaseMessage)new Setup_Alarm_Request(serialData, offset) : new Status_Reply(serialData, offset);
                case HostMessageId.Alarm:
                    // The device acknowledges the host's alarm reply with a status (2 bytes, no TLV)
                    if (!fromHost && header.MessageBodyLength == 4 + 2)
                        return new Status_Reply(serialData, offset);
                    return new PRIME_Alarm_Reply(serialData, offset);
                case HostMessageId.Network_Start:
                    return fromHost ? (iBaseMessage)new Network_Start_Request(serialData, offset) : new Status_Reply(serialData, offset);
                case HostMessageId.Network_Register:
                    if (!fromHost)
                        return new Network_Register_Reply(serialData, offset);
                    // A host registration is told apart by the u16 at the start of the payload:
                    // Register_To_EUI48 gives the EUI-48 form, and any other value gives the SNA
                    // form.
                    if ((NetworkRegistrationType)BitConverter.ToUInt16(serialData, payload) == NetworkRegistrationType.Register_To_EUI48)
                        return new Network_EUI48_Registration(serialData, offset);
                    return new Network_SNA_Registration(serialData, offset);
                case HostMessageId.Network_Unregister:
                    return fromHost ? (iBaseMessage)new Network_Unregister(serialData, offset) : new Status_Reply(serialData, offset);
                case HostMessageId.G3_Virtual_Mapping_Disconnection:
                    return fromHost ? (iBaseMessage)new G3_Virtual_Mapping_Disconnection(serialData, offset) : new G3_Virtual_Mapping_Disconnection_Reply(serialData, offset);
                case HostMessageId.Attach:
                    if (fromHost)
                        return new PRIME_Attach_Request(serialData, offset);
                    // The device side depends on the global family: G3 and P1901.2 devices send an
                    // indication, and any other family sends a PRIME confirm.
                    if (BaseMessage.PLC_Type == DeviceType.G3 || BaseMessage.PLC_Type == DeviceType.P1901_2)
                        return new G3_Attach_Indication(serialData, offset);
                    return new PRIME_Attach_Confirm(serialData, offset);
                case HostMessageId.Detach:
                    // Detach decodes the same way whichever side sent it.
                    return new G3_Detach_Indication(serialData, offset);
                case HostMessageId.Path_Discovery:
                    return fromHost ? (iBaseMessage)new Path_Discover_Request(serialData, offset) : new Path_Discover_Confirm(serialData, offset);
                case HostMessageId.Firmware_Upgrade:
                    // The sub type is the first u16 of the payload and is read for both origins.
                    FirmwareMessageSubType subType = (FirmwareMessageSubType)BitConverter.ToUInt16(serialData, payload);
                    if (!fromHost)
                    {
                        if (subType == FirmwareMessageSubType.Data)
                            return new Firmware_Upgrade_Data_Indicate(serialData, offset);
                        if (subType == FirmwareMessageSubType.CRC)
                            return new Firmware_Upgrade_CRC_Request(serialData, offset);
                        // From the device, any sub type other than Data or CRC, such as
                        // Preparation or Abort, decodes as a Firmware_Upgrade_Request.
                        return new Firmware_Upgrade_Request(serialData, offset);
                    }
                    if (subType == FirmwareMessageSubType.CRC)
                        return new Firmware_Upgrade_CRC_Reply(serialData, offset);
                    if (subType == FirmwareMessageSubType.Preparation)
                        return (header.MessageBodyLength == 16) ? (iBaseMessage)new Firmware_Upgrade_Preperation_Request(serialData, offset) : new Firmware_Upgrade_Preperation_Reply(serialData, offset);
                    return new Firmware_Upgrade_Reply(serialData, offset);
            }
            // Reached only for an id this factory did not register.
            return null;
        }
    }

    /// <summary>
    /// G3 Virtual Mapping Disconnection.Reply (id 0x0B): [status u16].
    /// </summary>
    [PLC_Attributes.MessageAttribute("PLC", "Device", "G3", "P1901.2")]
    public class G3_Virtual_Mapping_Disconnection_Reply : Status_Reply
    {
        /// <summary>
        /// Passes the id to Status_Reply so the reply is framed and matched under id 0x0B; the
        /// parsing constructor chains here, so the id is set before ReadMessage runs.
        /// </summary>
        public G3_Virtual_Mapping_Disconnection_Reply()
            : base((uint)HostMessageId.G3_Virtual_Mapping_Disconnection)
        {
        }

        public G3_Virtual_Mapping_Disconnection_Reply(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }
    }
}
