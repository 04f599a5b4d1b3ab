/*
 * PRIME event reporting changed MAC frame parameters. It is built by PRIME_Event.CreateMessage
 * through the copy constructor and reads BeaconSlotCount, CFP_Offset and FrameSequenceNumber from
 * the parsed event-specific TLVs.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// MAC frame changed event message from device to client
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x2210)]
    public class MAC_FrameChanged : PRIME_Event
    {
        #region Construction
        // Sets only the event id; the three frame fields stay zero.
        public MAC_FrameChanged()
        {
            this.EventId = PRIME_EventId.MAC_FrameChanged;
        }

        public MAC_FrameChanged(PRIME_Event msg) : base(msg)
        {
            // All three TLVs must be present. A missing key, or a specific-info dictionary that is
            // null, is rethrown as InvalidMessageException with the original exception message
            // appended.
            try
            {
                this.BeaconSlotCount = this._SpecificInfoDictionary[(ushort)TLV_Id.BeaconSlotCount].UINT16;
                this.CFP_Offset = this._SpecificInfoDictionary[(ushort)TLV_Id.CFP_Offset].UINT16;
                this.FrameSequenceNumber = this._SpecificInfoDictionary[(ushort)TLV_Id.FrameSequenceNumber].UINT16;
            }
            catch (Exception ex)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// Beacon slot count
        /// </summary>
        [MessageData]
        public ushort BeaconSlotCount { get; set; }

        /// <summary>
        /// Contention free period offset
        /// </summary>
        [MessageData]
        public ushort CFP_Offset { get; set; }

        /// <summary>
        /// Frame sequence number
        /// </summary>
        [MessageData]
        public ushort FrameSequenceNumber { get; set; }
        #endregion
    }
}
