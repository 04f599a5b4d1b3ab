/*
 * Defines the PRIME device's response to a node unregistration. The default constructor marks Id
 * 72 as a solicited DC-to-client message, while the byte-array constructor hands decoding to
 * SimpleMessage.
 */
namespace CalraVan.Messages
{
	using ApplicationSuiteLibrary;
	using Common;
	using Enums;
	using PLC_Attributes;
	using PLC_Message_Library;

    [Message("DC", "Device", "PRIME")]
    [MiddleWare(MiddlewareDevices.TI_PRIME_MAC_Generic, MessageType.Response, 8451)]
    public class PRIME_UnregisterNodeResponse : SimpleMessage
    {
        public PRIME_UnregisterNodeResponse() 
        {
            Id = 72;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        public PRIME_UnregisterNodeResponse(byte[] serialData, int offset): base(serialData,offset)
        { }

        /// <summary>
        /// Returns a new instance decoded from serialData starting at offset, and leaves this
        /// instance unchanged.
        /// </summary>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_UnregisterNodeResponse(serialData, offset);
        }
    }
}
