/*
 * Turns a generic PRIME event into a node deregistration event that carries the node's EUI. The
 * converting constructor copies the base event state and takes the EUI from the event's
 * specific-info dictionary.
 */
namespace CalraVan.Messages.PRIME_Messages {
	using System;

	using ApplicationSuiteLibrary;
	using PLC_Attributes;

	[MessageAttribute("DC", "Device", new string[] { "Prime" })]
	[MiddleWareAttribute(MiddlewareDevices.Serial, MessageType.Response, 0x2202)]
	public class NodeDeregistration : PRIME_Event {
		#region Properties
		[MessageData]
        public ByteArray EUI { get; set; }
		#endregion

		#region Constructors 
		// The default instance marks itself as a deregistration event.
		public NodeDeregistration() {
            this.EventId = PRIME_EventId.NodeDereg;
			EUI = new ByteArray(6);
		}

        // Takes the EUI from the specific-info entry with key 0x0603.
        public NodeDeregistration(PRIME_Event msg)
            : base(msg) 
        {
            try {
                // EUI
                EUI = (ByteArray)_SpecificInfoDictionary[(ushort)0x0603].Value;
            }
            catch ( Exception e ) {
                // Any failure in the lookup or the cast is rethrown as InvalidMessageException
                // with the original message text appended; the original exception is not kept as
                // the inner exception.
                throw new InvalidMessageException("Invalid Node Registration event message: " + e.Message);
            }
        }
		#endregion
	}
}
