/*
 * Builds the PRIME request for the DC's unicast connections. It reuses PRIME_UnregisterNode's
 * setup and body and changes only the Id to 66, the same Id that PRIME_ReceiveUnicastConnections
 * uses.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Command, 4366)]
    [Message("DC", "HOST", "PRIME")]
    public class PRIME_RequestUnicastConnections : PRIME_UnregisterNode
    {
        public PRIME_RequestUnicastConnections()
            : base()
        {
            // This replaces whatever Id the base constructor set and keeps the rest of its setup.
            Id = 66;
        }
        /// <summary>
        /// This constructor does not chain to the one above, so the Id comes only from what
        /// ReadMessage reads.
        /// </summary>
        public PRIME_RequestUnicastConnections(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #region iMessageFactory Members

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestUnicastConnections(serialData, offset);
        }

        #endregion

    }
}
