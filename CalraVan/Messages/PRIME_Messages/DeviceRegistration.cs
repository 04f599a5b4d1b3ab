/*
 * Turns a generic PRIME event into a device-registration event with a six-byte EUI, a 16-bit
 * address and a serial number. The conversion constructor lets the base copy the event, then reads
 * the three fields from the inherited specific-info dictionary using numeric TLV ids.
 */
using System;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages.PRIME_Messages
{
    [MiddleWareAttribute(MiddlewareDevices.Prime_Manager, MessageType.Response, 8707)]
    [MessageAttribute("DC","Device", "Prime")]
    public class DeviceRegistration : PRIME_Event
    {
        public DeviceRegistration():base()
        {
            EventId = PRIME_EventId.DevReg;
            // A new instance starts with a six-byte EUI and a zero-length serial number.
            EUI = new ByteArray(6);
            SerialNumber = new ByteArray(0);
        }

        public DeviceRegistration(PRIME_Event msg):base(msg)
        {
            // A missing key or a value of the wrong type raises an exception, which is rethrown as
            // InvalidMessageException with the original message text, so callers have only one
            // exception type to handle.
            try
            {
                EUI = (ByteArray)_SpecificInfoDictionary[(ushort)1539].Value;
                Address = _SpecificInfoDictionary[(ushort)1553].UINT16;
                SerialNumber = (ByteArray)_SpecificInfoDictionary[(ushort)1541].Value;
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }

        /// <summary>
        /// Indicates the device EUI of the device that registered
        /// </summary>
        [MessageDataAttribute()]
        public ByteArray EUI
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates the Device address
        /// </summary>
        /// <value>The address.</value>
        [MessageDataAttribute()]
        public UInt16 Address
        {
            get;
            set;
        }

        /// <summary>
        /// Indicates SerialNumber
        /// </summary>
        /// <value>The serial number.</value>
        [MessageDataAttribute()]
        public ByteArray SerialNumber
        {
            get;
            set;
        }
    }
}
