/*
 * Represents a PRIME event that a unicast connection has been set up. It carries the peer EUI,
 * LCID, connection type and connection handle, which are copied from the specific-info TLVs of an
 * already parsed PRIME_Event.
 */
using System;

namespace CalraVan.Messages.PRIME_Messages
{
    [PLC_Attributes.Message("DC", "Device", "Prime")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x2205)]
    public class UnicastConnectionEstablished : PRIME_Event
    {
        [PLC_Attributes.MessageData()]
        public ApplicationSuiteLibrary.ByteArray EUI { get; set; }
        [PLC_Attributes.MessageData()]
        public ushort LCID { get; set; }
        [PLC_Attributes.MessageData()]
        public ushort ConnectionType { get; set; }
        [PLC_Attributes.MessageData()]
        public uint ConnectionHandle { get; set; }

        public UnicastConnectionEstablished()
            : base()
        {
            EventId = PRIME_EventId.UnicastConnectionEstablished;
            // Only the EUI gets a buffer here; LCID, ConnectionType and ConnectionHandle keep
            // their default of 0 on a new instance.
            EUI = new ApplicationSuiteLibrary.ByteArray(6);
        }
        public UnicastConnectionEstablished(PRIME_Event msg)
            : base(msg)
        {
            // All four entries must be present and decodable. A failure on any one of them stops
            // construction, and no partly filled event is returned.
            try
            {
                EUI = (ApplicationSuiteLibrary.ByteArray)_SpecificInfoDictionary[(ushort)PRIME_TlvId.SourceAddress].Value;
                LCID = _SpecificInfoDictionary[(ushort)PRIME_TlvId.LCID].UINT16;
                ConnectionType = _SpecificInfoDictionary[(ushort)PRIME_TlvId.ConnectionType].UINT16;
                // The handle is read as 32 bits, while LCID and the connection type are read as 16
                // bits.
                ConnectionHandle = _SpecificInfoDictionary[(ushort)PRIME_TlvId.ConnectionHandle].UINT32;

            }
            catch (Exception e)
            {
                throw new ApplicationSuiteLibrary.InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }

    }
}
