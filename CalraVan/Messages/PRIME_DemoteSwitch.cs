/*
 * PRIME command that reuses the unregister-node body, a NID TLV packed from SID and LNID, under a
 * different message id.
 */
using System;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// Request to disable a switch as Service Node functionality.
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Command, 0x1104)]
    public class PRIME_DemoteSwitch : PRIME_UnregisterNode
    {
        public PRIME_DemoteSwitch()
            : base()
        {
            // Only the id differs from the base request; building and parsing the body come from
            // PRIME_UnregisterNode.
            this.Id = (uint)MessageId.DemoteSwitch;
        }
        // Chains to the base's parameterless constructor rather than this class's, so the Id
        // assignment above is skipped before ReadMessage runs.
        public PRIME_DemoteSwitch(byte[] serialData, int offset)
            : base()
        {
            this.ReadMessage(serialData, offset);
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_DemoteSwitch(serialData, offset);
        }
    }
}
