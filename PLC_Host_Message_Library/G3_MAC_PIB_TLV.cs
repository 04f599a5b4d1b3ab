/*
 * Holds one G3 MAC PIB attribute as a type-length-value record and converts it between a byte
 * buffer, a MemoryStream and text. The wire layout is a 4-byte PIB identifier, a 2-byte Index, a
 * 2-byte Length, then Length bytes of Value, all in BitConverter's byte order. The byte-array
 * constructor reads this layout and MakeMessage writes it. A value can also be built from a PIB
 * description, from an object[] triple through SetValue, or through UINT16. ToString prints the
 * record by its Length, while ConvertToString uses the data type and format that
 * G3_MAC_PIB.Get_PIB reports for the identifier.
 */
using PLC_Attributes;
using PLC_Message_Library;
using System;
using System.Linq;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Size and MakeMessage's return agree with the bytes written only while Length equals Value's
    /// byte count. The constructors and the UINT16 setter keep the two equal, while SetValue takes
    /// Length from the caller.
    /// </summary>
    public class G3_MAC_PIB_TLV : iDynamicField
    {
        [MessageData]
        public uint PIB { get; set; }
        [MessageData]
        public ushort Index { get; set; }
        [MessageData]
        public ushort Length { get; set; }
        /// <summary>
        /// Total encoded bytes are Length plus 4 for PIB, 2 for Index and 2 for Length; for
        /// example, Length 3 gives 11, the same count MakeMessage returns.
        /// </summary>
        public ushort Size { get { return (ushort)(Length + 4 + 2 + 2); } }
        [MessageData]
        public ByteArray Value { get; set; }

        public G3_MAC_PIB_TLV() { }
        /// <summary>
        /// Parses one record at offset and leaves offset just past its Value, so a caller can read
        /// consecutive records from one buffer. A buffer holding fewer than 8 + Length bytes from
        /// offset makes BitConverter or Buffer.BlockCopy throw.
        /// </summary>
        public G3_MAC_PIB_TLV(byte[] data, ref int offset)
        {
            PIB = BitConverter.ToUInt32(data, offset);
            offset += 4;
            Index = BitConverter.ToUInt16(data, offset);
            offset += 2;
            Length = BitConverter.ToUInt16(data, offset);
            offset += 2;

            // Value is sized from the Length just read, so the copy below takes exactly that many
            // bytes.
            Value = new ByteArray(Length);
            Buffer.BlockCopy(data, offset, Value.Data, 0, Value.Length);
            offset += Value.Length;
        }
        /// <summary>
        /// When pib.Length is 0, only PIB is set, and Length, Index and Value keep their defaults.
        /// </summary>
        public G3_MAC_PIB_TLV(PIB pib, ulong value)
        {
            PIB = pib.ID;
            if (pib.Length > 0)
            {
                Length = (ushort)pib.Length;
                Value = new byte[Length];
                Byte[] data = BitConverter.GetBytes(value);
                // Value holds only the low pib.Length bytes of the ulong, matching Length.
                Value = new ByteArray(Length);
                // For example, pib.Length 2 and value 0x12345678 copy the first two bytes, which
                // read back as 0x5678 through BitConverter.ToUInt16 on a little-endian machine.
                Buffer.BlockCopy(data, 0, Value.Data, 0, Length );
            }
        }
        /// <summary>
        /// Length follows the size of ba, and Value is a new ByteArray constructed from it.
        /// </summary>
        public G3_MAC_PIB_TLV(PIB pib, ByteArray ba)
        {
            PIB = pib.ID;
            Length = (ushort)ba.Length;
            Value = new ByteArray(ba);
        }

        /// <summary>
        /// Prints header lines, then a value line chosen by Length. Lengths 1, 2 and 4 print as
        /// fixed-width hex numbers; other lengths go through ByteArray.ToString, on a line of their
        /// own when Value is longer than 20 bytes.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("PIB:\t\t{0} - 0x{1:X8}:\r\n", G3_MAC_PIB.Get_PIB_Name(PIB), PIB);

                sb.AppendFormat("     \t\tLen= {0}\r\n", Length);
                sb.AppendFormat("     \t\tIndex= {0}\r\n", Index);
                if (Length == 1)
                {
                    sb.AppendFormat("     \t\tValue=0x{0:X2}", Value[0]);
                }
                else if (Length == 2)
                {
                    UInt16 val = BitConverter.ToUInt16(Value, 0);
                    sb.AppendFormat("     \t\tValue=0x{0:X4}", val);
                }
                else if (Length == 4)
                {
                    UInt32 val = BitConverter.ToUInt32(Value, 0);
                    sb.AppendFormat("     \t\tValue=0x{0:X8}", val);
                }
                else
                {
                    if (Value.Length > 20)
                    {
                        sb.AppendFormat("     \t\tValue=\r\n{0}", Value.ToString());
                    }
                    else
                    {
                        sb.AppendFormat("     \t\tValue= {0}", Value.ToString());
                    }
                }
            return sb.ToString();
        }
        /// <summary>
        /// Writes the same layout the byte-array constructor reads and returns 8 + Length, the
        /// record's byte count when Value holds Length bytes.
        /// </summary>
        public virtual int MakeMessage(MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes(PIB), 0, 4);
            ms.Write(BitConverter.GetBytes(Index), 0, 2);
            ms.Write(BitConverter.GetBytes(Length), 0, 2);
            Value.MakeMessage(ms);

            return 8 + Length;
        }
        /// <summary>
        /// value must be an object[] of { PIB as uint, Length as ushort, payload }; the unboxing
        /// casts throw InvalidCastException if the first two have other types. Length 1 stores one
        /// byte converted from any payload type. Otherwise the payload's runtime type picks the
        /// encoding, so { 0x10u, (ushort)2, (ushort)0x1234 } gives bytes 34 12 on a little-endian
        /// machine, and an unlisted type throws InvalidMsgDataException.
        /// </summary>
        public void SetValue(object value, int? index)
        {
            object[] items = (object[])value;
            PIB = (UInt32)items[0];
            Length = (UInt16)items[1];
            Type type = items[2].GetType();

            if (Length == 1)
            {
                Value = new ByteArray(Length);
                Value.Data[0] = Convert.ToByte(items[2]);
            }
            else
            if (type == typeof(UInt16))
                Value = new ByteArray(BitConverter.GetBytes((UInt16)items[2]));
            else
            if (type == typeof(Int16))
                Value = new ByteArray(BitConverter.GetBytes((Int16)items[2]));
            else
            if (type == typeof(UInt32))
                Value = new ByteArray(BitConverter.GetBytes((UInt32)items[2]));
            else
            if (type == typeof(Int32))
                Value = new ByteArray(BitConverter.GetBytes((Int32)items[2]));
            else
            if (type == typeof(UInt64))
                Value = new ByteArray(BitConverter.GetBytes((UInt64)items[2]));
            else
            if (type == typeof(Int64))
                Value = new ByteArray(BitConverter.GetBytes((Int64)items[2]));
            else
            if (type == typeof(byte[]))
                Value = new ByteArray((byte[])items[2]);
            else
            if (type == typeof(UInt16[]))
            {
                // Arrays are packed element by element, each in BitConverter order, so a UInt16[]
                // of 3 items gives 6 bytes.
                UInt16[] data = (UInt16[])items[2];
                MemoryStream ms = new MemoryStream();
                foreach (UInt16 val in data)
                    ms.Write(BitConverter.GetBytes(val), 0, 2);
                Value = new ByteArray(ms.ToArray());
            }
            else
            if (type == typeof(UInt32[]))
            {
                UInt32[] data = (UInt32[])items[2];
                MemoryStream ms = new MemoryStream();
                foreach (UInt32 val in data)
                    ms.Write(BitConverter.GetBytes(val), 0, 4);
                Value = new ByteArray(ms.ToArray());
            }
            else
                throw new InvalidMsgDataException("Invalid message data type.." + type.ToString());
        }
        /// <summary>
        /// Reports this TLV class itself as the value type, not the type of the payload.
        /// </summary>
        public Type GetValueType() { return typeof(G3_MAC_PIB_TLV); }
        /// <summary>
        /// The getter decodes Value only when Length is 2 and returns 0 otherwise. The setter
        /// replaces Value with the two bytes of the new value and sets Length to 2.
        /// </summary>
        public UInt16 UINT16 
        {
            get
            {
                UInt16 val = 0;
                if (Length == 2)
                {
                    val = BitConverter.ToUInt16(Value.Data, 0);
                }
                return val;
            }
            set
            {
                Length = 2;
                Value = null;
                Value = new ByteArray(BitConverter.GetBytes(value));
            }
        }
        /// <summary>
        /// Renders Value using the PIB's registered DataType and Format, with "{0}" as the fallback
        /// when Format is empty. An empty Value yields an empty string before any type check.
        /// Scalar types decode from the start of Value, and array types split into elements that
        /// are passed as separate format arguments.
        /// </summary>
        public string ConvertToString()
        {
            StringBuilder sb = new StringBuilder();
            PIB attribute = G3_MAC_PIB.Get_PIB(PIB);
            string format = "{0}";
            Type dataType = typeof(byte);
            dataType = attribute.DataType;

            if (attribute.Format.Length > 0)
                format = attribute.Format;

            if (Value.Length == 0)
            {
                sb.Append("");
            }
            else if (dataType == typeof(byte))
            {
                sb.AppendFormat(format, Value[0]);
            }
            else if (dataType == typeof(byte[]))
            {
                // A plain format uses ByteArray's own text. A custom format receives each byte as
                // its own argument, so "{0:X2}-{1:X2}" prints the first two bytes.
                if (format == null || format.Length == 0 || format.CompareTo("{0}") == 0)
                {
                    sb.Append(Value.ToString());
                }
                else
                {
                    int cnt = Value.Length;
                    object[] byteArray = new object[cnt];

                    for (int i = 0; i < cnt; i++)
                    {
                        byteArray[i] = Value[i];
                    }
                    sb.AppendFormat(format, byteArray);
                }
            }
            else if (dataType == typeof(UInt16))
            {
                UInt16 val = BitConverter.ToUInt16(Value.Data, 0);
                sb.AppendFormat(format, val);
            }
            else if (dataType == typeof(UInt16[]))
            {
                // The element count is Value.Length / 2, so an odd trailing byte is dropped; for
                // example, 5 bytes give 2 values.
                int cnt = Value.Length / 2;
                object[] u16Array = new object[cnt];
                for (int i = 0; i < cnt; i++)
                {
                    u16Array[i] = BitConverter.ToUInt16(Value.Data, i * 2);
                }
                sb.AppendFormat(format, u16Array);
            }
            else if (dataType == typeof(Int16))
            {
                Int16 val = BitConverter.ToInt16(Value.Data, 0);
                sb.AppendFormat(format, val);
            }
            else if (dataType == typeof(Int16[]))
            {

            }
            else if (dataType == typeof(UInt32))
            {
                UInt32 val = BitConverter.ToUInt32(Value.Data, 0);
                sb.AppendFormat(format, val);
            }
            else if (dataType == typeof(UInt32[]))
            {

            }
            else if (dataType == typeof(Int32))
            {
                Int32 val = BitConverter.ToInt32(Value.Data, 0);
                sb.AppendFormat(format, val);
            }
            else if (dataType == typeof(Int32[]))
            {

            }
            else
                sb.AppendFormat("{0}", Value.ToString());

            return sb.ToString();
        }
    }
}
