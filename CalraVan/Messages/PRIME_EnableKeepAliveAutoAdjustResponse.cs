/*
 * Defines the PRIME DC's reply to the enable-keep-alive-auto-adjust command. It uses the same
 * message id as the command and is told apart by its flags, which mark it as a solicited message
 * from the DC to the client.
 */
using PLC_Attributes;
using ApplicationSuiteLibrary;


namespace CalraVan.Messages
{
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Notification, 8465)]
    [Message("DC", "Device", "PRIME")]
    public class PRIME_EnableKeepAliveAutoAdjustResponse : SimpleMessage
    {
        public PRIME_EnableKeepAliveAutoAdjustResponse()
            : base(DC_Standard.PRIME, MessageId.PRIME_Enable_Keep_Alive_AutoAdjust)
        {
            // These flags are set after the base constructor so that they override its defaults.
            // The parsing constructor skips them and goes straight to the base.
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }
        public PRIME_EnableKeepAliveAutoAdjustResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        #region iMessageFactory Members

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_EnableKeepAliveAutoAdjustResponse(serialData, offset);
        }

        #endregion
    }
}
