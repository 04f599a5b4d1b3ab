using PLC_Attributes;
using System.IO;
using System;
using PLC_Message_Library;
using System.Collections.Generic;
using ApplicationSuiteLibrary;
using System.Text;



namespace System_GUI
{
    /// <summary>
    /// Header Only (No data payload)
    /// </summary>
    [Message("Diagnostic", "Host")]
    public class Diagnositc_Data_Upload : BaseMessage, iMessageFactory
    {
        /// <summary>
        /// Create a new Diagnositc_Data_Upload Message
        /// </summary>
        public Diagnositc_Data_Upload()
        {
            // Set the header
            this.Id = 176u;
            this.Origin = Origin.Host;
            this.Reply = Reply.NoReplyNeeded;

            // Header only, so the body length stays zero and the header carries the whole message.
            this.MessageBodyLength = 0;
        }


        /// <summary>
        /// Construct a message from serial data.
        /// </summary>
        /// <param name="dataArray">A byte representation of the message.</param>
        /// <param name="offset">The linear location in the message that this particular message starts.</param>
        public Diagnositc_Data_Upload(byte[] dataArray, int offset)
        {
            // Set before reading so the length is zero even if the base read fails before it sets
            // the field.
            this.MessageBodyLength = 0;
            this.ReadMessage(dataArray, offset);
        }


        /// <summary>
        /// Read a Header only message (No Data payload) from serial data.
        /// The Header will define the message body.
        /// </summary>
        /// <param name="dataArray">A byte representation of the message.</param>
        /// <param name="offset">The linear location in the message that this particular message starts.</param>
        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                // First read in the base class data
                offset = base.ReadMessage(dataArray, offset);
            }
            catch (Exception ex)
            {
                // Wraps any failure from the base read, keeping it as the inner exception, so
                // callers only have to catch InvalidMessageException. The Id and length shown are
                // whatever the base read had set before it failed.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength, ex);
            }
            return offset;
        }

        /// <summary>
        /// Write the serial form of this message to a memory stream.
        /// </summary>
        /// <returns></returns>
        public override int MakeMessage(MemoryStream ms)
        {
            try
            {
                int offset = base.MakeMessage(ms);
            }
            catch
            {
                // The original exception is not passed on here, so the cause of a failed write is
                // lost.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(this.Id) + " - Len= " + this.MessageBodyLength);
            }

            // Returns the total message length rather than the offset from the base write. With no
            // payload this is the header alone.
            return this.TotalMessageLength;
        }

        /// <summary>
        /// Display the message name.
        /// </summary>
        /// <returns>The message name followed by a description.</returns>
        public override string ToString()
        {
            // Add generic defaults
            StringBuilder sb = new StringBuilder();
            // The Id is cast to DiagMessageId for display only. The text ends with a carriage
            // return and no line feed.
            sb.AppendFormat("{0}.Channel Analyzer Data Request\r", Print.Enum((DiagMessageId)this.Id));

            return sb.ToString();
        }

        #region iMessageFactory Members

        /// <summary>
        /// Create a message from the byte string.
        /// </summary>
        /// <param name="serialData">The byte array that represents the serial form of the message.</param>
        /// <param name="offset">The linear location in the message that this particular message starts.</param>
        /// <returns>A message of type Diagnositc_Data_Upload</returns>
        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Each received message gets a new instance. The registered instance serves only as
            // the factory.
            return new Diagnositc_Data_Upload(serialData, offset);
        }

        /// <summary>
        /// Return the MessageID of the Diagnositc_Data_Upload message.
        /// </summary>
        /// <returns>Message ID</returns>
        public KeyValuePair<UInt64, iMessageFactory>[] RegisterMessage()
        {
            // Shifts the identifier into the upper 32 bits of the registration key and leaves the
            // lower 32 bits zero, so Id 176 gives 176 * 2^32 = 0xB0_0000_0000.
            UInt64 value = this.Id*0x100000000UL;
            KeyValuePair<UInt64, iMessageFactory>[] returnValue = new KeyValuePair<UInt64, iMessageFactory>[]{new KeyValuePair<UInt64,iMessageFactory>(value, this)};
            return returnValue;
        }

        #endregion
    }


}
