/*
 * Represents a PRIME event reporting a demoted node, identified by its EUI. It can be built empty
 * or from a parsed PRIME_Event.
 */
using System;

namespace CalraVan.Messages.PRIME_Messages
{
    [PLC_Attributes.Message("DC", "Device", "Prime")]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.Prime, PLC_Attributes.MessageType.Response, 0x220A)]
    public class NodeDemoted : PRIME_Event
    {
        [PLC_Attributes.MessageData()]
        public ApplicationSuiteLibrary.ByteArray EUI { get; set; }

        public NodeDemoted()
            : base()
        {
            EventId = PRIME_EventId.NodeDemoted;
            // A fresh instance gets a six-byte EUI buffer rather than null.
            EUI = new ApplicationSuiteLibrary.ByteArray(6);
        }
        /// <summary>
        /// The EUI comes from the SourceAddress entry in the base event's specific-info TLVs. Any
        /// failure while looking it up or casting it becomes an InvalidMessageException.
        /// </summary>
        public NodeDemoted(PRIME_Event msg)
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
