/*
 * Reads conformance responses, which are a two-byte length header followed by ASCII text. A reply
 * carries no command Id, so ReadHeader takes it from ConformanceCommandMessageHeader.LastSentId,
 * and ReadMessage then clears that static so the next command can be sent. The text is kept whole
 * in Response_Message and split into words in SplitMessageArray, which subclasses parse into their
 * own fields after calling base.ReadMessage. Each class registers itself under its ExtendedId and
 * creates new instances of its own type from received bytes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ApplicationSuiteLibrary;
using AutomatedTestMiddleware.Messages.ConformanceCommands;
using System.IO;
using PLC_Attributes;

namespace AutomatedTestMiddleware.Messages.ConformanceResponses
{
    public class ConformanceResponseHeader : iMessageHeader
    {
        private DateTime _MessageTime;
        private UInt32 _Id;
        private UInt16 _MessageLength;

        #region IValidatedMessage Members
        public DateTime MessageTime
        {
            get { return _MessageTime; }
            set { _MessageTime = value; }
        }

        [MessageDataAttribute]
        public UInt32 Id
        {
            get { return _Id; }
            set { _Id = (byte)value; }
        }

        public UInt64 ExtendedId
        {
            get
            {
                // Example: Id 5 gives (5 + 16640) * 0x100000000 = 0x0000410500000000. Id holds one
                // byte, so these keys start at 0x4100 in the high half, above every command key
                // (0x4000 to 0x40FF), and they carry no length.
                UInt64 id = (UInt64)Id + 16640;
                id *= 0x100000000;

                return id;
            }
        }

        public int HeaderLength
        {
            get
            {
                return 2;
            }
        }

        public int MessageBodyLength
        {
            get
            {
                // The stored length counts one byte beyond the body, so a stored 10 means a 9-byte
                // body.
                return _MessageLength-1;
            }
            set
            {
                _MessageLength = (byte)(value + 1);
            }
        }

        public int TotalMessageLength
        {
            get
            {
                // Adds the two header bytes to the body length, so setting 1 reads back as 2.
                return HeaderLength + MessageBodyLength;
            }
            set
            {
                _MessageLength = (byte)value;
            }
        }

        public int MakeHeader(MemoryStream ms)
        {
            // The length goes through Function.SwapBytes before its two bytes are written in
            // BitConverter's machine order; ReadHeader makes the same call on the way in.
            UInt16 swapped = Function.SwapBytes(_MessageLength);
            ms.Write(BitConverter.GetBytes(swapped), 0, 2);

            return 2;
        }

        public int ReadHeader(byte[] serialData, int offset)
        {
            // Reads the full 16-bit length, whereas the setters keep only one byte of any value
            // they are given.
            UInt16 holder = BitConverter.ToUInt16(serialData, offset);
            offset += 2;
            _MessageLength = Function.SwapBytes(holder);

            //**** messageTime and Id are set in the command and the response does not contain the original


            _Id = ConformanceCommandMessageHeader.LastSentId;

            return offset;
        }

        /// <summary>
        /// The body's length, which a socket reads after the header.
        /// </summary>
        public int AdjustForOddBytes()
        {
            return MessageBodyLength;
        }

        public ConformanceResponseHeader()
        {
            _MessageTime = DateTime.Now;
            _Id = 0;
            _MessageLength = 0x01;
        }

        public bool IsVariableLength
        {
            get { return false; }
        }


        #endregion


        public iMessageHeader Reset()
        {
            return this;
        }

    }

    public class ConformanceResponseBaseMessage : ConformanceResponseHeader, iBaseMessage, iMessageFactory
    {
        /// <summary>
        /// Words split only on space, newline and carriage return, so tabs stay inside words.
        /// </summary>
        static public char[] _Seperator = { ' ', '\n', '\r' };


        private string _Response_Message;
        [MessageDataAttribute]
        public string Response_Message
        {
            get { return _Response_Message; }
            set { _Response_Message = value; }
        }

        private string[] _MessageArray;
        protected string[] SplitMessageArray
        {
            get { return _MessageArray; }
            set { _MessageArray = value; }
        }

        public ConformanceResponseBaseMessage()
        {

        }

        public ConformanceResponseBaseMessage(ConformanceCommandId id)
        {
            Id = (byte)id;
        }

        public ConformanceResponseBaseMessage( byte[] serialData, int offset)
        {
            ReadMessage(serialData, offset);
        }

        public ConformanceResponseBaseMessage(byte[] serialData, ref int offset)
        {
            offset = ReadMessage(serialData, offset);
        }

        #region IValidatedMessage Members

        public virtual int MakeMessage(MemoryStream ms)
        {
            MakeHeader(ms);

            return 3;
        }

        public byte[] MakeSerialMessage(MemoryStream ms)
        {
            return ms.ToArray();
        }

        public virtual int ReadMessage(byte[] serialData, int offset)
        {
            offset = ReadHeader(serialData, offset);
            // The header is read as the frame is framed and decoded, so the command is answered
            // once the response is built: the next command's MakeHeader may set LastSentId.
            ConformanceCommandMessageHeader.LastSentId = 0;
            // Copies the body bytes after the header. A length of 0 makes the array size negative
            // and throws, and a buffer shorter than the body makes BlockCopy throw.
            byte[] copy = new byte[MessageBodyLength];
            Buffer.BlockCopy(serialData, offset, copy, 0, copy.Length);

            // ASCII decoding turns any byte above 0x7F into '?'.
            string s = ASCIIEncoding.ASCII.GetString(copy);

            Response_Message = s.Trim();
            // Because the text is trimmed first and empty entries are dropped, "Failed to
            // open\r\n" becomes Failed, to, open, and a body of only spaces gives an empty array.
            SplitMessageArray = Response_Message.Split(_Seperator, System.StringSplitOptions.RemoveEmptyEntries);

            // Returns the offset just past the body; with a stored length of 10 read from offset
            // 0, that is 2 + 9 = 11.
            return offset + copy.Length;
        }
        #endregion

        #region iMessageFactory Members

        public iBaseMessage[] Response()
        {
            throw new NotImplementedException();
        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // One key per class: the ExtendedId of this instance, mapped to this instance as its
            // factory.
            KeyValuePair<ulong, iMessageFactory> sent = new KeyValuePair<ulong, iMessageFactory>(ExtendedId, this);

            return new KeyValuePair<ulong, iMessageFactory>[] { sent};
        }

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            // Uses the runtime type's public (byte[], int) constructor, so each registered
            // subclass needs one.
            return (iBaseMessage)Activator.CreateInstance(GetType(), serialData, offset);
        }

        #endregion

        public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			// Id was filled from LastSentId when the reply was read, so the printed command is the
			// one sent last.
			sb.AppendFormat("Conformance Command Response: {0}\r", ApplicationSuiteLibrary.Print.Enum((ConformanceCommandId)Id));
			sb.AppendFormat("     Message:\t{0}\r", Response_Message);

			return sb.ToString();
		}

    }
}
