using ApplicationSuiteLibrary;
using PLC;
using PLC_Attributes;


namespace CalraVan.Messages.PRIME_Messages
{
    /// <summary>
    /// This Message  Is used to notify the Application that a multicast firmware upgrade started. 
    /// </summary>
    [MessageAttribute("DC", "Device", new string[] { "Prime" })]  //One string for each category: Destination, Source, Standard
    [MiddleWareAttribute((byte)MiddlewareDevices.DC, (byte)MessageType.Solicitation, 8717)]

    public class MulticastFirmwareUpgradeStart : PRIME_Event
    {
        #region Constructor and decleration
        // This event has no payload fields; only the event id tells it apart from other events.
        public MulticastFirmwareUpgradeStart()
        {
            EventId = PRIME_EventId.MulticastFirmwareUpgradeStarted;
        }
        // Nothing is decoded beyond what the base copies, so an event with no extra fields is
        // still accepted.
        public MulticastFirmwareUpgradeStart(PRIME_Event msg) : base(msg)
        { }
        #endregion
    }
}
