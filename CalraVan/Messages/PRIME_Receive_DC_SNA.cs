/*
 * Represents the PRIME DC_SNA response, whose body is a single short-length TLV holding a 6-byte
 * EUI. The EUI property reads and writes that TLV's value array. MakeBody writes the TLV as the
 * whole body, and ReadBody reads it back by replacing EUI_TLV. RegisterMessage and CreateMessage
 * follow the same factory pattern as PRIME_BindSAP.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using System.IO;
using Common;

namespace CalraVan.Messages
{
    [MessageAttribute("DC", "Device", new string[] { "PRIME" }),
        MiddleWareAttribute(MiddlewareDevices.Application_Suite, MessageType.Response, 0x2116)]
    public class PRIME_Receive_DC_SNA : BaseMessage
    {

        #region TLVs
        public TLV EUI_TLV { get; set; }
        #endregion

        #region Constructors
        public PRIME_Receive_DC_SNA()
            : base()
        {
            Id = PrimeMessages.PRIME_DC_SNA;
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
            // The default body is a zero-filled 6-byte EUI. The length of 10 is those 6 bytes plus
            // the same 4 that PRIME_BindSAP adds to its TLV value length.
            EUI_TLV = new TLV(0x0603, LengthFlag.Short);
            EUI_TLV.Length = 6;
            EUI_TLV.Value = new byte[6];
            MessageBodyLength = 10;
        }

        public PRIME_Receive_DC_SNA(byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region Properties
        [MessageDataAttribute]
        public byte[] EUI
        {
            // Returns the array itself, so writing into it changes what MakeBody emits.
            get { return EUI_TLV.Value; }
            set { EUI_TLV.Value = value; }
        }
        #endregion

        #region Overrides
        public override byte[] MakeBody()
        {
            MemoryStream stream = new MemoryStream();
            EUI_TLV.MakeTLV(stream);
            return stream.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV constructor advances offset past the EUI TLV, and that position is what this
            // method returns.
            EUI_TLV = new TLV(serialData, ref offset, LengthFlag.Short);
            return offset;
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_Receive_DC_SNA message = new PRIME_Receive_DC_SNA(serialData, offset);
            return message;
        }
        #endregion
    }
}
