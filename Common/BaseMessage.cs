using System.Collections.Generic;
using ApplicationSuiteLibrary;
using CalraVan.Messages;
using System;
using PLC_Attributes;
using Common;
using System.Runtime.CompilerServices;
using IP_Protocols;

namespace Common
{
    [Serializable]
    public abstract partial class BaseMessage : iBaseMessage, iMessageHeader, iMessageFactory
    {
        
        /// <summary>
        /// Header flag byte; its LengthFlag decides whether the length field is 2 or 4 bytes, so
        /// set it before any length is computed or written.
        /// </summary>
        public MessageFlag MessageFlag { get; set; }

        #region constructor methods
        public BaseMessage()
        {
            _TLV_Dictionary = new Dictionary<ushort, TLV>();
            MessageFlag = new MessageFlag();
            _MessageTime = DateTime.Now;
             this._BaseMessage = new byte[0];
           
        }
        public BaseMessage(int size)
        {
            _TLV_Dictionary = new Dictionary<ushort, TLV>();
            MessageFlag = new MessageFlag();
            _MessageTime = DateTime.Now;
            this._BaseMessage = new byte[size];

        }
        #endregion constructor methods

        #region Message Construstion methods
        /// <summary>
        /// This property allows serial versions of Msgs to return their serial version
        /// </summary>
         public byte[] Message
        {
            get { return this._BaseMessage; }
            set { this._BaseMessage = value; }
        }
        /// <summary>
        /// This method does all the common methods
        /// </summary>
        /// <param name="ms">Pass around memory stream</param>
        /// <returns>int number of bytes in entire stream</returns>
        public virtual int MakeMessage(System.IO.MemoryStream ms)
        {
            // The body is built first so that MessageBodyLength, and with it the total length, is
            // known before the header that carries it is written.
            byte[] body = MakeBody();
            int length = body.Length;
            this.MessageBodyLength = length;
            MakeHeader(ms);
            ms.Write(body, 0, body.Length);
            // Returns the whole stream length, so a stream that already held data counts those
            // bytes too.
            return (int)ms.Length;
        }
        /// <summary>
        /// Returns the serialized message bytes
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public byte[] MakeSerialMessage(System.IO.MemoryStream ms)
        {
            byte[] result = ms.ToArray();
            return result;
        }
        /// <summary>
        /// Common Read Validates length of incoming var and then
        /// Reads body length based on length flag
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual int ReadMessage(byte[] serialData, int offset)
        {
            offset = ReadHeader(serialData, offset);
            offset = ReadBody(serialData, offset);
            return offset;
        }
        #endregion Message Construction methods


        #region body internal read methods
        /// <summary>
        /// Scalar reads below do not check bounds; reading past the end throws
        /// IndexOutOfRangeException from the array access.
        /// </summary>
        protected int Read(byte[] data, int offset, out byte value)
        {
            value = data[offset++];
            return offset;
        }
        protected int Read(byte[] data, int offset, int length, out byte[] value)
        {
            value = new byte[length];
            if (offset + length > data.Length)
                throw new InvalidMessageException(
                    String.Format("Invalid data array in message: {0} - Len= {1} Data Len={2} Offset={3}",
                    this._Id, length, data.Length, offset));
            System.Buffer.BlockCopy(data, offset, value, 0, length);
            return offset + length;
        }
        protected int Read(byte[] data, int offset, out ushort value)
        {
            // Wire order is most significant byte first; on a little-endian host bytes 0x01 0x02
            // give 0x0102 = 258.
            byte[] val = new byte[2];
            val[1] = data[offset++];
            val[0] = data[offset++];
            value = BitConverter.ToUInt16(val, 0);
            return offset;
        }
        protected int Read(byte[] data, int offset, out uint value)
        {
            // Same big-endian order over four bytes: 0x00 0x00 0x01 0x00 gives 256.
            byte[] val = new byte[4];
            val[3] = data[offset++];
            val[2] = data[offset++];
            val[1] = data[offset++];
            val[0] = data[offset++];
            value = BitConverter.ToUInt32(val, 0);
            return offset;
        }
        protected int Read(byte[] data, int offset, out int value)
        {
            byte[] val = new byte[4];
            val[3] = data[offset++];
            val[2] = data[offset++];
            val[1] = data[offset++];
            val[0] = data[offset++];
            value = BitConverter.ToInt32(val, 0);
            return offset;
        }
        #endregion body internal read methods

