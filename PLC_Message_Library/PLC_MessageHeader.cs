using System;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    /// <summary>
    /// This defines the PLC Message Header
    /// </summary>
    public class PLC_MessageHeader : iMessageHeader, iPLC_MessageHeader
    {
        /// <summary>
        /// This is the PLC message header mask
        /// </summary>
        /// <remarks>HHHHHHDRLLLLLLLL where:
        ///		H is the diagnostics message header
        ///		D is the Diagnostics direction; set for message from host
        ///		R is the response required; reset for an acknowledge reply
        ///		L is the 16-bit Message Body length
        /// </remarks>
        private UInt32 _Id;
        private Reply _Reply;
        private Origin _Origin;
        private byte _Sequence;
        private DateTime _MessageTime;
        private int _MsgBodyLen;

        #region iMessageData Members - implementation

        /// <summary>
        /// The message Id number
        /// </summary>
        [MessageData(ReadOnly = true, Format = "0x{0:X}")]
        public UInt32 Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        [MessageData(ReadOnly = true)]
        public Reply Reply
        {
            get { return _Reply; }
            set { _Reply = value; }
        }

        [MessageData(ReadOnly = true)]
        public Origin Origin
        {
            get { return _Origin; }
            set { _Origin = value; }
        }

        [MessageData(ReadOnly = true)]
        public byte Sequence
        {
            get { return _Sequence; }
            set { _Sequence = value; }
        }

        public DateTime MessageTime
        {
            get { return _MessageTime; }
            set { _MessageTime = value; }
        }

        #endregion

        #region iMessageHeader Members

        /// <summary>
        /// This extended Id allows a message factory to be asigned
        /// </summary>
        public virtual ulong ExtendedId
        {
            // The Id fills the upper 32 bits and the body length the lower 32, so one message Id
            // with two body lengths gets two factory keys; Id 0x20 with length 6 gives
            // 0x0000002000000006.
            get { return (Id * 0x0000000100000000UL) + (ulong)MessageBodyLength; }
        }

        /// <summary>
        /// This is the length of the message header
        /// </summary>
        public virtual int HeaderLength
        {
            // Fixed at one Id byte, one flags byte and a two-byte length, which MakeHeader and
            // ReadHeader both depend on.
            get { return 4; }
        }

        /// <summary>
        /// The message body length
        /// </summary>
        [MessageData(ReadOnly = true, XML_Tag = "length")]
        public int MessageBodyLength
        {
            get { return _MsgBodyLen; }
            set { _MsgBodyLen = value; }
        }

        public Int32 TotalMessageLength
        {
            get { return HeaderLength + MessageBodyLength; }
        }

        /// <summary>
        /// This creates a Message Header and returns its length
        /// </summary>
        /// <param name="ms">The output buffer to hold the messageHeader</param>
        public Int32 MakeHeader(MemoryStream ms)
        {
            // The timestamp is taken when the header is built, not when the message is
            // constructed.
            MessageTime = DateTime.Now;
            byte stageHighOrderByte;

            try
            {
                // Only the low byte of Id is sent, so any Id above 0xFF is cut down to that byte.
                ms.WriteByte((byte)Id);

                stageHighOrderByte = 0;
                // Direction is 1 for a Host->Device message
                if (Origin != Origin.Device)
                {
                    // Any origin other than Device is sent as host-to-device, so a value outside
                    // the two known origins still sets the direction bit.
                    stageHighOrderByte |= (0x80);
                }

                // We set the bit if the message is an END_OF_SEQUENCE,
                // meaning that we don't require a response
                if (Reply != Reply.Diag_Message_Reply_Expected)
                {
                    // Any reply value other than reply-expected is sent as end of sequence.
                    stageHighOrderByte |= (0x40);
                }

                // The sequence number takes only the low four bits, so it wraps every 16 messages
                // and the two flag bits stay clear.
                stageHighOrderByte |= (byte)(0x0F & Sequence);

                ms.WriteByte(stageHighOrderByte);

                // The length is cast to 16 bits and written in the machine's byte order, which is
                // little-endian on the usual .NET platforms.
                ms.Write(BitConverter.GetBytes((UInt16)MessageBodyLength), 0, 2);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException(
                    "MakeHeader: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " +
                    MessageBodyLength.ToString(), e);
            }

            // It's always 4 bytes
            return HeaderLength;
        }

        /// <summary>
        /// This reads the message header information
        /// </summary>
        /// <param name="serialData">The PLC serial data buffer</param>
        /// <param name="offset">The offset into the data buffer for the start of the message header</param>
        /// <returns>The offset up the serialData buffer for the data following the header</returns>
        public int ReadHeader(byte[] serialData, int offset)
        {
            MessageTime = DateTime.Now;
            try
            {
                Id = serialData[offset++];
                byte stageHighOrderByte = serialData[offset++];
                // This reads the two bytes at offset + 2, so a buffer shorter than four bytes past
                // offset throws, and that is rethrown below as InvalidMessageException.
                MessageBodyLength = BitConverter.ToUInt16(serialData, offset);
                offset += 2;

                // Direction is 1 for a Host->Device message
                // We default to Device as the originator
                _Origin = Origin.Device;
                if ((stageHighOrderByte & 0x80) != 0)
                {
                    _Origin = Origin.Host;
                }

                // We set the bit if the message is an END_OF_SEQUENCE,
                // meaning that we don't require a response
                // We default to requiring a resposne
                _Reply = Reply.Diag_Message_Reply_Expected;
                if ((stageHighOrderByte & 0x40) != 0)
                {
                    _Reply = Reply.Diag_Message_End_Of_Sequence;
                }

                // Bits 4 and 5 of the flags byte are dropped; only the direction bit, the reply
                // bit and the four sequence bits are kept.
                Sequence = (byte)(stageHighOrderByte & 0x0F);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException(
                    "ReadHeader: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " +
                    MessageBodyLength.ToString(), e);
            }

            // The returned offset points at the first body byte, which derived ReadMessage
            // overrides continue from.
            return offset;
        }

        #endregion

        public PLC_MessageHeader()
        {
            _MessageTime = DateTime.Now;
        }

        public PLC_MessageHeader(byte[] data, int offset)
        {
            _MessageTime = DateTime.Now;
            ReadHeader(data, offset);
        }

        public int AdjustForOddBytes()
        {
            // An odd length is rounded up to even, so 7 becomes 8, while an even length is left as
            // it is.
            MessageBodyLength += (MessageBodyLength & 0x01);
            return MessageBodyLength;
        }

        #region iMessageHeader Members

        public bool IsVariableLength
        {
            get { return false; }
        }

        /// <summary>
        /// The header keeps no parse state, so a reset returns the same instance unchanged.
        /// </summary>
        public iMessageHeader Reset()
        {
            return this;
        }

        #endregion
    }
}
