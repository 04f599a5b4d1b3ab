/*
 * Declares the state that BaseMessage's other parts share, plus four members each concrete message
 * supplies: building its body, reading the body from received bytes at an offset, returning its
 * factory registrations keyed by a 64-bit number, and creating a message from received data.
 */
using System;
using System.Collections.Generic;
using ApplicationSuiteLibrary;

namespace Common
{
    /// <summary>
    /// The rest of BaseMessage: the state behind its properties and what each message supplies.
    /// </summary>
    public abstract partial class BaseMessage
    {
        public delegate void MessageHanderEvent(BaseMessage message);

        protected Dictionary<ushort, TLV> _TLV_Dictionary;
        protected byte[] _BaseMessage;
        protected DateTime _MessageTime;
        protected byte _Id;
        protected int _MessageBodyLength;
        protected int _TotalLength;
        protected object _Lock = new object();

        public abstract byte[] MakeBody();
        public abstract int ReadBody(byte[] serialData, int offset);
        public abstract KeyValuePair<ulong, iMessageFactory>[] RegisterMessage();
        public abstract iBaseMessage CreateMessage(byte[] serialData, int offset);
    }
}
