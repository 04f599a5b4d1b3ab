/*
 * Represents the data concentrator's reply to a PRIME remove-from-blacklist request and relies on
 * SimpleMessage for its body. The parameterless constructor marks it as a solicited, DC-to-client
 * PRIME message with the same message id as the request. The byte-array constructor and
 * CreateMessage leave parsing to the base class.
 */
using System.Linq;
using IP_Protocols;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages
{
    /// <summary>
    /// Message: PRIME_RemoveFromBlackList
    /// Description: Response from DC to remove from blacklist message
    /// </summary>
    [Message("DC", "Device", "PRIME"),
    MiddleWare(MiddlewareDevices.PRIME_DC_Infrastructure, MessageType.Response, 8468)]
    public class PRIME_RemoveFromBlackListResponse : SimpleMessage
    {
        public PRIME_RemoveFromBlackListResponse()
        {
            // Uses the same MessageId.PRIME_RemoveFrmBlckLst as the request. The two differ in the
            // direction flag set next.
            this.Id = (uint)MessageId.PRIME_RemoveFrmBlckLst;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.MessageSolication = MessageSolication.Solicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        /// <summary>
        /// No flags are set on this path. The SimpleMessage constructor fills the instance from
        /// serialData at offset.
        /// </summary>
        public PRIME_RemoveFromBlackListResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        /// <summary>
        /// Returns a new parsed instance on each call, so each incoming message gets its own
        /// object.
        /// </summary>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RemoveFromBlackListResponse(serialData, offset);
        }
    }
}
