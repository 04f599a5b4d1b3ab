using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.IO;

using CalraVan.Messages;
using Common;

using ApplicationSuiteLibrary;


namespace Common
{
    /// <summary>
    /// One type-length-value record: a two-byte id, a length read as two or four bytes depending on
    /// LengthFlag, then the value bytes.
    /// </summary>
    public class TLV
    {
        private ushort _Id;
        private int _Length;
        private byte[] _Value;
        private string _Name;
        public string Name { get => _Name; set => _Name = value; }

        public ushort ID
        {
            get { return _Id; }
            set { _Id = value; }
        }

        public int Length
        {
            get { return _Length; }
            set
            {
                _Length = value;
            }
        }

        public byte[] Value
        {
            get { return _Value; }
            set { _Value = value; }
        }

        public bool LongLength = false;
        private LengthFlag _LengthFlag = LengthFlag.Short;

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        public TLV()
        {
            _Id = 0;
            _Length = 0;
            _LengthFlag = LengthFlag.Short;
            // An empty array rather than null lets Value.Length and MakeTLV work on a fresh
            // instance.
            _Value = new byte[0];
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="tlv">The TLV.</param>
        /// <param name="offset">The offset.</param>
        public TLV(TLV tlv, ref int offset)
            : this(tlv.Value, ref offset, LengthFlag.Short)
        {
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="tlv">The TLV.</param>
        public TLV(TLV_Id id, TLV tlv)
        {
            // The child is encoded in full, header included, and becomes this record's value. A
            // child with a two-byte value therefore yields Length 6.
            MemoryStream ms = new MemoryStream();
            tlv.MakeTLV(ms);
            _Value = ms.ToArray();
            ms.Dispose();
            ms = null;
            _Length = _Value.Length;
            _Id = (ushort)id;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="lf">The lf.</param>
        public TLV(ushort id, LengthFlag lf = LengthFlag.Short)
        {
            _Id = id;
            _Value = new byte[0];
            _LengthFlag = lf;
            Length = 0;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="lf">The LF.</param>
        public TLV(TLV_Id id, LengthFlag lf = LengthFlag.Short)
        {
            _LengthFlag = lf;
            _Id = (ushort)id;
            _Value = new byte[0];
            Length = 0;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="lf">The lf.</param>
        /// <param name="tlv">The TLV.</param>
        public TLV(TLV_Id id, TLV tlv, LengthFlag lf = LengthFlag.Short)
        {
            _LengthFlag = lf;
            _Id = (ushort)id;
            Length = 0;
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="id">The identifier.</param>
        /// <param name="size">The size.</param>
        /// <param name="lf">The lf.</param>
        public TLV(TLV_Id id, ushort size, LengthFlag lf = LengthFlag.Short)
        {
            _LengthFlag = lf;
            _Id = (ushort)id;
            Length = size;
            _Value = new byte[size];
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        public TLV(byte[] data, int offset, LengthFlag lf = LengthFlag.Short)
        {
            _LengthFlag = lf;
            // Fields are read in wire order: id, length, then value. The value read depends on the
            // length just stored, so this order cannot change. Offset is passed by value here, so
            // the caller does not learn where the next record starts.
            offset = Read(data, offset, out _Id);
            
            if (_LengthFlag == LengthFlag.Short)
            {
                ushort Value = 0;
                offset = Read(data, offset, out Value);
                _Length = Value;
            }
            else
            {
                offset = Read(data, offset, out _Length);
            }
            offset = Read(data, offset, out _Value);
        }

        /// <summary>
        ///     Initializes a new instance of the <see cref="TLV" /> class.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        public TLV(byte[] data, ref int offset, LengthFlag lf = LengthFlag.Short)
        {
            _LengthFlag = lf;
            // Works the same as the overload above, but the caller's offset ends just past the
            // value, ready for the next record. In short mode a record spans 4 + Length bytes; in
            // long mode it spans 6 + Length.
            offset = Read(data, offset, out _Id);
            if (_LengthFlag == LengthFlag.Short)
            {
                ushort Value = 0;
                offset = Read(data, offset, out Value);
                _Length = Value;
            }
            else
            {
                offset = Read(data, offset, out _Length);
            }
            offset = Read(data, offset, out _Value);
        }


        /// <summary>
        ///     Gets the size.
        /// </summary>
        /// <value>The size.</value>
        public int Size
        {
            // Counts a two-byte id and a two-byte length header, so a Length of 6 gives 10.
            get { return _Length + sizeof(ushort) + sizeof(ushort); }
        }

        /// <summary>
        ///     Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Read(byte[] data, int offset, out byte value)
        {
            value = data[offset++];

            return offset;
        }

        /// <summary>
        ///     Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Read(byte[] data, int offset, out byte[] value)
        {
            // Length must already hold this record's length, so the header has to be read before
            // the value. Comparing against data.Length - offset instead of offset + Length keeps
            // the check from overflowing on a very large length.
            if (Length < 0 || offset < 0 || Length > data.Length - offset)
            {
                throw new InvalidMessageException(string.Format("Invalid TLV: {0} - Len= {1} Data Len={2} Offset={3}",ID,Length,data.Length,offset));
            }
            value = new byte[Length];
            Buffer.BlockCopy(data, offset, value, 0, Length);
            offset += Length;

            return offset;
        }

        /// <summary>
        ///     Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Read(byte[] data, int offset, out ushort value)
        {
            byte[] bytes = new byte[2];

            // The value is big-endian in the buffer. On a little-endian host, where BitConverter
            // reads host order, bytes 0x01 0x02 give 0x0102 (258).
            bytes[1] = data[offset++];
            bytes[0] = data[offset++];

            value = BitConverter.ToUInt16(bytes, 0);

            return offset;
        }

        /// <summary>
        ///     Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Read(byte[] data, int offset, out uint value)
        {
            byte[] bytes = new byte[4];

            // Only a record length of 4 or 2 consumes bytes. For any other length the offset is
            // unchanged and the result is zero. This keys on the record's length, not on the size
            // of the buffer passed in.
            if( _Length == 4)
            {
                bytes[3] = data[offset++];
                bytes[2] = data[offset++];
                bytes[1] = data[offset++];
                bytes[0] = data[offset++];
            }
            else if ( _Length == 2)
            {
                bytes[3] = 0;
                bytes[2] = 0;
                bytes[1] = data[offset++];
                bytes[0] = data[offset++];
            }

            value = BitConverter.ToUInt32(bytes, 0);

            return offset;
        }

        /// <summary>
        ///     Reads the specified data.
        /// </summary>
        /// <param name="data">The data.</param>
        /// <param name="offset">The offset.</param>
        /// <param name="value">The value.</param>
        /// <returns>System.Int32.</returns>
        public int Read(byte[] data, int offset, out int value)
        {
            byte[] bytes = new byte[4];

            // Reads four bytes big-endian, so 00 00 01 00 gives 256. This is used for the length
            // field in long mode.
            bytes[3] = data[offset++];
            bytes[2] = data[offset++];
            bytes[1] = data[offset++];
            bytes[0] = data[offset++];

            value = BitConverter.ToInt32(bytes, 0);

            return offset;
        }
        /// <summary>
        ///     Converts to string.
        /// </summary>
        /// <returns>System.String.</returns>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            // Values of 1, 2 or 4 bytes print as unsigned big-endian numbers. Other lengths,
            // including an empty value, print as a byte dump.
            sb.AppendFormat("   0x{0:X4} - {1}:\tLen= {2}\t", ID, Name, Length);
            if ( Length == 1)
            {
                sb.AppendFormat("Value={0}",Value[0]);
            }
            else if ( Length == 2 )
            {
                ushort val;
                Read(Value, 0, out val);
                sb.AppendFormat("Value={0}",val);
            }
            else if ( Length == 4 )
            {
                uint val;
                Read(Value, 0, out val);
                sb.AppendFormat("Value={0}",val);
            }
            else
            {
                sb.AppendFormat("Value={0}", Print.ByteArray(Value));
            }
            return sb.ToString();
        }

        /// <summary>
        ///     Converts to string.
        /// </summary>
        /// <returns>System.String.</returns>
        public string ConvertToString()
        {
            StringBuilder sb = new StringBuilder();

            if (Length == 1)
            {
                sb.AppendFormat("{0}", Value[0]);
            }
            else if (Length == 2)
            {
                ushort val;
                Read(Value, 0, out val);
                sb.AppendFormat("{0}", val);
            }
            else if (Length == 4)
            {
                uint val;
                Read(Value, 0, out val);
                sb.AppendFormat("{0}", val);
            }
            else
            {
                sb.AppendFormat("{0}", Print.ByteArray(Value));
            }
            return sb.ToString();
        }

        /// <summary>
        ///     Gets or sets the byte.
        /// </summary>
        /// <value>The byte.</value>
        public byte BYTE
        {
            get
            {
                // 0xFF is returned when the length is not 1, 2 or 4, or when the number does not
                // fit in a byte. It cannot be told apart from a real 0xFF.
                byte rc = 0xFF;
                if (Length == 1)
                {
                    rc = Value[0];
                }
                else if (Length == 2)
                {
                    ushort val = UINT16;
                    if (val <= byte.MaxValue)
                    {
                        rc = (byte) val;
                    }
                }
                else if (Length == 4)
                {
                    uint val = UINT32;
                    if (val <= byte.MaxValue)
                    {
                        rc = (byte) val;
                    }
                }

                return rc;
            }
            set
            {
                Length = 1;
                Value = new byte[1];
                Value[0] = value;
            }
        }

        /// <summary>
        ///     Gets or sets the UINT16.
        /// </summary>
        /// <value>The UINT16.</value>
        public ushort UINT16
        {
            get
            {
                // ushort.MaxValue is returned for lengths other than 1, 2 and 4, and for four-byte
                // values above 65535.
                ushort value = ushort.MaxValue;
                if (Length == 1)
                {
                    value = Value[0];
                }
                else if (Length == 2)
                {
                    Read(Value, 0, out value);
                }
                else if (Length == 4)
                {
                    uint val = UINT32;
                    if (val <= ushort.MaxValue)
                    {
                        value = (ushort) val;
                    }
                }

                return value;
            }
            set
            {
                // Value holds the bytes big-endian, the same order that parsing and MakeTLV use.
                Length = 2;
                Value = new byte[] { (byte)(value >> 8), (byte)value };
            }
        }

        /// <summary>
        ///     Gets or sets the UINT32.
        /// </summary>
        /// <value>The UINT32.</value>
        public uint UINT32
        {
            get
            {
                // UInt32.MaxValue is returned for any length other than 1, 2 or 4.
                uint value = UInt32.MaxValue;
                if (Length == 1)
                {
                    value = Value[0];
                }
                else if (Length == 2)
                {
                    ushort val;
                    Read(Value, 0, out val);
                    value = val;
                }
                else if (Length == 4)
                {
                    Read(Value, 0, out value);
                }

                return value;
            }
            set
            {
                Length = 4;
                Value = new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
            }
        }

        /// <summary>
        ///     Converts to hexstring.
        /// </summary>
        /// <returns>System.String.</returns>
        public string ConvertToHexString()
        {
            StringBuilder sb = new StringBuilder();

            if (Length == 1)
            {
                sb.AppendFormat("{0:X2}", Value[0]);
            }
            else if (Length == 2)
            {
                ushort val;
                Read(Value, 0, out val);
                // Fixed widths pad with zeros, so a two-byte 258 prints as 0102.
                sb.AppendFormat("{0:X4}", val);
            }
            else if (Length == 4)
            {
                uint val;
                Read(Value, 0, out val);
                sb.AppendFormat("{0:X8}", val);
            }
            else
            {
                sb.AppendFormat("{0}", Print.ByteArray(Value));
            }
            return sb.ToString();
        }

        /// <summary>
        /// Drops the first two characters of the Print.ByteArray text and turns every space into a
        /// colon. String.Remove throws if that text is shorter than two characters.
        /// </summary>
        public string DisplayAddress()
        {
            string t = Print.ByteArray(Value);

            return t.Remove(0, 2).Replace(" ", ":");
        }

        /// <summary>
        ///     Makes the TLV.
        /// </summary>
        /// <param name="ms">The ms.</param>
        /// <returns>System.Int32.</returns>
        public virtual int MakeTLV(MemoryStream ms)
        {
            // The length is recomputed from Value here, so whatever Length held before is
            // overwritten. It is always written as two bytes, whatever LengthFlag the instance was
            // built with.
            _Length = (ushort)Value.Length;
            Write(ms, _Id);
            Write(ms, (ushort)_Length);
            // Value bytes are written in the order held. A value set through UINT16 or UINT32 is
            // held big-endian, so it goes out big-endian. Any other length is copied as is.
            if (_Length == 1)
            {
                Write(ms, _Value[0]);
            }
            else if (_Length == 2)
            {
                Write(ms, _Value[0]);
                Write(ms, _Value[1]);
            }
            else if (_Length == 4)
            {
                Write(ms, _Value[0]);
                Write(ms, _Value[1]);
                Write(ms, _Value[2]);
                Write(ms, _Value[3]);
            }
            else
            {
                Write(ms, _Value);
            }

            // Counts the bytes written: two for the id, two for the length, then the value. A
            // four-byte value gives 8.
            return sizeof(ushort) + sizeof(ushort) + Value.Length;
        }

        private void Write(MemoryStream ms, ushort value)
        {
            // Writes the high byte first. This assumes a little-endian host, since BitConverter
            // gives host order.
            byte[] bytes = BitConverter.GetBytes(value);
            ms.WriteByte(bytes[1]);
            ms.WriteByte(bytes[0]);
        }

        private void Write(MemoryStream ms, uint value)
        {
            byte[] bytes = BitConverter.GetBytes(value);
            ms.WriteByte(bytes[3]);
            ms.WriteByte(bytes[2]);
            ms.WriteByte(bytes[1]);
            ms.WriteByte(bytes[0]);
        }

        private void Write(MemoryStream ms, byte value)
        {
            ms.WriteByte(value);
        }

        private void Write(MemoryStream ms, byte[] value)
        {
            ms.Write(value, 0, value.Length);
        }
    }
}
