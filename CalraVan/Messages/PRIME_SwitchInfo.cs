/*
 * Models a switch entry of a PRIME switch list as a PRIME_NodeInfo whose fields are held as TLV
 * values keyed by TLV_Id. An instance is either built empty or parsed from a received byte buffer.
 * It turns itself into XML in two ways: MakeXmlFormat gives a fixed template naming each element
 * and its type, and ToXml fills the same elements with this instance's values.
 */
using System;
using System.Text;
using PLC_Attributes;

namespace CalraVan.Messages
{
    /// <summary>
    /// 5.3.12Switch Information
    /// </summary>
    [MessageData]
    public class PRIME_SwitchInfo : PRIME_NodeInfo
    {
        /// <summary>
        /// Default constructor
        /// </summary>
        public PRIME_SwitchInfo()
            : base()
        {
            // New switch entries start with NodeDisplayed cleared, the same as parsed ones.
            NodeDisplayed = false;
        }

        /// <summary>
        /// Parses from data starting at offset, which is passed by reference to the base
        /// constructor; this type always reads with the short length form.
        /// </summary>
        public PRIME_SwitchInfo(byte[] data, ref int offset)
            : base(data, ref offset, LengthFlag.Short)
        {
            NodeDisplayed = false;
        }

        public override string MakeXmlFormat( )
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("   <switch_info>\r\n");
            sb.Append("      <lnid>UInt16</lnid>\r\n");
            sb.Append("      <sid>UInt16</sid>\r\n");
            sb.Append("      <lsid>UInt16</lsid>\r\n");
            sb.Append("      <level>UInt16</level>\r\n");
            sb.Append("      <beacon_slot>UInt16</beacon_slot>\r\n");
            sb.Append("      <beacon_frequency>UInt16</beacon_frequency>\r\n");
            sb.Append("      <beacon_frame_number>UInt16</beacon_frame_number>\r\n");
            sb.Append("      <address>UInt16</address>\r\n");
            sb.Append("      <serialnumber>byte[]</serialnumber>\r\n");
            sb.Append("   </switch_info>\r\n");

            return sb.ToString();
       }

        /// <summary>
        /// Return an XML representation of the data
        /// </summary>
        /// <returns></returns>
        public override string ToXml()
        {
            StringBuilder sb = new StringBuilder();

            sb.Append("<switch_info>\r\n");
            // Each field is read as a UInt16 and written as 0x plus four upper-case hex digits, so
            // an LNID of 26 becomes <lnid>0x001A</lnid>.
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "lnid", Get_UInt16(TLV_Id.LNID));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "sid", Get_UInt16(TLV_Id.SID));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "lsid", Get_UInt16(TLV_Id.LSID));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "level", Get_UInt16(TLV_Id.Level));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "beacon_slot", Get_UInt16(TLV_Id.Beacon_Slot));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "beacon_frequency", Get_UInt16(TLV_Id.Beacon_Frequency));
            sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "beacon_frame_number", Get_UInt16(TLV_Id.Beacon_Frame_NR));
            // The address and serial number are optional. When their TLV is absent an empty
            // element is written, so the element set stays the same as in MakeXmlFormat.
            if (Exists(TLV_Id.Device_61334_4_32_Address))
            {
                sb.AppendFormat("  <{0}>0x{1:X4}</{0}>\r\n", "address", Get_UInt16(TLV_Id.Device_61334_4_32_Address));
            }
            else
            {
                sb.AppendFormat("  <{0}></{0}>\r\n", "address");
            }
            if (Exists(TLV_Id.Serial_Number))
            {
                // The serial number is written as the text that its stored value's ToString
                // returns.
                sb.AppendFormat("  <{0}>{1:X4}</{0}>\r\n", "serialnumber", GetValue(TLV_Id.Serial_Number).ToString());
            }
            else
            {
                sb.AppendFormat("  <{0}></{0}>\r\n", "serialnumber");
            }
            sb.Append("</switch_info>\r\n");
            
            return sb.ToString();
        }
    }
}
