using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// Multicast firmware upgrade ended, an event message from device to client when specific event occurs(device was registered on 
    /// subnetwork, etc.)
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x220E)]
    public class MulticastFirmwareUpgradeEnd : PRIME_Event
    {
        #region Construction
        public MulticastFirmwareUpgradeEnd()
        {
            this.EventId = PRIME_EventId.MulticastFirmwareUpgradeEnd;
        }

        // Carries no specific fields; only the shared event header is kept.
        public MulticastFirmwareUpgradeEnd(PRIME_Event msg) : base(msg)
        {
        }
        #endregion Construction
    }
}
