/*
 * Body-less PRIME command asking the DC for its active node list; it sets only the message id and
 * the PRIME standard flag on top of SimpleMessage's defaults.
 */
using System;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// Request active list of nodes from DC
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Command, 0x1100)]
    public class PRIME_RequestActiveNodeList : SimpleMessage
    {
        public PRIME_RequestActiveNodeList()
            : base()
        {
            this.Id = (uint)MessageId.RequestActiveList;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
        }

        // Incoming frames are parsed by SimpleMessage's byte constructor, so the id and standard
        // set above are not applied to parsed instances.
        public PRIME_RequestActiveNodeList(byte[] serialData, int offset)
            : base(serialData, offset)
        {
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestActiveNodeList(serialData, offset);
        }
    }
}
