using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// Unicast connection message from device to client when specific event occurs(device was registered on subnetwork, etc.)
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x2206)]
    public class UnicastConnectionReleased : PRIME_Event
    {
        #region Construction
        public UnicastConnectionReleased()
        {
            this.EventId = PRIME_EventId.UnicastConnectionReleased;
            this.EUI = new ByteArray(6);
        }

        // Both EUI and ConnectionHandle must be in the specific info; a missing entry or missing
        // dictionary becomes an InvalidMessageException.
        public UnicastConnectionReleased(PRIME_Event msg) : base(msg)
        {
            try
            {
                this.EUI = (ByteArray)this._SpecificInfoDictionary[(ushort)TLV_Id.EUI].Value;
                this.ConnectionHandle = this._SpecificInfoDictionary[(ushort)TLV_Id.ConnectionHandle].UINT32;
            }
            catch (Exception ex)
            {
                // The message text names node registration even though this is the
                // connection-released event.
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
        #endregion Construction

        #region Properties
        /// <summary>
        /// End device EUI-48
        /// </summary>
        [MessageData]
        public ByteArray EUI { get; set; }

        /// <summary>
        /// The DC adaptation layer unique ID for the connected endpoint
        /// </summary>
        [MessageData]
        public uint ConnectionHandle { get; set; }
        #endregion
    
    }
}
