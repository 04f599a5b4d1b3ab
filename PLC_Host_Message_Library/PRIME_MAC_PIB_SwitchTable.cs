/*
 * Reinterprets a MAC PIB reply whose single TLV value is a packed list of 16-bit switch ids.
 * MAC_PIB_Reply parses the header, status and TLVs first. This class then splits that one TLV's
 * value into UInt16 entries kept in SwitchTable, which the text and XML output list.
 */
using System;
using System.Collections.Generic;
using System.Text;

using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", "PRIME")]
    [MiddleWareAttribute(MessageType.PLC, 0x201a, MiddlewareDevices.PRIME)]
    public class PRIME_MAC_PIB_SwitchTable : MAC_PIB_Reply, iConvertXML
    {
        #region Fields

        List<UInt16> SwitchTable;

        #endregion  //END:: Fields

        #region Construction
        public PRIME_MAC_PIB_SwitchTable() : base()
        {
            this.SwitchTable = new List<UInt16>();
        }

        /// <summary>
        /// The implicit base() call runs MAC_PIB_Reply's parameterless constructor, so TLV_List is
        /// created before this ReadMessage fills it.
        /// </summary>
        public PRIME_MAC_PIB_SwitchTable(byte[] data, int offset)
        {
            this.SwitchTable = new List<UInt16>();
            this.ReadMessage(data, offset);
        }

        #endregion  // END:: Construction
       
        #region Embedded Host Interface

        public override int ReadMessage(byte[] serialData, int offset)
        {
            base.ReadMessage(serialData, offset);
            // Only a reply with exactly one TLV is split; zero or several TLVs leave SwitchTable
            // empty.
            if (TLV_List.Count == 1)
            {
                MAC_PIB_TLV tlv = this.TLV_List[0];
                // Reads two bytes per entry, so a 6-byte value yields three ids.
                for (int pos = 0; pos < tlv.Value.Length; )
                {
                    UInt16 val = BitConverter.ToUInt16(tlv.Value, pos);
                    pos += sizeof(UInt16);
                    SwitchTable.Add(val);
                }
            }
            return (offset);
        }

        public override string ToString()
        {
            StringBuilder stringData = new StringBuilder();
            stringData.Append("MAC PIB.Reply:\r");
            stringData.AppendFormat("Status:\t{0}\r", this.Status);
            foreach (UInt16 tlv in this.SwitchTable)
                stringData.AppendFormat("   SID:\t{0}", tlv);
            return stringData.ToString();
        }

        /// <summary>
        /// Describes the shape that ToXML produces, a count and a repeating row holding one sid, in
        /// place of the parent's status and PIB description.
        /// </summary>
        public override string XmlFormat()
        {
            string subFormat = "<{0}>{1}</{0}>\r\n";
            StringBuilder stringData = new StringBuilder();
            stringData.Append("<list>\r\n");
            stringData.AppendFormat(subFormat, "count", "UInt16");
            stringData.Append("<row>\r\n");
            stringData.AppendFormat(subFormat, "sid", "UInt16");
            stringData.Append("</row>\r\n</list>\r\n");
            return stringData.ToString();
        }

        public override string ToXML()
        {
            string subFormat = "<{0}>{1}</{0}>\r\n";
            StringBuilder stringData = new StringBuilder();
            stringData.AppendFormat("<list>\r\n");
            // The entry count comes before the rows, so ids 5 and 9 give count 2 followed by two
            // row elements, each holding one sid.
            stringData.AppendFormat(subFormat, "count", this.SwitchTable.Count);
            foreach (UInt16 val in this.SwitchTable)
            {
                stringData.Append("<row>\r\n");
                stringData.AppendFormat(subFormat, "sid", val);
                stringData.Append("</row>\r\n");
            }
            stringData.AppendFormat("</list>\r\n");
            return stringData.ToString();
        }

        #endregion // END:: Embedded Host Interface
    }
}
