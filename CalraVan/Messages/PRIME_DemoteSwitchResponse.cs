/*
 * Models the DC's reply to a demote-switch command. The parameterless constructor fills in a
 * PRIME, DC-to-client, solicited header for sending. The byte-array constructor hands the bytes to
 * the SimpleMessage parsing constructor, and CreateMessage builds one new instance per received
 * frame.
 */
using System;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// Reply from the DC to a DemoteSwitch command, sharing its message id.
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x2104)]
    public class PRIME_DemoteSwitchResponse : SimpleMessage
    {
        public PRIME_DemoteSwitchResponse()
            : base()
        {
            this.Id = (uint)MessageId.DemoteSwitch;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
            // The direction and solicited flag, not the id, set this reply apart from the
            // DemoteSwitch command.
            this.MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            this.MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        public PRIME_DemoteSwitchResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Each call parses into a fresh instance rather than filling this one.
            return new PRIME_DemoteSwitchResponse(serialData, offset);
        }
    }
}
