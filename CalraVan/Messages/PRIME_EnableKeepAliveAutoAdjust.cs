/*
 * Builds the PRIME command that turns on keep-alive auto adjust. It has no fields of its own, so
 * SimpleMessage does all the building and parsing from the PRIME standard and the message id.
 */
using PLC_Attributes;
using ApplicationSuiteLibrary;


namespace CalraVan.Messages
{
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Command, 4369)]
    [Message("DC", "Host", "PRIME")]
    public class PRIME_EnableKeepAliveAutoAdjust : SimpleMessage
    {
        public PRIME_EnableKeepAliveAutoAdjust()
            : base(DC_Standard.PRIME, MessageId.PRIME_Enable_Keep_Alive_AutoAdjust)
        {                       
        }
        /// <summary>
        /// The parsing constructor goes straight to SimpleMessage, which reads the frame at offset.
        /// </summary>
        public PRIME_EnableKeepAliveAutoAdjust(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        #region iMessageFactory Members

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_EnableKeepAliveAutoAdjust(serialData, offset);
        }

        #endregion
    }
}
