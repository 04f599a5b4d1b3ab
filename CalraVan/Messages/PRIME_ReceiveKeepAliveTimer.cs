/*
 * PRIME message that carries the keep-alive timeout as one short-length TLV. The private
 * KeepAliveTimer_TLV is the only store for the value, and the public KeepAliveTimer property reads
 * and writes through it. MakeBody encodes that TLV, and ReadBody replaces it with the TLV parsed
 * from the frame.
 */
using System;
using System.Collections.Generic;
using Common;
using PLC_Attributes;
using System.IO;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// Message on keep alive timer received
    /// </summary>
    [MessageAttribute("DC", "Device", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Response, 0x2108)]
    public class PRIME_ReceiveKeepAliveTimer : BaseMessage
    {
        #region Construction
        public PRIME_ReceiveKeepAliveTimer()
            : base()
        {
             this.Id = (uint)MessageId.KeepAliveTimerChanged;
             // The TLV is created with a 2-byte value up front so the KeepAliveTimer property can
             // be read or set before any frame is parsed.
             this.KeepAliveTimer_TLV = new TLV((UInt16)TLV_Id.KeepAliveTmerein, LengthFlag.Short);
                this.KeepAliveTimer_TLV.Length = 2;
                this.KeepAliveTimer_TLV.Value = new byte[2];
            // Example: 4 bytes of TLV overhead plus the 2-byte value gives a body length of 6.
            this.MessageBodyLength = 4 + this.KeepAliveTimer_TLV.Value.Length;
        }

        // this() creates the default TLV before ReadMessage replaces it.
        public PRIME_ReceiveKeepAliveTimer(byte[] serialData, int offset) : this()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion

        #region Properties
        private TLV KeepAliveTimer_TLV { get; set; }

        /// <summary>
        /// Keep ALive Timeout, in minutes
        /// </summary>
        [MessageData]
        public UInt16 KeepAliveTimer
        {
            // Reads whichever TLV is stored, so after parsing it returns the received value.
            get { return this.KeepAliveTimer_TLV.UINT16; }
            set { this.KeepAliveTimer_TLV.UINT16 = value; }
        }
        #endregion

        #region Base Messages
        public override byte[] MakeBody()
        {
            MemoryStream ms = new MemoryStream();
            this.KeepAliveTimer_TLV.MakeTLV(ms);
            return ms.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV id is not checked; the first TLV in the body replaces the default one, its
            // length included.
            this.KeepAliveTimer_TLV = new TLV(serialData, ref offset, LengthFlag.Short);
            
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
            PRIME_ReceiveKeepAliveTimer msg = new PRIME_ReceiveKeepAliveTimer(serialData, offset);
            return msg;
        }
        #endregion
    }
}
