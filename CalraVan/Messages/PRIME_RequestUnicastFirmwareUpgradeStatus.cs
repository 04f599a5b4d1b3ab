/*
 * Defines the host request for PRIME unicast firmware upgrade status. The default constructor sets
 * Id 82 and the PRIME standard but leaves the direction and solicitation flags as the base sets
 * them; CreateMessage builds an instance from received bytes.
 */
namespace CalraVan.Messages
{
	using ApplicationSuiteLibrary;
	using Common;
	using Enums;
	using PLC_Attributes;
    using PLC_Message_Library;

    [MiddleWare(MiddlewareDevices.TI_PRIME_MAC_Generic, MessageType.Request, 4367)]
    [Message("DC", "HOST", "PRIME")]
    public class PRIME_RequestUnicastFirmwareUpgradeStatus : SimpleMessage
    {
        public PRIME_RequestUnicastFirmwareUpgradeStatus()
        {
            Id = 82;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        public PRIME_RequestUnicastFirmwareUpgradeStatus(byte[] serialData, int offset)
            : base(serialData, offset)
        {}

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestUnicastFirmwareUpgradeStatus(serialData, offset);
        }
    }
}
