using System;
using System.Text;
using System.IO;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Implementation of the G3.DT.confirmation.  This is the Host PLC version of the G3.DT.confirmation
    /// operation.  Instances of this message class are sent from the PLC to the Host to confirm the G3.DT.request,
    /// infirming the Host that data was transmitted successfully.
    /// </summary>
    [MessageAttribute("PLC", "Device", "G3", "P1901.2")]
    [MiddleWareAttribute(0x2008, MessageType.MessageTarget, MiddlewareDevices.HPGP, MiddlewareDevices.G3)]
    public class Data_Transfer_Confirm_G3 : HostBaseMessage
    {
        /// <summary>
        /// Handle of the NSDU that is being confirmed.
        /// </summary>
        [MessageDataAttribute]
        public byte NSDU_Handle { get; set; }

        /// <summary>
        /// Confirmation flag of this message.
        /// </summary>
        [MessageDataAttribute]
        public Confirmation ConfirmationFlag { get; set; }

        /// <summary>
        /// Status of the data transfer.
        /// </summary>
        [MessageDataAttribute]
        public StatusCode Status { get; set; }

        /// <summary>
        /// Creates the Data_Transfer_Confirm_G3 message, initializes it to sensible values.
        /// </summary>
        public Data_Transfer_Confirm_G3()
            : base()
        {
            // Id 0 here only gives a starting value; the header parsed by base.ReadMessage may
            // overwrite it.
            Id = 0;
            Reply = Reply.MessageOnly;
            // Body length of 8 bytes is the header-relative size used in exception text; the body
            // written by MakeMessage is 4 bytes (handle, flag, 16-bit status).
            MessageBodyLength = 8;
            Origin = Origin.PLC;										// Data_Transfer.Confirm can only be from the PLC

            ConfirmationFlag = Confirmation.Confirm;					// Default is only confirm.  All fields in PADP_confirm are always present.
        }

        /// <summary>
        /// Creates the Data_Transfer_Confirm_G3 message, and parses write message from the buffer.
        /// </summary>
        /// <param name="serialData">Binary Buffer containing serialized data to create Data_Transfer_Confirm_G3</param>
        /// <param name="offset">Location of begining of message data</param>
        public Data_Transfer_Confirm_G3(byte[] serialData, int offset)
            : this()
        {
            ReadMessage(serialData, offset);
        }

        /// <summary>
        /// Serialized data to the id and total length of the message in the byte buffer.
        /// </summary>
        /// <param name="serialData">Binary containing serialized data to create Data_Transfer_Confirm_G3</param>
        /// <param name="offset">Location of begining of message data</param>
        /// <returns>Updated offset of last byte read from buffer</returns>
        public override int ReadMessage(byte[] serialData, int offset)
        {
            try
            {
                // The base class consumes the header first and returns the offset of the first
                // body byte, so every field read below is relative to that offset.
                offset = base.ReadMessage(serialData, offset);

                NSDU_Handle = serialData[offset];
                ++offset;

                // The flag byte is never decoded: whatever the sender put here, ConfirmationFlag
                // is forced to Confirm on the next line.
                ++offset;									// Skip the flag byte

                ConfirmationFlag = Confirmation.Confirm;	// Default is only confirm.  All fields in PADP_confirm are always present.

                // BitConverter uses the machine's byte order, which is little-endian on the .NET
                // Framework, so a status of 0x0102 arrives as bytes 02 01.
                Status = (StatusCode)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
            }
            catch (Exception ex)
            {
                // Any read past the end of a short buffer surfaces as IndexOutOfRange or
                // ArgumentException and is rewrapped here with the original as inner exception.
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), ex);
            }

            return offset;
        }

        /// <summary>
        /// Return all attributes of Data_Transfer_Confirm_G3
        /// </summary>
        /// <returns>String containing a multi-line description of Data_Transfer_Confirm_G3</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("G3 DataTransfer.Confirmation: - Status= {0:X4}\r", (UInt16)Status);
            sb.AppendFormat("     NSDU Handler:\t{0}\r", NSDU_Handle);
            sb.AppendFormat("     Confirm Flag:\t{0}\r", Print.Enum(ConfirmationFlag));
            sb.AppendFormat("     Status:\t0x{0:X4}\r", (UInt16)Status);

            return sb.ToString();
        }

        /// <summary>
        /// Serialize Data_Transfer_Confirm_G3 class into a byte array to be sent to a remote device.
        /// </summary>
        /// <param name="headerStream">Memory stream with only the message serial data</param>
        /// <param name="messageStream">Memory stream with header and message serial data</param>
        /// <returns>Number of bytes written into byte buffer</returns>
        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            try
            {
                messageStream.WriteByte(NSDU_Handle);

                // The flag is always written as 0x80 regardless of ConfirmationFlag, and the
                // reader ignores it, so the two stay consistent.
                byte flag = (byte)0x80;

                messageStream.WriteByte(flag);

                messageStream.Write(BitConverter.GetBytes((UInt16)Status), 0, 2);
            }
            catch
            {
                // The original exception is dropped here, unlike in ReadMessage, so stream errors
                // lose their cause.
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            // Returns TotalMessageLength from the base, not the 4 bytes written by this method.
            return TotalMessageLength;
        }
    }
}
