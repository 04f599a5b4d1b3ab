/*
 * Represents a PRIME device deregistration event carrying the device's serial number. It can be
 * built empty or from an already parsed PRIME_Event.
 */
using System;

namespace CalraVan.Messages.PRIME_Messages
{
    [PLC_Attributes.Message("DC", "Device", "Prime")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x2204)]
    public class DeviceDeregistration : PRIME_Event
    {
        [PLC_Attributes.MessageData()]
        public ApplicationSuiteLibrary.ByteArray SerialNumber { get; set; }

        public DeviceDeregistration()
            :base()
        {
            EventId = PRIME_EventId.DevDereg;
            // A zero-length buffer is used here instead of null, because the serial number has no
            // fixed size.
            SerialNumber = new ApplicationSuiteLibrary.ByteArray(0);
        }
        /// <summary>
        /// Reads the SerialNumber entry from the specific-info TLVs the base already parsed. A
        /// missing entry or a non-ByteArray value surfaces as an InvalidMessageException.
        /// </summary>
        public DeviceDeregistration(PRIME_Event msg)
            : base(msg)
        {
           try
            {
                SerialNumber = (ApplicationSuiteLibrary.ByteArray)_SpecificInfoDictionary[(ushort)PRIME_TlvId.SerialNumber].Value;
            }
           catch (Exception e)
           {
               throw new ApplicationSuiteLibrary.InvalidMessageException("Invalid Node Registration event message: " + e.Message);
           }
        }
    }
}
