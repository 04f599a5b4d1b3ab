/*
 * PRIME command, sent client-to-DC, that turns off one event type. The body is a single
 * short-length Event_Id TLV holding the 16-bit event id: MakeBody writes it and ReadBody reads it
 * back. RegisterMessage maps this type's ExtendedId to the instance itself so that CreateMessage
 * can be used for incoming frames.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using Common;
using PLC_Attributes;
using System.IO;


namespace CalraVan.Messages
{
    /// <summary>
    /// Disable event messages from device client for a specific device. Only event for which DID are TLV are affected.
    /// </summary>
    [MessageAttribute("DC", "Host", new String[] { "Prime" })]
    [MiddleWareAttribute(MiddlewareDevices.Generic_Device, MessageType.Command, 0x111A)]
    public class PRIME_DisableEvent : BaseMessage
    {
        #region Construction
        public PRIME_DisableEvent()
        {
            this.Id = (uint)MessageId.PRIME_DisableEvent;
            base.MessageFlag.DC_Standard = DC_Standard.PRIME;
            base.MessageFlag.LengthFlag = LengthFlag.Short;
            base.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            base.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            // The event id is zero until a caller sets it.
            this.Event = 0;
        }

        // this() sets the flags and Id defaults before ReadMessage parses the frame.
        public PRIME_DisableEvent(byte[] serialData, int offset)
            : this()
        {
            this.ReadMessage(serialData, offset);
        }
        #endregion

        #region Properties
        /// <summary>
        /// Event identifier to disable
        /// </summary>
        [MessageData]
        public UInt16 Event { get; set; }
        #endregion

    
        public override byte[] MakeBody()
        {
            // Example: Event = 5 gives an Event_Id TLV with length 2 carrying 5; the byte layout
            // is left to TLV.MakeTLV.
            TLV ev = new TLV(TLV_Id.Event_Id, 2, LengthFlag.Short);
            ev.UINT16 = this.Event;
            MemoryStream ms = new MemoryStream();
            ev.MakeTLV(ms);
            return ms.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV's id is not checked; the UINT16 of whatever TLV comes first is taken as the
            // event id.
            TLV tlv = new TLV(serialData, ref offset, LengthFlag.Short);
            this.Event = tlv.UINT16;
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
            PRIME_DisableEvent msg = new PRIME_DisableEvent(serialData, offset);
            return msg;
        }
    }
}
