/*
 * Base for messages with an empty body: MakeBody yields no bytes and ReadBody consumes none, so
 * parsing stops right after the header. Subclasses set their own Id and may overwrite these
 * default flags after the base constructor runs.
 */
using System.Collections.Generic;
using Common;
using PLC_Attributes;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// This class all messages that have a trivial body to read (sometimes just MessageID sometimes have single byte)
    /// </summary>
    public abstract class SimpleMessage : BaseMessage
    {
        // explicit constructor
        public SimpleMessage()
            : base()
        {
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = DC_Standard.G3;
            // Set before MessageBodyLength because that setter picks the header size from this
            // flag; a zero body with the short flag gives a total length of 4.
            this.MessageFlag.LengthFlag = LengthFlag.Short;
            this.MessageBodyLength = 0;
        }
        public SimpleMessage(DC_Standard standard, MessageId id)
            : base()
        {
            this.MessageFlag.MessageDirection = MessageDirection.Client_To_DC;
            this.MessageFlag.MessageSolication = MessageSolication.Unsolicited;
            this.MessageFlag.DC_Standard = standard;
            this.MessageFlag.LengthFlag = LengthFlag.Short;
            // Id keeps only the low byte of the value.
            this.Id = (uint)id;
            this.MessageBodyLength = 0;
        }
        public SimpleMessage(byte[] serialData, int offset)
            : base()
        {
            this.ReadMessage(serialData, offset);
        }

        public override byte[] MakeBody()
        {
            return new byte[0];
        }
        public override int ReadBody(byte[] serialData, int offset)
        {
            return offset;
        }
        /// <summary>
        /// Keyed by ExtendedId, so each subclass's Id and flag byte decide which factory builds an
        /// incoming message.
        /// </summary>
        public override KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            return new KeyValuePair<ulong, iMessageFactory>[1] { new KeyValuePair<ulong, iMessageFactory>(this.ExtendedId, (iMessageFactory)this) };
        }
    }
}
