/*
 * Holds one alarm as a type-length-value record: a 16-bit alarm id, a 16-bit length, then that
 * many value bytes. The constructors build a record from no value, a single byte or alarm state, a
 * byte array, or a 16-bit number, and set Length to match. ReadAlarm parses the same layout from a
 * buffer and returns the offset just past it. MakeMessage writes the layout back to a stream, and
 * both its return value and TotalLength add the 4 id and length bytes to the value length.
 */
using System;
using System.Text;
using System.IO;
using ApplicationSuiteLibrary;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{ 
    public class Alarm_TLV
    {
        Alarms id;
	    public Alarms Id { get { return id; } set { id = value; } }
        
        UInt16 length;
	    public ushort Length { get { return length; } set { length = value; } }
        
        ByteArray value;
	    public ByteArray Value { get{ return value; } set { this.value = value; } }

        public Alarm_TLV() { }

        public Alarm_TLV(Alarms id)
        {
            Id = id;
            Length = 0;
            Value = new byte[0];
        }

        public Alarm_TLV(Alarms id, Byte value)
        {
            Id = id;
            Length = 1;
            Value = new byte[1]{value};
        }

        public Alarm_TLV(Alarms id, AlarmState state)
        {
            Id = id;
            Length = 1;
            Value = new byte[1] { (byte)state};
        }

        public Alarm_TLV(Alarms id, byte[]value)
        {
            Id = id;
            Length = (UInt16)value.Length;
            Value = value;
        }

        public Alarm_TLV(Alarms id, UInt16 value)
        {
            Id = id;
            Length = 2;
            // BitConverter uses the machine's byte order, the same order ReadAlarm uses with
            // ToUInt16, so the two bytes round-trip on one host.
            Value = BitConverter.GetBytes(value);
        }

        public Alarm_TLV(Byte[] data, int offset)
        {
            ReadAlarm(data, offset);
        }

        /// <summary>
        /// Returns the offset just past the record; for example, a record at offset 10 with length
        /// 3 reads id at 10, length at 12, value at 14 to 16, and returns 17.
        /// </summary>
        public virtual int ReadAlarm(Byte[] serialData, int offset)
        {
            try
            {
                Id = (Alarms)BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                Length = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
                Value = new Byte[(int)Length];
                Buffer.BlockCopy(serialData, offset, Value, 0, (int)Length);
                offset += Length;
            }
            catch
            {
                // Any failure, such as a length that runs past the buffer end, is reported as
                // InvalidMessageException with the length read so far.
                throw new InvalidMessageException("Invalid Alarm..Length= " + Length.ToString());
            }
            return offset;
        }
        public virtual int MakeMessage(MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes((ushort)Id), 0, 2);
            ms.Write(BitConverter.GetBytes(Length), 0, 2);
            // Writes Value.Length bytes, not Length; the constructors keep the two equal.
            ms.Write(Value,0,Value.Length);
            return 4 + Value.Length;
        }

        /// <summary>
        /// For example, a 3-byte value gives 3 + 2 + 2 = 7.
        /// </summary>
        public UInt16 TotalLength { get { return (UInt16)(Length + sizeof(UInt16) + sizeof(UInt16)); } }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("     Alarm:\t{0}\r", Print.Enum(Id));
            // A one-byte value prints as a number, a two-byte value as an unsigned 16-bit number,
            // and a longer one through Print.ByteArray; a zero length prints only the alarm line.
            if(Length == 1)
                sb.AppendFormat("       Value:\t{0}\r", Value[0]);
            else if(Length == 2)
            {
                ushort s = BitConverter.ToUInt16(Value,0);
                sb.AppendFormat("       Value:\t{0}\r", s);
            }
            else if (Length > 0)
                sb.AppendFormat("       Value:\t{0}\r", Print.ByteArray(Value));
            return sb.ToString();
        }
    }
}
