/*
 * Adds a four-byte firmware CRC32 value to the common Get_Info response. ReadMessage lets the base
 * class consume the shared fields first and then reads the uint at the offset it returns.
 * MakeMessage likewise writes the shared part before appending the same four bytes, so both
 * directions keep the base fields ahead of the CRC. ToString prints the base text followed by the
 * value as eight hex digits.
 */
using System;
using System.Text;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Attributes;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device")]
    public class Get_Firmware_CRC32 : Get_Info_Response
    {
        #region Host data fields

        private uint _firmwareCRC32;

        [MessageDataAttribute]
        public uint Firmware_CRC32
        {
            get { return _firmwareCRC32; }
            set { _firmwareCRC32 = value; }
        }
        #endregion

        public Get_Firmware_CRC32()
        {
            Type = Get_Info_TLV_Id.Firmware_CRC32;
            // TLV_Length counts only the four CRC bytes, while the body length adds eight more
            // bytes ahead of them, for 12 in all.
            MessageBodyLength = 4 + 4 + 4; // firmware crc32 
            TLV_Length = 4;
            Firmware_CRC32 = 0;
        }

        /// <summary>
        /// Does not chain to the default constructor, so Type, the lengths and the CRC come only
        /// from what ReadMessage reads.
        /// </summary>
        public Get_Firmware_CRC32(byte[] data, int offset)
        {
            ReadMessage(data, offset);
        }

        #region iBaseMessage Members

        public override int ReadMessage(byte[] serialData, int offset)
        {
            offset = base.ReadMessage(serialData, offset);
            // BitConverter reads in the machine's byte order, and MakeMessage writes with GetBytes
            // in that same order, so a value written and read back on one host round-trips
            // unchanged.
            Firmware_CRC32 = BitConverter.ToUInt32(serialData, offset);
            offset += 4; // for unint
            return offset;
        }

        public override int MakeMessage(System.IO.MemoryStream headerStream, System.IO.MemoryStream messageStream)
        {
            int total = base.MakeMessage(headerStream, messageStream);    //make common Get_Info message
            messageStream.Write(BitConverter.GetBytes(Firmware_CRC32), 0, 4); // for uint
            total += 4;
            return total;
        }

        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(base.ToString());  //show common Get_Info message first
            sb.AppendFormat("     Firmware CRC32: 0x{0:X8}\r", Firmware_CRC32);

            return sb.ToString();
        }

        #endregion
    }
}
