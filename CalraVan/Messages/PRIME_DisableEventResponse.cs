/*
 * Solicited, body-less PRIME reply to DisableEvent. It shares the request's message id and is
 * flagged as flowing from the DC to the client.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Attributes;


namespace CalraVan.Messages
{
    /// <summary>
    /// Response for Disable event messages
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x211A)]
    public class PRIME_DisableEventResponse : SimpleMessage
    {
        #region Construction
        public PRIME_DisableEventResponse()
            : base()
        {
            // Shares the id of PRIME_DisableEvent.
            this.Id = (uint)MessageId.PRIME_DisableEvent;
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.MessageSolication = MessageSolication.Solicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        // Parsing is left entirely to SimpleMessage's byte constructor, so the flag defaults above
        // are not applied to parsed instances.
        public PRIME_DisableEventResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        #endregion

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_DisableEventResponse(serialData, offset);
        }
    }
}
