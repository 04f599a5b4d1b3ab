/*
 * Represents the DC's reply to a PRIME promote-terminal request as a SimpleMessage, with no fields
 * of its own. It shares the request's Id. The PRIME standard, DC_To_Client direction and Solicited
 * flag set in the constructor are what distinguish it.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MiddleWareAttribute(MiddlewareDevices.Application_Suite, MessageType.Response, 0x2105),
         MessageAttribute("DC", "Device", new string[] { "PRIME" })]
    public class PRIME_PromoteTerminalResponse : SimpleMessage
    {
        #region Constructors
        public PRIME_PromoteTerminalResponse()
        {
            Id = PrimeMessages.PRIME_PromoteTerminal;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        // Parsing is left entirely to the SimpleMessage constructor.
        public PRIME_PromoteTerminalResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        #endregion

        #region Overrides

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_PromoteTerminalResponse(serialData, offset);
        }
        #endregion
    }
}
