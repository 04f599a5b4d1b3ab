/*
 * Represents the DC's solicited reply to a start-multicast-firmware-upgrade request. It shares
 * that request's MessageId but is flagged DC_To_Client. It adds no fields: the default constructor
 * sets the reply header, the byte-array constructor leaves parsing to SimpleMessage, and
 * CreateMessage returns a parsed instance.
 */
using PLC_Attributes;

namespace CalraVan.Messages
{
    [PLC_Attributes.Message("DC", "Device", "PRIME")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x2102)]
    public class PRIME_StartMulticastFirmwareUpgradeResponse : SimpleMessage
    {
        public PRIME_StartMulticastFirmwareUpgradeResponse()
        {
            Id = (ushort)MessageId.StartMulticastFirmwareUpgrade;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }
        public PRIME_StartMulticastFirmwareUpgradeResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return (new PRIME_StartMulticastFirmwareUpgradeResponse(serialData, offset));
        }
    }
}
