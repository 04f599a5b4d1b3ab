/*
 * Encodes and decodes the host-link messages that read, set and clear PHY and MAC PIB attributes.
 * In each class, ReadMessage first lets base.ReadMessage consume the header and then fills the
 * payload from the returned offset. MakeMessage writes only the payload to messageStream and
 * returns its byte count; headerStream is not touched here. PHY_PIB_Reply parses a status followed
 * by a run of PHY_PIB_TLV entries, and each entry renders its value by the type named in a
 * PIB_Data attribute on its enum member. The set and clear requests expect a Status_Reply carrying
 * their own Id, and the clear classes reuse their parent's payload handling.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// One attribute of a PHY PIB reply: [attribute id u16][length u16][value].
    /// </summary>
    public class PHY_PIB_TLV
    {
        /// <summary>
        /// The reading constructor casts any u16 to this enum, so it can hold a value that names no
        /// member.
        /// </summary>
        public PHY_PIB PHY_PIB { get; set; }
        /// <summary>
        /// Length, not Value.Length, decides both the length field and how many Value bytes
        /// MakeMessage writes.
        /// </summary>
        public ushort Length { get; set; }
        public byte[] Value { get; set; }

        public PHY_PIB_TLV()
        {
            // Starts empty, so a new instance with Length 0 can be written or printed.
            Value = new byte[0];
        }

        /// <summary>
        /// On a little-endian host, bytes 05 00 02 00 AA BB at offset give PHY_PIB 5, Length 2 and
        /// Value {AA, BB}. The caller then advances by 4 + Length.
        /// </summary>
        public PHY_PIB_TLV(byte[] data, int offset)
        {
            PHY_PIB = (PHY_PIB)BitConverter.ToUInt16(data, offset);
            Length = BitConverter.ToUInt16(data, offset + 2);
            Value = new byte[Length];
            Buffer.BlockCopy(data, offset + 4, Value, 0, Length);
        }

        /// <summary>
        /// Writes the same layout the reading constructor parses and returns 4 + Length, which
        /// PHY_PIB_Reply.MakeMessage adds up.
        /// </summary>
        public int MakeMessage(MemoryStream ms)
        {
            ms.Write(BitConverter.GetBytes((ushort)PHY_PIB), 0, 2);
            ms.Write(BitConverter.GetBytes(Length), 0, 2);
            ms.Write(Value, 0, Length);
            return 4 + Length;
        }

        /// <summary>
        /// The value as the attribute's PIB_Data TLV type says (a byte when it names none).
        /// </summary>
        public string ConvertToString()
        {
            // Stays byte when the enum member has no PIB_Data attribute or that attribute's TLV is
            // null.
            Type valueType = typeof(byte);
            // Looks the member up by name; a value with no named member prints as digits, GetField
            // returns null, and the byte fallback stays.
            System.Reflection.FieldInfo fi = PHY_PIB.GetType().GetField(PHY_PIB.ToString());
            if (fi != null)
            {
                foreach (PIB_DataAttribute attrib in fi.GetCustomAttributes(typeof(PIB_DataAttribute), false))
                {
                    // With several attributes, the last non-null TLV wins.
                    valueType = attrib.TLV ?? valueType;
                }
            }
            // Signed int is printed as unsigned, and bytes past the first four are ignored; Value
            // {10, 00, 00, 00} with a uint type gives 16.
            if (Value.Length >= 4 && (valueType == typeof(uint) || valueType == typeof(int)))
            {
                return BitConverter.ToUInt32(Value, 0).ToString();
            }
            // A 2-byte type needs at least two bytes; a shorter value falls through to the checks
            // below.
            if (Value.Length >= 2 && (valueType == typeof(ushort) || valueType == typeof(short)))
            {
                return BitConverter.ToUInt16(Value, 0).ToString();
            }
            // A single byte prints as a number whatever the declared type, for example a uint
            // attribute that carries only one byte.
            if (Value.Length == 1)
            {
                return Value[0].ToString();
            }
            // Everything left, including an empty value or a byte-typed value of several bytes,
            // goes to Print.ByteArray.
            return Print.ByteArray(Value);
        }

        public override string ToString()
        {
            return string.Format("{0}:\tLen= {1}\tValue={2}", Print.Enum(PHY_PIB), Length, ConvertToString());
        }
    }

    /// <summary>
    /// PHY_PIB.Reply (id 2): [status u16] then one TLV per attribute asked for.
    /// </summary>
    [MessageAttribute("PLC", "Device")]
    public class PHY_PIB_Reply : HostBaseMessage
    {
        [MessageData]
        public ushort Status { get; set; }

        [PIB_Data]
        public List<PHY_PIB_TLV> TLV_List { get; set; }

        public PHY_PIB_Reply()
        {
            Id = (uint)HostMessageId.Get_PHY_PIB;
            Origin = Origin.Device;
            // Created here because ReadMessage only appends; the byte-array constructor runs
            // this() first.
            TLV_List = new List<PHY_PIB_TLV>();
        }

        public PHY_PIB_Reply(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // The body length also counts four bytes that sit before the returned offset. With
            // offset 8 and MessageBodyLength 14, end is 18: the status uses bytes 8–9, and one TLV
            // with Length 4 fills 10–17.
            int end = offset - 4 + MessageBodyLength;
            // A body with nothing after those four bytes leaves Status at 0 and the list empty.
            if (offset < end)
            {
                Status = BitConverter.ToUInt16(serialData, offset);
                offset += 2;
            }
            // Checks only that a whole 4-byte TLV header fits before end; the length inside that
            // header is used as given.
            while (offset + 4 <= end)
            {
                PHY_PIB_TLV tlv = new PHY_PIB_TLV(serialData, offset);
                offset += 4 + tlv.Length;
                TLV_List.Add(tlv);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            // Starts at 2 for the status; the result counts payload bytes only.
            int length = 2;
            messageStream.Write(BitConverter.GetBytes(Status), 0, 2);
            foreach (PHY_PIB_TLV tlv in TLV_List)
            {
                length += tlv.MakeMessage(messageStream);
            }
            return length;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("PHY PIB.Reply:\rStatus:\t{0}\r", Status);
            foreach (PHY_PIB_TLV tlv in TLV_List)
            {
                sb.AppendFormat("0x{0:X2} - {1}\r", (int)tlv.PHY_PIB, tlv);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// MAC_PIB.Request (id 3) of the PRIME and FLEX LITE families: a list of u16 attribute ids.
    /// </summary>
    [MessageAttribute("PLC", "Host", "PRIME", "FLEX Lite")]
    public class Request_MAC_PIB : HostBaseMessage
    {
        /// <summary>
        /// Virtual so Clear_MAC_PIB can put a different PIB_Data attribute on the same list.
        /// </summary>
        [PIB_Data(Display = true)]
        public virtual List<MAC_PIB> AttributeIds { get; set; }

        public Request_MAC_PIB()
        {
            Id = (uint)HostMessageId.Get_MAC_PIB;
            Origin = Origin.Host;
            AttributeIds = new List<MAC_PIB>();
        }

        public Request_MAC_PIB(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // i counts body bytes from 4 while offset moves in step. A body length of 10 gives
            // three ids; a length of 9 gives two, and the odd byte is ignored.
            for (int i = 4; i + 2 <= MessageBodyLength; i += 2, offset += 2)
            {
                AttributeIds.Add((MAC_PIB)BitConverter.ToUInt16(serialData, offset));
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            foreach (MAC_PIB pib in AttributeIds)
            {
                messageStream.Write(BitConverter.GetBytes((ushort)pib), 0, 2);
            }
            // Two bytes per id, as written above; an empty list gives 0.
            return 2 * AttributeIds.Count;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MAC PIB.Request:\r");
            foreach (MAC_PIB pib in AttributeIds)
            {
                sb.AppendFormat("     0x{0:X2} - {1}\r", (int)pib, Print.Enum(pib));
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Clear MAC PIB.Request (id 0x0F): the attribute ids to clear, answered by a status reply.
    /// </summary>
    [MessageAttribute("PLC", "Host", "PRIME", "FLEX Lite")]
    public class Clear_MAC_PIB : Request_MAC_PIB
    {
        /// <summary>
        /// The list is still stored in the base property; this override only swaps the attribute,
        /// marking the ids as clearable and hidden.
        /// </summary>
        [PIB_Data(Clearable = true, Display = false)]
        public override List<MAC_PIB> AttributeIds
        {
            get { return base.AttributeIds; }
            set { base.AttributeIds = value; }
        }

        public Clear_MAC_PIB()
        {
            // The base constructor runs first and sets Get_MAC_PIB; replacing it sends the same
            // id-list payload as a clear.
            Id = (uint)HostMessageId.Clear_MAC_PIB;
        }

        public Clear_MAC_PIB(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override iBaseMessage[] Response()
        {
            // The expected answer is one Status_Reply built from this message's Id.
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            return "Clear " + base.ToString();
        }
    }

    /// <summary>
    /// Set MAC PIB.Request (id 0x0D) of the PRIME and FLEX LITE families: a list of TLVs.
    /// </summary>
    [MessageAttribute("PLC", "Host", "PRIME", "FLEX Lite")]
    public class Set_MAC_PIB : HostBaseMessage
    {
        [PIB_Data(Display = false, Setable = true)]
        public List<MAC_PIB_TLV> MAC_TLV_List { get; set; }

        public Set_MAC_PIB()
        {
            Id = (uint)HostMessageId.Set_MAC_PIB;
            Origin = Origin.Host;
            MAC_TLV_List = new List<MAC_PIB_TLV>();
        }

        public Set_MAC_PIB(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // read starts at 4, as in Request_MAC_PIB, and moves with offset by each entry's Size;
            // the loop stops once fewer than four body bytes remain.
            for (int read = 4; read + 4 <= MessageBodyLength; )
            {
                MAC_PIB_TLV tlv = new MAC_PIB_TLV(serialData, offset);
                offset += tlv.Size;
                read += tlv.Size;
                MAC_TLV_List.Add(tlv);
            }
            return offset;
        }

        public override int MakeMessage(MemoryStream headerStream, MemoryStream messageStream)
        {
            int length = 0;
            foreach (MAC_PIB_TLV tlv in MAC_TLV_List)
            {
                // Adds up what each entry reports writing; an empty list writes nothing and
                // returns 0.
                length += tlv.MakeMessage(messageStream);
            }
            return length;
        }

        public override iBaseMessage[] Response()
        {
            // Answered like the clear requests, by one Status_Reply carrying this Id.
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Set MAC PIB.Request:\r");
            foreach (MAC_PIB_TLV tlv in MAC_TLV_List)
            {
                sb.AppendFormat("     {0}\r", tlv);
            }
            return sb.ToString();
        }
    }

    /// <summary>
    /// Clear MAC PIB.Request (id 0x0F) of the G3 family: [PIB id u32][index u16].
    /// </summary>
    [MessageAttribute("PLC", "Host", "G3", "P1901.2")]
    public class Clear_G3_MAC_PIB : Request_G3_MAC_PIB
    {
        public Clear_G3_MAC_PIB()
        {
            // Replaces the id set by the Request_G3_MAC_PIB constructor; the payload layout is
            // inherited unchanged.
            Id = (uint)HostMessageId.Clear_MAC_PIB;
        }

        public Clear_G3_MAC_PIB(byte[] serialData, int offset) : this()
        {
            ReadMessage(serialData, offset);
        }

        public override iBaseMessage[] Response()
        {
            return new iBaseMessage[] { new Status_Reply(Id) };
        }

        public override string ToString()
        {
            return "Clear " + base.ToString();
        }
    }
}
