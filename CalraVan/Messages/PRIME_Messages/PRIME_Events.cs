/*
 * Two PRIME event notifications built on PRIME_Event. Each default constructor sets its own
 * EventId, and each second constructor hands an already parsed PRIME_Event to the base.
 * KeepAliveTimerChanged also reads its timer from that event's specific-info entry 1554.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.PRIME_Messages
{
    [Message("DC", "Device", "Prime")]
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Notification, 8704)]
    public class BeaconStarted : PRIME_Event
    {
        public BeaconStarted()
        {
            EventId = PRIME_EventId.BeaconStarted;
        }
        /// <summary>
        /// Unlike the default constructor, this one does not set EventId itself.
        /// </summary>
        public BeaconStarted(PRIME_Event msg):base(msg)
        {

        }
    }                    
    [Message("DC", "Device", "Prime")]
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Notification, 8719)]
    public class KeepAliveTimerChanged : PRIME_Event
    {
        /// <summary>
        /// Only the constructor taking a PRIME_Event fills this; the default constructor leaves it
        /// at 0.
        /// </summary>
        [MessageData]
        public ushort KeepAliveTimer { get; set; }
        public KeepAliveTimerChanged()
        {
            EventId = PRIME_EventId.KeepAliveTimeoutChanged;
        }
        public KeepAliveTimerChanged(PRIME_Event msg)
            : base(msg)
        {
            try
            {
                // A missing 1554 entry throws, and the failure is rethrown as an invalid-message
                // error.
                KeepAliveTimer = _SpecificInfoDictionary[(ushort)1554].UINT16;
            }
            catch (System.Exception ex)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + ex.Message);
            }
        }
    }
}
