/*
 * Defines serializable exceptions for bad message data, invalid messages, message time-outs,
 * application shutdown and script errors, each deriving directly from Exception. Each type offers
 * a parameterless, a message, a message-plus-inner and a protected serialization constructor.
 * These pass note and innerException to the base, so Message and InnerException hold them.
 * InvalidMessageException adds a constructor taking the message bytes and an offset. Every
 * ScriptException constructor calls Debug.Assert(false), so in builds with DEBUG defined, creating
 * one raises an assertion failure.
 */
using System;
using System.Diagnostics;
using System.Runtime.Serialization;
using System.Text;
namespace ApplicationSuiteLibrary
{
    /// <summary>
    /// Exception for invalid values in the message data field
    /// </summary>
    [Serializable()]
    public class InvalidMsgDataException : Exception
    {
        public InvalidMsgDataException() : base() { }
        public InvalidMsgDataException(string note) : base(note) { }
        public InvalidMsgDataException(string note, Exception innerException) : base(note, innerException) { }
        /// <summary>
        /// Lets the serializer rebuild the exception from SerializationInfo. The base restores the
        /// message and the inner exception, and there are no extra fields to restore.
        /// </summary>
        protected InvalidMsgDataException(System.Runtime.Serialization.SerializationInfo info,
           StreamingContext context)
          : base(info, context)
        {
            /* Not required */
        }
    }

    /// <summary>
    /// Exception for invalid messages
    /// </summary>
    [Serializable()]
    public class InvalidMessageException : Exception
    {
        public InvalidMessageException() : base() { }
        public InvalidMessageException(string note) : base(note)
        {
        }
        /// <summary>
        /// innerException must not be null, because its Message is read in the body.
        /// </summary>
        public InvalidMessageException(string note, Exception innerException)
            : base(note, innerException)
        {
            string msg = string.Format("Invalid Message Data Exception: {0} - Exception: {1}",
                note, innerException.Message);
        }
        /// <summary>
        /// array and innerException must not be null. Both are dereferenced before anything else
        /// happens.
        /// </summary>
        public InvalidMessageException(string note, Byte[] array, int offset, Exception innerException) : base(note, innerException)
        {
            StringBuilder msg = new StringBuilder();
            msg.AppendLine(note);
            msg.AppendLine(innerException.Message);
            msg.AppendFormat("Offset= {0}\r\n", offset);
            foreach (Byte b in array)
            {
                msg.AppendFormat("0x{0:X2} ", b);
            }
            msg.Append("\r\n");
        }
        protected InvalidMessageException(System.Runtime.Serialization.SerializationInfo info,
           StreamingContext context)
          : base(info, context)
        {
            /* Not required */
        }
    }

    /// <summary>
    /// Exception for message time outs
    /// </summary>
    [Serializable()]
    public class MessageTimeOutException : Exception
    {
        public MessageTimeOutException() : base() { }
        public MessageTimeOutException(string note) : base(note) { }
        public MessageTimeOutException(string note, Exception innerException) : base(note, innerException) { }
        protected MessageTimeOutException(System.Runtime.Serialization.SerializationInfo info,
           StreamingContext context)
          : base(info, context)
        {
            /* Not required */
        }
    }

    [Serializable()]
    public class ApplicationClosingException : Exception
    {
        public ApplicationClosingException() : base() { }
        public ApplicationClosingException(string note) : base(note) { }
        public ApplicationClosingException(string note, Exception innerException) : base(note, innerException) { }
        protected ApplicationClosingException(System.Runtime.Serialization.SerializationInfo info,
           StreamingContext context)
          : base(info, context)
        {
            /* Not required */
        }
    }
    /// <summary>
    /// Script Exception
    /// </summary>
    [Serializable()]
    public class ScriptException : Exception
    {
        /// <summary>
        /// Debug.Assert(false) always fails, so in a DEBUG build an assertion appears as soon as a
        /// ScriptException is created, before it can be thrown. The calls are removed when DEBUG is
        /// not defined.
        /// </summary>
        public ScriptException() : base() { Debug.Assert(false, "Invalid Script Exception"); }
        public ScriptException(string note) : base(note) { Debug.Assert(false, "Invalid Script Exception", note); }
        public ScriptException(string note, Exception innerException)
            : base(note, innerException)
        {
            Debug.Assert(false, "Invalid Script Exception", note);
        }
        /// <summary>
        /// Deserializing asserts as well, so a ScriptException rebuilt across a serialization
        /// boundary also triggers the assertion in DEBUG builds.
        /// </summary>
        protected ScriptException(System.Runtime.Serialization.SerializationInfo info,
           StreamingContext context)
          : base(info, context)
        {
            /* Not required */
            Debug.Assert(false, "Invalid Script Exception");
        }
    }
}
