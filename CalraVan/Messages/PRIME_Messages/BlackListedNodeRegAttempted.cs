/*
 * Represents a PRIME event about a blacklisted node attempting registration, carrying the node's
 * EUI. It can be built empty for sending or from an already parsed PRIME_Event.
 */
using System;

namespace CalraVan.Messages.PRIME_Messages
{
    [PLC_Attributes.Message("DC", "Device", "Prime")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x2212)]
    public class BlackListedNodeRegAttempted : PRIME_Event
    {
        [PLC_Attributes.MessageData()]
        public ApplicationSuiteLibrary.ByteArray EUI { get; set; }

        public BlackListedNodeRegAttempted()
            : base()
        {
            EventId = PRIME_EventId.BlackListedNodeRegAttempted;
            // A new event gets a six-byte EUI buffer instead of null.
            EUI = new ApplicationSuiteLibrary.ByteArray(6);
        }
        /// <summary>
        /// Takes the SourceAddress entry from the specific-info TLVs that the base event has
        /// already parsed. Any exception from the lookup or the cast to ByteArray is rethrown as an
        /// InvalidMessageException that keeps the original message text.
        /// </summary>
        public BlackListedNodeRegAttempted(PRIME_Event msg)
            : base(msg)
        {
            try
            {
                EUI = (ApplicationSuiteLibrary.ByteArray)_SpecificInfoDictionary[(ushort)PRIME_TlvId.SourceAddress].Value;
            }
            catch (Exception e)
            {
                throw new ApplicationSuiteLibrary.InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }
    }
}
