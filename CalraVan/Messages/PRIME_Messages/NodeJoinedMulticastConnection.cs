/*
 * Builds a node-joined-multicast-connection event from a generic PRIME event by copying the EUI,
 * LCID, connection type and connection handle out of its specific-info dictionary.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.PRIME_Messages
{
    [MessageAttribute("DC", "Device", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Response, 0x2207)]
    public class NodeJoinedMulticastConnection : PRIME_Event
    {
        [MessageDataAttribute]
        public ByteArray EUI
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public UInt16 LCID
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public UInt16 ConnectionType
        {
            get;
            set;
        }

        [MessageDataAttribute]
        public UInt32 ConnectionHandle
        {
            get;
            set;
        }

        public NodeJoinedMulticastConnection()
        {
            EventId = PRIME_EventId.NodeJoinedMulticastConnection;
            // A six-byte EUI is preset for instances made in code; the event constructor replaces
            // it.
            EUI = new ByteArray(6);
        }

        public NodeJoinedMulticastConnection(PRIME_Event msg)
            : base(msg)
        {
            try
            {
                // All four keys are required. If any is missing or its value has the wrong form,
                // the exception is caught and rethrown as InvalidMessageException, so the
                // constructor never returns a partly filled event.
                EUI = (ByteArray)_SpecificInfoDictionary[(UInt16)0x0603].Value;
                LCID = _SpecificInfoDictionary[(UInt16)0x60E].UINT16;
                ConnectionType = _SpecificInfoDictionary[(UInt16)0x60F].UINT16;
                // The handle is read as 32 bits, while LCID and the connection type are 16-bit.
                ConnectionHandle = _SpecificInfoDictionary[(UInt16)0x610].UINT32;

            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
    }
}
