/*
 * Decodes the device's reply to the PRIME enable-event request. The reply uses the same message
 * id, 0x5B, but is flagged as solicited and DC_To_Client. Body parsing comes from SimpleMessage
 * through the byte-array constructor, and CreateMessage returns a new decoded instance for each
 * frame.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Response, 8473)]
    [PLC_Attributes.MessageAttribute("DC", "Device", "PRIME")]
    public class PRIME_EnableEventResponse : SimpleMessage
    {

        public PRIME_EnableEventResponse()
        {

            Id = 0x5B;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME; 

        }

        public PRIME_EnableEventResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_EnableEventResponse evt = new PRIME_EnableEventResponse(serialData, offset);
            return evt;
        }
    }
}
