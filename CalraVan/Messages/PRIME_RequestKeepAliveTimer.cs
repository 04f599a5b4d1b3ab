/*
 * Defines the PRIME request that asks for the keep-alive timer. It is a SimpleMessage built from
 * the PRIME standard and the PRIME_Request_Keep_Alive_Timer id, with no fields of its own. The
 * byte-array constructor decodes through SimpleMessage, and CreateMessage returns a new instance
 * for each frame.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;

namespace CalraVan.Messages
{
    #region Request
    [PLC_Attributes.MessageAttribute("DC", "Host", "Prime")]
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Unsolicited, 4360)]
    public class PRIME_RequestKeepAliveTimer : SimpleMessage
    {
        public PRIME_RequestKeepAliveTimer() :base(DC_Standard.PRIME, MessageId.PRIME_Request_Keep_Alive_Timer)
        {
                
        }
        public PRIME_RequestKeepAliveTimer(byte[] serialData, int offset) :base(serialData, offset)
        {
        }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestKeepAliveTimer(serialData, offset);
        }
    }
    #endregion
}
