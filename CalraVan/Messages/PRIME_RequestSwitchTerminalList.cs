/*
 * A request for the terminal list of a PRIME switch, whose body is a single LSID TLV. MakeBody
 * writes that TLV, ReadBody parses it back, and the LSID property reads and writes the TLV
 * directly.
 */
using System;
using System.Collections.Generic;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Host", "PRIME")]
    [MiddleWareAttribute(MiddlewareDevices.LinkPro, MessageType.Request, 0x1107)]
    public class PRIME_RequestSwitchTerminalList : Common.BaseMessage
    {
        private Common.TLV LSID_TLV;

        public PRIME_RequestSwitchTerminalList()
        {
            Id = (UInt16)DC_MessageId.PRIME_RequestSwitchTerminalList;
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;

            // The LSID TLV is built with a 2-byte length and the value 0, so a request made in
            // code can be sent without setting LSID.
            LSID_TLV = new Common.TLV();
            LSID_TLV.ID = (UInt16)TLV_ID.LSID;
            LSID_TLV.Length = 2;
            LSID_TLV.UINT16 = 0x0000;
            // The body length is fixed at 6 while the body is only the LSID TLV; it is not
            // recomputed from what MakeBody writes.
            base.MessageBodyLength = 0x0006;
        }

        /// <summary>
        /// This form does not call the parameterless constructor, so LSID_TLV comes only from
        /// ReadBody.
        /// </summary>
        public PRIME_RequestSwitchTerminalList(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            System.IO.MemoryStream buff = new System.IO.MemoryStream();

            LSID_TLV.MakeTLV(buff);

            return buff.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // Reading the TLV advances offset, and that offset is returned so the caller knows
            // where the body ends.
            LSID_TLV = new Common.TLV(serialData, ref offset, LengthFlag.Short);
            return offset;
        }

        public override KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[] RegisterMessage()
        {
            // Registers this instance as the factory for its ExtendedId; CreateMessage below
            // builds new instances from bytes.
            return new KeyValuePair<UInt64, ApplicationSuiteLibrary.iMessageFactory>[1] { new KeyValuePair<ulong, ApplicationSuiteLibrary.iMessageFactory>(this.ExtendedId, this) };
        }


        [MessageDataAttribute]
        public UInt16 LSID
        {
            get { return LSID_TLV.UINT16; }
            set { LSID_TLV.UINT16 = value; }
        }

        #region iMessageFactory Members

        public override ApplicationSuiteLibrary.iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_RequestSwitchTerminalList(serialData, offset);
        }

        #endregion
    }
}
