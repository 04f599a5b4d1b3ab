/*
 * Carries a PRIME data indication as one Parameters TLV that wraps five inner TLVs: SSAP, DSAP,
 * DAddr, SAddr and SDU. MakeBody copies the public properties into the inner TLVs, serialises them
 * in that order and wraps the result in the Parameters TLV. ReadBody reverses this by reading the
 * outer TLV, indexing the inner ones by ID and copying their values back into the properties. The
 * private TLV fields act as templates that supply the IDs for lookup, and they are replaced by
 * parsed TLVs after a read.
 */
using System.IO;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{    
    [Message("DC", "Device", "PRIME")]
    [MiddleWare(MiddlewareDevices.PRIME_DC, MessageType.Notification, 8461)]
    public class PRIME_DataIndication : Common.BaseMessage
    {
        #region Attributes
        /// <summary>
        /// Outer TLV whose value holds the serialised inner TLVs.
        /// </summary>
        private Common.TLV _ParametersTLV { get; set; }
        private Common.TLV _SSAP_TLV { get; set; }
        private Common.TLV _DSAP_TLV { get; set; }
        private Common.TLV _DAddr_TLV { get; set; }
        private Common.TLV _SAddr_TLV { get; set; }
        private Common.TLV _SDU_TLV { get; set; }

        [MessageData]
        public ushort SSAP { get; set; }       
        [MessageData]
        public ushort DSAP { get; set; }        
        [MessageData]
        public ushort DAddr { get; set; }       
        [MessageData]
        public ushort SAddr { get; set; }        
        [MessageData]
        public ByteArray SDU { get; set; }

        #endregion
        #region Constructor
        public PRIME_DataIndication() 
            : base()
        {
            Id = 18;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.LengthFlag = LengthFlag.Short;
            // The Parameters TLV starts with length 28 and the SDU TLV with no length, and both
            // are reset when the message is built or read.
            _ParametersTLV = new Common.TLV(TLV_Id.Parameters, 28, LengthFlag.Short);
            _SSAP_TLV = new Common.TLV(TLV_Id.SSAP, 2, LengthFlag.Short);
            _DSAP_TLV = new Common.TLV((TLV_Id.DSAP), 2, LengthFlag.Short);
            _DAddr_TLV = new Common.TLV((TLV_Id.DAddr), 2, LengthFlag.Short);
            _SAddr_TLV = new Common.TLV((TLV_Id.SAddr), 2, LengthFlag.Short);
            _SDU_TLV = new Common.TLV(TLV_Id.SDU, LengthFlag.Short);
            // The body length is 4 bytes more than the Parameters value. For example, a 28-byte
            // value gives 32.
            MessageBodyLength = 4 + _ParametersTLV.Value.Length;
        }
        /// <summary>
        /// Chaining to this() creates the template TLVs before ReadMessage, because ReadBody's
        /// lookups need their IDs.
        /// </summary>
        public PRIME_DataIndication(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }
        #endregion
        #region iMessage Abstracts

        /// <summary>
        /// The five inner TLVs go into one stream, and those bytes become the Parameters value. A
        /// fresh stream then receives only the Parameters TLV, so the returned body is that single
        /// outer TLV.
        /// </summary>
        public override byte[] MakeBody()
        {
            _SSAP_TLV.UINT16 = SSAP;
            _DSAP_TLV.UINT16 = DSAP;
            _DAddr_TLV.UINT16 = DAddr;
            _SAddr_TLV.UINT16 = SAddr;
            _SDU_TLV.Value = SDU;
            MemoryStream buffer = new MemoryStream();
            _SSAP_TLV.MakeTLV(buffer);
            _DSAP_TLV.MakeTLV(buffer);
            _DAddr_TLV.MakeTLV(buffer);
            _SAddr_TLV.MakeTLV(buffer);
            _SDU_TLV.MakeTLV(buffer);
            _ParametersTLV.Value = buffer.ToArray();
            // Length is reset to the real size of the inner TLVs so that the outer header matches
            // what follows it.
            _ParametersTLV.Length = _ParametersTLV.Value.Length;
            buffer = new MemoryStream();
            _ParametersTLV.MakeTLV(buffer);

            return buffer.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // Reading the outer TLV moves offset past it, and that moved offset is what ReadBody
            // returns.
            _ParametersTLV = new Common.TLV(serialData, ref offset, LengthFlag.Short);
            Dictionary<ushort, Common.TLV> tlvList = new Dictionary<ushort, Common.TLV>();
            int localOffset = 0;
            while (localOffset < _ParametersTLV.Value.Length)
            {
                Common.TLV tlv = new Common.TLV(_ParametersTLV.Value, ref localOffset, LengthFlag.Short);
                // The indexer overwrites, so if an ID appears twice the later TLV wins and no
                // exception is thrown.
                tlvList[tlv.ID] = tlv;
            }
            // Each lookup uses the template's ID, and a missing inner TLV yields that template
            // with zero length.
            _SSAP_TLV = GetTLV(tlvList, _SSAP_TLV);
            _DSAP_TLV = GetTLV(tlvList, _DSAP_TLV);
            _DAddr_TLV = GetTLV(tlvList, _DAddr_TLV);
            _SAddr_TLV = GetTLV(tlvList, _SAddr_TLV);
            _SDU_TLV = GetTLV(tlvList, _SDU_TLV);
            SSAP = _SSAP_TLV.UINT16;
            DSAP = _DSAP_TLV.UINT16;
            DAddr = _DAddr_TLV.UINT16;
            SAddr = _SAddr_TLV.UINT16;
            SDU = _SDU_TLV.Value;

            return offset;
        }

        /// <summary>
        /// A TLV that is found replaces the template field, so after a read each field holds the
        /// parsed TLV, and a later MakeBody writes into it.
        /// </summary>
        private Common.TLV GetTLV(Dictionary<ushort, Common.TLV> dictionary, Common.TLV tlv)
        {
            // On a miss the template passed in comes back with an empty value.
            Common.TLV found;
            if (!dictionary.TryGetValue(tlv.ID, out found))
            {
                tlv.Length = 0;
                tlv.Value = new byte[0];
                return tlv;
            }
            return found;
        }
        #region iMessageFactory Members

        /// <summary>
        /// The message registers itself as the factory under its ExtendedId.
        /// </summary>
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Each call builds a new instance, so parsed data never lands on the registered
            // factory object.
            PRIME_DataIndication retval = new PRIME_DataIndication(serialData, offset);

            return retval;
        }

        #endregion

        #endregion
    }
}
