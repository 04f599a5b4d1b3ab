/*
 * Represents a PRIME node-promoted event and exposes its EUI, LSID, beacon slot, beacon frequency
 * and frame sequence number. The parameterless constructor sets the event id and a 6-byte EUI
 * buffer for a new event. The other constructor lets the PRIME_Event base take over a general
 * event, then lifts each field out of the inherited specific-info dictionary.
 */
using System;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;
using IP_Protocols;

namespace CalraVan.Messages.PRIME_Messages
{
    [Message("DC", "Device", "Prime"),
    MiddleWare(MiddlewareDevices.PRIME_DC_Infrastructure, MessageType.Response, 8713)]
    public class NodePromoted : PRIME_Event
    {
        [MessageData]
        public ByteArray EUI { get; set; }
        [MessageData]
        public UInt16 LSID { get; set; }
        [MessageData]
        public UInt16 BeaconSlot { get; set; }
        [MessageData]
        public UInt16 BeaconFrequency { get; set; }
        [MessageData]
        public UInt16 FrameSequenceNumber { get; set; }

        public NodePromoted()
        {
            this.EventId = PRIME_EventId.NodePromoted;
            EUI = new ByteArray(6);
        }

        public NodePromoted(PRIME_Event msg)
            : base(msg)
        {
            // All five lookups run inside one try block. Any exception thrown while reading them
            // is rethrown as InvalidMessageException, with the original exception's message text
            // appended.
            try
            {
                // Keys are PrimeTLV_Id values cast to ushort. The EUI is the TLV's raw value cast
                // to ByteArray, while the other four fields are read as 16-bit values.
                EUI = (ByteArray)this._SpecificInfoDictionary[(ushort)PrimeTLV_Id.TLV_EUI_64].Value;
                LSID = this._SpecificInfoDictionary[(ushort)PrimeTLV_Id.TLV_LSID].UINT16;
                BeaconSlot = this._SpecificInfoDictionary[(ushort)PrimeTLV_Id.TLV_BEACON_SLOT_INFO].UINT16;
                BeaconFrequency = this._SpecificInfoDictionary[(ushort)PrimeTLV_Id.TLV_BEACON_RX_FREQUENCY].UINT16;
                FrameSequenceNumber = this._SpecificInfoDictionary[(ushort)PrimeTLV_Id.TLV_FSN].UINT16;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }
    }
}
