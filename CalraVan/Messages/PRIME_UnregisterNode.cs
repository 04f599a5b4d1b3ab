/*
 * PRIME command asking the DC to unregister one node. The node is given as SID and LNID, which
 * MakeBody packs into one 32-bit NID carried in a 4-byte short-length TLV. ReadBody stores the
 * received NID TLV without unpacking it into SID and LNID. PRIME_DemoteSwitch reuses this body.
 */
using System;
using System.Collections.Generic;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using Common;
using System.IO;


namespace CalraVan.Messages
{
    /// <summary>
    /// Request node unregistration to DC
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "PRIME" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Command, 0x1103)]
    public class PRIME_UnregisterNode : BaseMessage
    {
        // Created by the parameterless constructor and replaced by ReadBody; MakeBody rewrites its
        // value on every call.
        private TLV _NID_TLV;

        #region Construction
        public PRIME_UnregisterNode()
            : base()
        {
            this.Id = (uint)MessageId.UnregisterNode;
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = DC_Standard.PRIME;
            this._NID_TLV = new TLV(TLV_Id.NID, 4, LengthFlag.Short);
            // 8 is the 4-byte NID value plus 4 bytes of TLV overhead.
            this.MessageBodyLength = 8;
        }
        // Chains to base() rather than this(), so _NID_TLV stays null until ReadBody assigns it.
        public PRIME_UnregisterNode(byte[] serialData, int offset)
            : base()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Logical Network ID
        /// </summary>
        [MessageData]
        public UInt16 LNID { get; set; }

        /// <summary>
        /// Subnetwork ID
        /// </summary>
        [MessageData]
        public UInt16 SID { get; set; }
        #endregion

        #region Base Messages
        public override byte[] MakeBody()
        {
            // SID is shifted left by 14 and LNID is added into the low bits. Example: SID 3, LNID
            // 5 gives (3 << 14) + 5 = 49157. An LNID of 16384 or more carries into the SID bits.
            UInt32 nid = this.SID;
            nid <<= 14;
            nid += this.LNID;
            this._NID_TLV.UINT32 = nid;

            MemoryStream ms = new MemoryStream();
            this._NID_TLV.MakeTLV(ms);
            return ms.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The parsed TLV replaces the one built in the constructor; SID and LNID are left
            // unchanged.
            this._NID_TLV = new TLV(serialData, ref offset, LengthFlag.Short);
            return offset;
        }

        // Registers this instance as the factory for its own ExtendedId.
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[]
            {
                new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this)
            };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_UnregisterNode(serialData, offset);
        }
        #endregion
    }
}
