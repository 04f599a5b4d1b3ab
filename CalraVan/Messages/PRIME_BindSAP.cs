/*
 * Defines the PRIME Bind SAP request sent from client to DC, whose payload is a SAP number in a
 * SAP TLV nested inside a Parameters TLV. The SAP property reads and writes straight through to
 * the inner TLV. MakeBody serializes the inner TLV and then the outer one, and ReadBody undoes
 * this in reverse. RegisterMessage and CreateMessage let a registry build instances from received
 * bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationSuiteLibrary;
using Common;
using System.IO;
using PLC_Attributes;

namespace CalraVan.Messages
{
    [ MiddleWareAttribute(MiddlewareDevices.Application_Suite, MessageType.Request, 0x110B),
        MessageAttribute("DC", "Host", new string[] { "Prime" })]
    public class PRIME_BindSAP : BaseMessage
    {
        #region TLVs
        private TLV _ParametersTLV { get; set; }
        private TLV _SAP_TLV { get; set; }
        #endregion
        #region Constructors
        public PRIME_BindSAP()
        {
            Id = PrimeMessages.PRIME_Bind_SAP;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.LengthFlag = LengthFlag.Short;
            // Both TLVs are created here so SAP can be set before MakeBody. ReadBody replaces them
            // when parsing.
            _ParametersTLV = new TLV(TLV_Id.Parameters, (UInt16)6, LengthFlag.Short);
            _SAP_TLV = new TLV(TLV_Id.SAP, (UInt16)2, LengthFlag.Short);
            MessageBodyLength = 4 + _ParametersTLV.Value.Length;
        }

        public PRIME_BindSAP(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region Properties
        [MessageDataAttribute]
        public UInt16 SAP
        {
            get { return _SAP_TLV.UINT16; }
            set { _SAP_TLV.UINT16 = value; }
        }
        #endregion

        #region Overrides
        public override byte[] MakeBody()
        {
            MemoryStream stream = new MemoryStream();
            _SAP_TLV.MakeTLV(stream);
            // The inner TLV is written first so the outer value holds its current bytes. A fresh
            // stream then holds only the outer TLV, which forms the whole body.
            _ParametersTLV.Value = stream.ToArray();
            stream = new MemoryStream();
            _ParametersTLV.MakeTLV(stream);
            return stream.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // Only this outer read advances offset. The SAP TLV is read from position 0 of the
            // outer value.
            _ParametersTLV = new TLV(serialData, ref offset, LengthFlag.Short);
            _SAP_TLV = new TLV(_ParametersTLV.Value, 0, LengthFlag.Short);
            return offset;
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Holds one entry, keyed by ExtendedId, with this instance as the factory whose
            // CreateMessage is called.
            return new System.Collections.Generic.KeyValuePair<ulong, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_BindSAP message = new PRIME_BindSAP(serialData, offset);
            return message;
        }
        #endregion
    }
}