        #region body internal Write Methods
        private void Write(System.IO.MemoryStream ms, ushort value)
        {
            // Writes most significant byte first, mirroring Read, so 258 goes out as 0x01 0x02 on
            // a little-endian host.
            byte[] tmp = BitConverter.GetBytes(value);
            ms.WriteByte(tmp[1]);
            ms.WriteByte(tmp[0]);
        }
        private void Write(System.IO.MemoryStream ms, uint value)
        {
            byte[] tmp = BitConverter.GetBytes(value);
            ms.WriteByte(tmp[3]);
            ms.WriteByte(tmp[2]);
            ms.WriteByte(tmp[1]);
            ms.WriteByte(tmp[0]);
        }
        private void Write(System.IO.MemoryStream ms, byte value)
        {
            ms.WriteByte(value);
        }
        private void Write(System.IO.MemoryStream ms, byte[] value)
        {
            ms.Write(value, 0, value.Length);
        }
        #endregion body internal Write Methods

        public iBaseMessage[] Response()
        {
            throw new NotSupportedException();
        }

        #region Header
        /// <summary>
        /// The setter keeps only the low byte, so 0x156 is stored as 0x56.
        /// </summary>
        [MessageData]
        public uint Id { get { return _Id; } set { _Id = (byte )value;} }

        /// <summary>
        /// Depending on Length Flag, sets total length and message body correctly
        /// </summary>
        public int MessageBodyLength
        {
            get
            {
                // Overhead is 1 id byte, 1 flag byte and a 2- or 4-byte length; a 14-byte
                // short-form total gives a 10-byte body.
                if (MessageFlag.LengthFlag == LengthFlag.Short)
                    this._MessageBodyLength = this._TotalLength - 1 - 1 - 2;
                else
                    this._MessageBodyLength = this._TotalLength - 1 - 1 - 4;
                return _MessageBodyLength;
            }
            set
            {
                this._MessageBodyLength = value;
                // Keeps _TotalLength in step: a 10-byte body becomes 14 short or 16 long. Change
                // LengthFlag before setting this, not after.
                if (MessageFlag.LengthFlag == LengthFlag.Short)
                    this._TotalLength = this._MessageBodyLength + 1 + 1 + 2;
                else
                    this._TotalLength = this._MessageBodyLength + 1 + 1 + 4;
            }
        }
        public DateTime MessageTime { get { return this._MessageTime; } set { this._MessageTime = value; } }
        /// <summary>
        /// Combines the message id and the flag into the key used to register the message
        /// </summary>
        public virtual ulong ExtendedId
        {
            get
            {
                // Id goes into bits 36 and up, the masked flag into bits 24-31, and 0x80000000
                // sets bit 31. Flag bits 4 and 6 are cleared by 0xAF and so never change the key.
                ulong id = this.Id;
                id = id << 9*4;
                uint flag = (MessageFlag.Flag&0xAFu)<<3*8;
                flag += 0x80000000;
                ulong result = id + flag;
                return result;
            }
        }
        /// <summary>
        /// Depending on the length flag, return the header length of an outgoing message
        /// </summary>
        public int HeaderLength
        {
            get
            {
                // Header is id + flag + length: 4 bytes in short form, 6 in long form.
                int result = 4;
                if (MessageFlag.LengthFlag == LengthFlag.Long)
                    result = 6;

                return result;
            }
        }
        /// <summary>
        /// Returns total length that was signaled in the received header
        /// indecates how much to wait before going over all the memory that got dumb to the port
        /// </summary>
        public int TotalMessageLength { get { return _TotalLength; } }
        /// <summary>
        /// Creates the Header and sets total flag
        /// </summary>
        /// <param name="ms"></param>
        /// <returns></returns>
        public int MakeHeader(System.IO.MemoryStream ms)
        {
            ms.WriteByte(this._Id);
            ms.WriteByte(MessageFlag.Flag);
            if (MessageFlag.LengthFlag == LengthFlag.Short)
                Write(ms, (ushort)MessageBodyLength);
            else
                Write(ms, (uint)MessageBodyLength);

            return (int)ms.Length;
        }
        /// <summary>
        /// This should be read before reading anytheing
        /// Read the body length based on th MF field
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public int ReadHeader(byte[] serialData, int offset)
        {
            // The flag must be read before the length, because its LengthFlag fixes the width of
            // the length field.
            offset = Read(serialData, offset, out this._Id);
            byte flag;
            offset = Read(serialData, offset, out flag);
            this.MessageFlag.Flag = flag;
            // Compares the whole array length, not the bytes left after offset; if it is too short
            // the length is not read and the previous value stays.
            if (serialData.Length >= HeaderLength)
            {
                if (MessageFlag.LengthFlag == LengthFlag.Short)
                {
                    ushort val;
                    offset = Read(serialData, offset, out val);
                    MessageBodyLength = val;
                }
                else
                {
                    // Writes the backing field directly, so _TotalLength is set by hand here with
                    // the 6-byte long header.
                    offset = Read(serialData, offset, out this._MessageBodyLength);
                    this._TotalLength = this._MessageBodyLength + 1 + 1 + 4;
                }
            }

            return offset;
        }
        #endregion Header

