/*
 * Encodes and decodes a PRIME request with message id 0x5B whose body is a single short-length TLV
 * holding a 16-bit event id. The byte-array constructor runs the default constructor first so that
 * the header flags are set before ReadMessage parses the data. RegisterMessage offers this
 * instance as the factory for its ExtendedId, and CreateMessage builds a new decoded instance for
 * each frame it is given.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using Common;
using System.IO;

namespace CalraVan.Messages
{
    /// <summary>
    /// Use this message to enable or disable a single PRIME or G3 event.
    /// </summary>
    [PLC_Attributes.MiddleWareAttribute(MiddlewareDevices.Prime_Manager, PLC_Attributes.MessageType.Unsolicited, 4377)]
    [PLC_Attributes.MessageAttribute("DC", "Host", "Prime")]
    public class PRIME_EnableEvent : BaseMessage
    {

        public PRIME_EnableEvent()
        {

            Id = 0x5B;
            MessageFlag.DC_Standard = DC_Standard.PRIME; 
            MessageFlag.LengthFlag = LengthFlag.Short;
            MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            Event = 0;
            
        }

        

        public PRIME_EnableEvent(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Specifies Event ID in question.
        /// </summary>
        [MessageDataAttribute()]
        public UInt16 Event
        {
            get;
            set;
        }

        public override byte[] MakeBody()
        {
            TLV event_id = new TLV(TLV_Id.Event_Id, 2, LengthFlag.Short);
            event_id.UINT16 = this.Event;
            // The TLV writes itself into a new stream, and the stream's bytes become the whole
            // body.
            MemoryStream ms = new MemoryStream();
            event_id.MakeTLV(ms);
            return ms.ToArray();
        }

        public override int ReadBody(byte[] serialData, int offset)
        {
            // The TLV constructor moves offset past the bytes it consumed, and that advanced
            // offset is what the caller gets back.
            TLV event_id = new TLV(serialData, ref offset, LengthFlag.Short);
            Event = event_id.UINT16;
            return offset;
        }

        public override KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<UInt64, iMessageFactory>[] { new KeyValuePair<UInt64, iMessageFactory>(this.ExtendedId, this) };
        }

        public override iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PRIME_EnableEvent evt = new PRIME_EnableEvent(serialData, offset);
            return evt;
        }
    }
}
