/*
 * Holds a diagnostic reply that carries one stored data block. After the common header it holds a
 * 2-byte block id, a 2-byte length and that many data bytes. ReadMessage and MakeMessage both
 * derive the body length from the block length, so the header always agrees with the data read or
 * written. As a factory it registers under a fixed key, and when parsing it chooses between
 * ReadBlobRequest and this class by the header's origin.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Message_Library
{
    [MessageAttribute("Diagnostic", "Host")]
    public class ReadBlobReply : BaseMessage , iMessageFactory
    {
        #region Properties

        private BlobId _blobId;
        private ushort _blobLength;
        /// <summary>
        /// Raw block bytes; their Length drives BlobLength when the message is written.
        /// </summary>
        private ByteArray _blobDataArray;

        [MessageDataAttribute()]
        public BlobId BlobId
        {
            get { return _blobId; }
            set { _blobId = value; }
        }

        [MessageDataAttribute()]
        public ushort BlobLength
        {
            get { return _blobLength; }
            set { _blobLength = value; }
        }

        [MessageDataAttribute()]
        public ByteArray BlobDataArray
        {
            get { return _blobDataArray; }
            set { _blobDataArray = value; }
        }
        #endregion

        #region constructors
        public ReadBlobReply() :
            base()
        {
            Id = (UInt32)DiagMessageId.ReadBlob;
            Origin = Origin.Host;
            Reply = Reply.Diag_Message_End_Of_Sequence;
            MessageBodyLength = 0;
            // Starts with an empty data block, so a fresh instance writes a body of 4 bytes.
            BlobDataArray = new ByteArray(); 
        }
        public ReadBlobReply(byte[] serialData, int offset) :
            base()
        {
            ReadMessage(serialData, offset);
        }
        #endregion

        #region read/make

        public override int ReadMessage(byte[] dataArray, int offset)
        {
            try
            {
                offset = base.ReadMessage(dataArray, offset);

                BlobId = (BlobId)BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                BlobLength = BitConverter.ToUInt16(dataArray, offset);
                offset += 2;

                BlobDataArray = new ByteArray((int)BlobLength);
                // The offset is advanced by BlobLength rather than by the value this call returns,
                // so the next position comes from the length field read just before.
                BlobDataArray.ReadMessage(dataArray, offset);
                offset += BlobLength;

                // The body length is rebuilt from the parsed length; a 10-byte block gives 14.
                MessageBodyLength = (ushort)(4 + BlobLength);
            }
            catch (Exception e)
            {
                throw new InvalidMessageException("ReadMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString(), e);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream ms)
        {
            try
            {
                // BlobLength is overwritten from the data actually present, so a length set by
                // hand is ignored; a null block writes a zero length and no data.
                BlobLength = 0;
                if (BlobDataArray != null)
                {
                    BlobLength = (ushort)BlobDataArray.Length;
                }
                MessageBodyLength = (ushort)(4 + BlobLength);
                // The header goes first and carries the body length set just above.
                base.MakeMessage(ms);
                ms.Write(BitConverter.GetBytes((ushort)BlobId), 0, 2);
                ms.Write(BitConverter.GetBytes(BlobLength), 0, 2);
                if (BlobDataArray != null)
                {
                    BlobDataArray.MakeMessage(ms);
                }
            }
            catch
            {
                throw new InvalidMessageException("MakeMessage: Invalid Message format: Id= " + Print.Enum(Id) + " - Len= " + MessageBodyLength.ToString());
            }

            return (TotalMessageLength);
        }
        #endregion

        #region virtuals
        public override string ToString()
        {
            StringBuilder builder = new StringBuilder();
            builder.AppendFormat("{0}.Message:  Status = {1}\r", Print.Enum((DiagMessageId)Id), Print.Enum((DiagMessageId)Id));
            builder.AppendFormat("     Blob Id=\t{0}\r", Print.Enum(BlobId));
            builder.AppendFormat("     Length=\t{0}\r", BlobLength);
            builder.AppendFormat("     Blob=\t\t{0}\r", BlobDataArray.ToString());
            return (builder.ToString());
        }
        #endregion

        #region iMessageFactory Members

        public iBaseMessage CreateMessage(byte[] serialData, int offset)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(serialData, offset);

            iBaseMessage message = null;
            // Both directions share this factory, so the origin in the header decides which type
            // parses the bytes.
            if (header.Origin == Origin.Device)
            {
                message = new ReadBlobRequest(serialData, offset);
            }
            else
            {
                message = new ReadBlobReply(serialData, offset);
            }
            return message;

        }

        public KeyValuePair<ulong, iMessageFactory>[] RegisterMessage()
        {
            // The key uses a fixed constant in the upper 32 bits rather than this instance's Id,
            // with the lower 32 bits zero.
            ulong messageConstantId = ((ulong)150) << 32;
            KeyValuePair<ulong, iMessageFactory> replyMessage = new KeyValuePair<ulong, iMessageFactory>(messageConstantId, this);
            KeyValuePair<ulong, iMessageFactory>[] messageList = new KeyValuePair<ulong, iMessageFactory>[1];
            messageList[0] = replyMessage;
            return (messageList);
        }
        #endregion
    }
}
