/*
 * Represents a PRIME data confirm whose five fields travel as TLVs nested inside a single
 * Parameters TLV. MakeBody writes the inner TLVs into one stream and wraps those bytes as the
 * Parameters value. ReadBody reverses this: it reads the outer TLV, splits its value into inner
 * TLVs keyed by id, and copies the values into the public properties. RegisterMessage and
 * CreateMessage let this instance act as the factory that builds parsed confirms.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

using Common;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [MiddleWareAttribute(MiddlewareDevices.TI_Prime, MessageType.Response, 8460)]
    [MessageAttribute("DC", "Device", "Prime")]
    public class PRIME_DataConfirm : BaseMessage
    {
        #region MessageDataAttribute
        /// <summary>
        /// The public properties hold the values, and the matching private TLVs below are only
        /// working holders for encoding and decoding them.
        /// </summary>
        [MessageDataAttribute] public UInt16 SSAP { get; set; }
        [MessageDataAttribute] public UInt16 DSAP { get; set; }
        [MessageDataAttribute] public UInt16 DAddr { get; set; }
        [MessageDataAttribute] public UInt32 TRX_Handle { get; set; }
        [MessageDataAttribute] public UInt16 Status { get; set; }
        #endregion

        private TLV _ParametersTLV { get; set; }
        private TLV _SSAP_TLV { get; set; }
        private TLV _DSAP_TLV { get; set; }
        private TLV _DAddr_TLV { get; set; }
        private TLV _TRX_Handle_TLV { get; set; }
        private TLV _Status_TLV { get; set; }

        public PRIME_DataConfirm()
            : base()
        {
            this.Id = 17;

            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.LengthFlag = LengthFlag.Short;

            // The inner values take 2+2+2+4+2 = 12 bytes. The 32 here is only a starting size,
            // since MakeBody replaces the value and length with what it actually writes.
            _ParametersTLV = new TLV(TLV_Id.Parameters, 32, LengthFlag.Short);
            _SSAP_TLV = new TLV(TLV_Id.SSAP, 2, LengthFlag.Short);
            _DSAP_TLV = new TLV(TLV_Id.DSAP, 2, LengthFlag.Short);
            _DAddr_TLV = new TLV(TLV_Id.DAddr, 2, LengthFlag.Short);
            _TRX_Handle_TLV = new TLV(TLV_Id.TRX_Handle, 4, LengthFlag.Short);
            _Status_TLV = new TLV(TLV_Id.Status, 2, LengthFlag.Short);
        
            // With the 32-byte initial value, this gives a body length of 36.
            MessageBodyLength = 4 + _ParametersTLV.Value.Length;
        }

        public PRIME_DataConfirm(Byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            // The inner TLVs are written in the order SSAP, DSAP, DAddr, TRX_Handle, Status.
            MemoryStream stream = new MemoryStream();
            _SSAP_TLV.UINT16 = this.SSAP;
            _DSAP_TLV.UINT16 = this.DSAP;
            _DAddr_TLV.UINT16 = this.DAddr;
            _TRX_Handle_TLV.UINT32 = this.TRX_Handle;
            _Status_TLV.UINT16 = this.Status;

            _SSAP_TLV.MakeTLV(stream);
            _DSAP_TLV.MakeTLV(stream);
            _DAddr_TLV.MakeTLV(stream);
            _TRX_Handle_TLV.MakeTLV(stream);
            _Status_TLV.MakeTLV(stream);

            _ParametersTLV.Value = stream.ToArray();
            // Length must follow the new value before the outer TLV is written, otherwise the
            // initial 32 would be written as the length.
            _ParametersTLV.Length = _ParametersTLV.Value.Length;

            // A fresh stream keeps the inner bytes from being written ahead of the outer TLV.
            stream = new MemoryStream();
            _ParametersTLV.MakeTLV(stream);

            return stream.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV constructor moves offset past the whole Parameters TLV, so the offset
            // returned points just after it.
            _ParametersTLV = new TLV(serialData, ref offset, LengthFlag.Short);

            Dictionary<UInt16, TLV> Dictionary = new Dictionary<ushort, TLV>();

            int newOffset = 0;
            // Each inner TLV constructor advances newOffset. If an id appears twice, the later TLV
            // replaces the earlier one in the dictionary.
            while (newOffset < _ParametersTLV.Value.Length)
            {
                TLV tlv = new TLV(_ParametersTLV.Value, ref newOffset, LengthFlag.Short);
                Dictionary[tlv.ID] = tlv;
            }

            _SSAP_TLV = GetTLV(Dictionary, _SSAP_TLV);
            _DSAP_TLV = GetTLV(Dictionary, _DSAP_TLV);
            _DAddr_TLV = GetTLV(Dictionary, _DAddr_TLV);
            _TRX_Handle_TLV = GetTLV(Dictionary, _TRX_Handle_TLV);
            _Status_TLV = GetTLV(Dictionary, _Status_TLV);

            this.SSAP = _SSAP_TLV.UINT16;
            this.DSAP = _DSAP_TLV.UINT16;
            this.DAddr = _DAddr_TLV.UINT16;
            this.TRX_Handle = _TRX_Handle_TLV.UINT32;
            this.Status = _Status_TLV.UINT16;

            return offset;
        }

        /// <summary>
        /// When the id is absent, the existing holder is emptied to length 0 and a zero-length
        /// value and then returned, so each field always gets a non-null TLV.
        /// </summary>
        private TLV GetTLV(Dictionary<UInt16, TLV> dictionary, TLV tlv)
        {
            TLV found;
            if (!dictionary.TryGetValue(tlv.ID, out found))
            {
                tlv.Length = 0;
                tlv.Value = new byte[0];
                return tlv;
            }

            return found;
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // Registers a single entry keyed by ExtendedId, with this instance as the factory.
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_DataConfirm newMessage = new PRIME_DataConfirm(serialData, offset);
            return newMessage;
        }
    }
}
