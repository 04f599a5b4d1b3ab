/*
 * The DC's reply to the firmware-upgrade request: a SimpleMessage whose parameterless constructor
 * marks it as a solicited PRIME message travelling from DC to client under the upgrade id.
 */
using System;

using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Device", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Response, 0x2101)]
    public class PRIME_StartUnicastFirmwareUpgradeResponse : SimpleMessage
    {

        public PRIME_StartUnicastFirmwareUpgradeResponse()
        {

            Id = (UInt16)(DC_MessageId.Upgrade);
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        /// <summary>
        /// SimpleMessage parses the received bytes; the constructor above is not run for this form.
        /// </summary>
        public PRIME_StartUnicastFirmwareUpgradeResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }


        /// <summary>
        /// Builds a fresh instance from received bytes rather than returning this one.
        /// </summary>
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_StartUnicastFirmwareUpgradeResponse(serialData, offset);
        }
    }
}
