/*
 * Defines the PRIME promote-terminal request as a PRIME_UnregisterNode that differs only in its
 * message id, so it keeps the parent's body layout. The byte-array constructor implicitly runs the
 * parent's parameterless constructor before ReadMessage. CreateMessage builds this type, so the
 * registry yields a promote-terminal message.
 */
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", new string[] { "PRIME"}),
        MiddleWareAttribute(MiddlewareDevices.Application_Suite, MessageType.Request, 0x1105)]
    public class PRIME_PromoteTerminal : PRIME_UnregisterNode
    {
        #region Constructors
        public PRIME_PromoteTerminal()
            : base()
        {
            Id = PrimeMessages.PRIME_PromoteTerminal;
        }

        public PRIME_PromoteTerminal(byte[] serialData, int offset)
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion

        #region Overrides
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_PromoteTerminal(serialData, offset);
        }
        #endregion
    }
}