        #region TLV_MessageBody
        /// <summary>
        /// Reads the entire TLV from serial stream
        /// </summary>
        /// <param name="tlv"></param>
        /// <returns></returns>
        public virtual int Read_TLV(TLV tlv)
        {
            int offset = 0;
            offset = Read_TLV(tlv.Value, offset);
            return offset;
        }
        /// <summary>
        /// Reads all the common TLV's
        /// </summary>
        /// <param name="serialData"></param>
        /// <param name="offset"></param>
        /// <returns></returns>
        public virtual int Read_TLV(byte[] serialData, int offset)
        {
            // Each call starts from an empty dictionary; a repeated TLV id keeps only its last
            // occurrence.
            this._TLV_Dictionary.Clear();
            int end = offset;
            while (end < serialData.Length)
            {
                // The TLV constructor advances end past the field it parsed; the loop runs to the
                // end of the array, not to the message length.
                TLV tlv = new TLV(serialData,ref end,MessageFlag.LengthFlag);
                _TLV_Dictionary[tlv.ID] = tlv;
            }
            return end;
        }
        /// <summary>
        /// Check to see if the Id exists
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public bool Exists(TLV_Id id)
        { 
            return this._TLV_Dictionary.ContainsKey((ushort)id);
        }
        /// <summary>
        /// Retrieves the actual actual TLV, perhaps should be be protected
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
         public TLV GetTLV(TLV_Id id)
        {
            TLV tlv = new TLV();
            // TryGetValue overwrites tlv even on a miss, so an absent id returns default(TLV), not
            // the new instance.
            this._TLV_Dictionary.TryGetValue((ushort)id, out tlv);
            return tlv;
        }
         public TLV GetTLV(TLV tlv)
         {
             // Looks up by the argument's ID and returns the stored field, or default(TLV) when
             // none is stored.
             this._TLV_Dictionary.TryGetValue(tlv.ID, out tlv);
             return tlv;
         }
        #endregion TLV_MessageBody

        public int AdjustForOddBytes()
        {
            return this.MessageBodyLength;
        }

        public bool IsVariableLength { get { return true; } }

        public iMessageHeader Reset()
        {
            // Only the length flag is reset; id, other flag bits and lengths stay as they were.
            this.MessageFlag.LengthFlag = LengthFlag.Short;
            return (iMessageHeader)this;
        }
    }
}
