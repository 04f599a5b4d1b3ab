using Common;

namespace CalraVan.Messages
{
    /// <summary>
    /// Response Id: 0x56
    /// Response to PRIME AddToBlackList Command
    /// </summary>
    [PLC_Attributes.Message("DC", "Device", new string[] { "PRIME" })]
    [PLC_Attributes.MiddleWare(PLC_Attributes.MiddlewareDevices.RALMETOR_Base, PLC_Attributes.MessageType.MessageResult, 0x2113)]
    public class PRIME_AddToBlackListResponse : SimpleMessage
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public PRIME_AddToBlackListResponse()
        {
            // Same id as the request; the two messages differ only in direction and solicitation
            // flags, and their ExtendedId keys stay distinct only if those bits survive the 0xAF
            // mask.
            Id = 0x56;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            // Overrides the G3 default set by the SimpleMessage constructor, which runs first.
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        public PRIME_AddToBlackListResponse(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }
        /// <summary>
        /// Creates A new Simple Message
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return (ApplicationSuiteLibrary.iBaseMessage)new PRIME_AddToBlackListResponse(serialData, offset);
        }

    }
}
