/*
 * Exception that carries the iBaseMessage whose handling was canceled, so a catch block can read
 * it back through CanceledMessage; each public constructor stores the given message and passes any
 * text and inner exception on to Exception.
 */
using System;
using ApplicationSuiteLibrary;
using System.Runtime.Serialization;

namespace System_GUI
{
    public class MessageCanceledException : Exception
    {
        public ApplicationSuiteLibrary.iBaseMessage CanceledMessage { get; set; }

        public MessageCanceledException(ApplicationSuiteLibrary.iBaseMessage msg)
            : base()
        {
            CanceledMessage = msg; 
        }

        public MessageCanceledException(string note, ApplicationSuiteLibrary.iBaseMessage msg)
            : base(note)
        {
            CanceledMessage = msg;
        }

        /// <summary>
        /// innerException is passed on as InnerException.
        /// </summary>
        public MessageCanceledException(string note, ApplicationSuiteLibrary.iBaseMessage msg, Exception innerException)
            : base(note, innerException)
        {
            CanceledMessage = msg;
        }

        /// <summary>
        /// Serialization constructor restores only the base Exception state; CanceledMessage stays
        /// null here because nothing reads it from info.
        /// </summary>
        protected MessageCanceledException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }
}
