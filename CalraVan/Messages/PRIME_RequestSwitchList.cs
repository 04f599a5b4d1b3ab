/*
 * A request with no body fields that asks the DC for the PRIME switch list; it sets its message id
 * and standard, and SimpleMessage parses its serial form.
 */
using System;
using PLC_Host_Message_Library;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Request, 0x1106)]
    public class PRIME_RequestSwitchList : SimpleMessage
    {
        public PRIME_RequestSwitchList()
            :base()
        {
            Id = (UInt16)(DC_MessageId.PRIME_RequestSwitchList);
            MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        public PRIME_RequestSwitchList(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        /// <summary>
        /// Factory entry that builds a new instance from received bytes.
        /// </summary>
        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestSwitchList(serialData, offset);
        }
    }
}
