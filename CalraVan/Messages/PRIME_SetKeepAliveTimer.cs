/*
 * Encodes and decodes the PRIME request that sets the keep-alive timer, message id 80, along with
 * its response. The request keeps the 16-bit timer in a private short-length TLV with id 1554. The
 * property reads and writes that TLV, MakeBody serialises it as the whole body, and ReadBody
 * replaces it with the parsed one. The response subclass reuses all of this and changes only the
 * header flags.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;
using System.IO;

namespace CalraVan.Messages
{
    #region Set KeepAliveTimer
    [PLC_Attributes.MessageAttribute("DC", "Host", "Prime")]
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Unsolicited, 4361)]
    public class PRIME_SetKeepAliveTimer : BaseMessage
    {
        private TLV KeepAliveTimer_TLV{get; set;}
        public PRIME_SetKeepAliveTimer()
        {
            Id = 80;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            MessageFlag.DC_Standard = DC_Standard.PRIME;

            KeepAliveTimer_TLV = new TLV((UInt16)1554, LengthFlag.Short);

            // The TLV starts with a zeroed two-byte value, so KeepAliveTimer reads 0 and MakeBody
            // has something to write before anything is set or parsed.
            KeepAliveTimer_TLV.Length = 2;
            KeepAliveTimer_TLV.Value = new byte[2];

            // 4 plus the two-byte value gives a body length of 6.
            MessageBodyLength = 4 + KeepAliveTimer_TLV.Value.Length;
        }
        /// <summary>
        /// Chains to the default constructor so that the flags and the TLV exist before ReadMessage
        /// parses the data.
        /// </summary>
        public PRIME_SetKeepAliveTimer(byte[] serialData, int offset):this()
        {
            ReadMessage(serialData, offset);
        }

        [MessageDataAttribute()]
        public UInt16 KeepAliveTimer
        {
            get
            {
                return KeepAliveTimer_TLV.UINT16;
            }
            set
            {
                KeepAliveTimer_TLV.UINT16 = value;
            }
        }

        public override byte[] MakeBody()
        {
            MemoryStream body = new MemoryStream();
            
            KeepAliveTimer_TLV.MakeTLV(body);

            return body.ToArray();

        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            // The parsed TLV replaces the default one, and its constructor moves offset past it.
            KeepAliveTimer_TLV = new TLV(serialData, ref offset, LengthFlag.Short);
            return offset;
        }
        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(this.ExtendedId, this) };
        }
        /// <summary>
        /// Decodes a set request.
        /// </summary>
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            return new PRIME_SetKeepAliveTimer(serialData, offset);
        }
    }
    #endregion

    #region Response
    [PLC_Attributes.MessageAttribute("DC", "Device", "Prime")]
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Response, 8457)]
    public class PRIME_SetKeepAliveTimerResponse : PRIME_SetKeepAliveTimer
    {
        private TLV KeepAliveTimer_TLV{get; set;}
        /// <summary>
        /// The base default constructor runs first and sets id 80 and the TLV; this constructor
        /// then marks the message DC_To_Client and solicited.
        /// </summary>
        public PRIME_SetKeepAliveTimerResponse()
        {
            MessageFlag.DC_Standard = DC_Standard.PRIME;
            MessageFlag.MessageDirection = MessageDirection.DC_To_Client;
            MessageFlag.MessageSolication = MessageSolication.Solicited;
        }

        public PRIME_SetKeepAliveTimerResponse(byte[] serialData, int offset) : base(serialData, offset) { }
        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_SetKeepAliveTimerResponse sktr = new PRIME_SetKeepAliveTimerResponse(serialData, offset);
            return sktr;
        }
    }
    #endregion
}
