/*
 * Represents a PRIME data request going from the client to the DC, with Id 16. It nests SSAP,
 * DSAP, DAddr, TRX_Handle and the SDU bytes as TLVs inside one Parameters TLV. MakeBody builds the
 * inner TLVs and wraps them in that outer TLV. ReadBody unwraps the outer TLV, hands its value to
 * the base Read_TLV, and pulls each field back with the base GetTLV.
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
    [MessageAttribute("DC", "Host", "Prime")]
    [MiddleWareAttribute(MiddlewareDevices.TI_Prime, MessageType.Actuate, 4364)]
    public class PRIME_DataRequest : BaseMessage
    {
        #region MessageDataAttribute
        [MessageDataAttribute] public UInt16 SSAP { get; set; }
        [MessageDataAttribute] public UInt16 DSAP { get; set; }
        [MessageDataAttribute] public UInt16 DAddr { get; set; }
        [MessageDataAttribute] public UInt32 TRX_Handle { get; set; }
        /// <summary>
        /// SDU is converted to and from byte[] by casts in MakeBody and ReadBody.
        /// </summary>
        [MessageDataAttribute] public ByteArray SDU { get; set; }
        #endregion

        private TLV _ParametersTLV { get; set; }
        private TLV _SSAP_TLV { get; set; }
        private TLV _DSAP_TLV { get; set; }
        private TLV _DAddr_TLV { get; set; }
        private TLV _TRX_Handle_TLV { get; set; }
        private TLV _SDU_TLV { get; set; }

        public PRIME_DataRequest()
            : base()
        {
            this.Id = 16;

            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.LengthFlag = LengthFlag.Short;

            _ParametersTLV = new TLV(TLV_Id.Parameters, 30, LengthFlag.Short);
            _SSAP_TLV = new TLV(TLV_Id.SSAP, 2, LengthFlag.Short);
            _DSAP_TLV = new TLV(TLV_Id.DSAP, 2, LengthFlag.Short);
            _DAddr_TLV = new TLV(TLV_Id.DAddr, 2, LengthFlag.Short);
            _TRX_Handle_TLV = new TLV(TLV_Id.TRX_Handle, 4, LengthFlag.Short);
            // Unlike the other TLVs, the SDU TLV has no fixed size, and its value comes from SDU
            // each time a body is built.
            _SDU_TLV = new TLV(TLV_Id.SDU, LengthFlag.Short);

            MessageBodyLength = 4 + _ParametersTLV.Value.Length;
        }

        public PRIME_DataRequest(Byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            MemoryStream stream = new MemoryStream();

            _SSAP_TLV.UINT16 = this.SSAP;
            _DSAP_TLV.UINT16 = this.DSAP;
            _DAddr_TLV.UINT16 = this.DAddr;
            _TRX_Handle_TLV.UINT32 = this.TRX_Handle;
            _SDU_TLV.Value = (byte[])this.SDU;

            _SSAP_TLV.MakeTLV(stream);
            _DSAP_TLV.MakeTLV(stream);
            _DAddr_TLV.MakeTLV(stream);
            _TRX_Handle_TLV.MakeTLV(stream);
            _SDU_TLV.MakeTLV(stream);

            _ParametersTLV.Value = stream.ToArray();
            // The length is set from the real inner bytes, which include the variable SDU, so the
            // initial 30 is not what gets written.
            _ParametersTLV.Length = _ParametersTLV.Value.Length;


            stream = new MemoryStream();
            _ParametersTLV.MakeTLV(stream);

            return stream.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            _ParametersTLV = new TLV(serialData, ref offset, LengthFlag.Short);
            // Only the inner value is given to Read_TLV, and its return value is not used; the
            // method's result is the offset after the outer TLV.
            this.Read_TLV(_ParametersTLV.Value, 0);

            _SSAP_TLV = this.GetTLV(_SSAP_TLV);
            _DSAP_TLV = this.GetTLV(_DSAP_TLV);
            _DAddr_TLV = this.GetTLV(_DAddr_TLV);
            _TRX_Handle_TLV = this.GetTLV(_TRX_Handle_TLV);
            _SDU_TLV = this.GetTLV(_SDU_TLV);

            this.SSAP = _SSAP_TLV.UINT16;
            this.DSAP = _DSAP_TLV.UINT16;
            this.DAddr = _DAddr_TLV.UINT16;
            this.TRX_Handle = _TRX_Handle_TLV.UINT32;
            // Casts the raw value back to ByteArray.
            this.SDU = (ByteArray)_SDU_TLV.Value;

            return offset;
        }

        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Returns a new instance parsed from serialData at offset and leaves this one
            // untouched.
            PRIME_DataRequest newMessage = new PRIME_DataRequest(serialData, offset);
            return newMessage;
        }
    }
}
