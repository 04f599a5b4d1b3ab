/*
 * Decodes a PRIME MAC PIB reply whose single TLV holds a list of multicast entries, and renders it
 * as text and XML. ReadMessage lets the base reply parse the TLVs, then splits the TLV value into
 * LCID and member-count records stored in Table, which ToString and ToXML read.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MessageAttribute("PLC", "Device", "PRIME")]
    [MiddleWareAttribute(PLC_Attributes.MessageType.Reply, 0x2019, MiddlewareDevices.Device_1000)]
    public class PRIME_MAC_PIB_McastEntryTable : MAC_PIB_Reply, iConvertXML
    {
        /// <summary>
        /// Filled only by ReadMessage and never cleared, so reading a second message into the same
        /// instance appends to the earlier rows.
        /// </summary>
        List<DataTable> Table;
        public PRIME_MAC_PIB_McastEntryTable()
        {
            Table = new List<DataTable>();
        }

        /// <summary>
        /// Does not chain to the parameterless constructor, so it creates Table itself before
        /// ReadMessage adds to it.
        /// </summary>
        public PRIME_MAC_PIB_McastEntryTable(byte[] data, int offset)
        {
            Table = new List<DataTable>();
            ReadMessage(data, offset);
        }

        public override int ReadMessage(byte[] serialData, int offset)
        {
            base.ReadMessage(serialData, offset);
            // With zero TLVs or more than one, Table stays empty.
            if (TLV_List.Count == 1)
            {
                MAC_PIB_TLV tlv = TLV_List[0];

                int position = 0;
                // Each record is three bytes: an LCID byte, then a two-byte member count that
                // BitConverter reads in the platform's byte order. On a little-endian machine, 05
                // 02 00 gives LCID 5 with 2 members. A value length that is not a multiple of
                // three makes BitConverter throw on the trailing bytes.
                while (position < tlv.Value.Length)
                {
                    byte lcid = tlv.Value[position++];
                    UInt16 members = BitConverter.ToUInt16(tlv.Value, position);
                    position += 2;
                    DataTable dt = new DataTable(lcid, members);
                    Table.Add(dt);
                }
            }
            // Returns the offset it was given, not the one the base reader reached.
            return offset;
        }
        public override string ToString()
        {
            StringBuilder buf = new StringBuilder();
            buf.Append("MAC PIB.Reply:\r");
            buf.AppendFormat("Status:\t{0}\r", Status);
            foreach (DataTable dt in Table)
            {
                buf.AppendFormat("   LCID: {0}   Members:{1}\r", dt.LCID, dt.Members);
            }
            return buf.ToString();
        }

        /// <summary>
        /// Describes the element layout that ToXML emits, with type names in place of values.
        /// </summary>
        public override string XmlFormat()
        {
            string format = "<{0}>{1}</{0}>\r\n";

            StringBuilder buf = new StringBuilder();

            buf.Append("<list>\r\n");
            buf.AppendFormat(format, "count", "UInt16");
            buf.Append("<row>\r\n");
            buf.AppendFormat(format, "lcid", "Byte");
            buf.AppendFormat(format, "members", "UInt16");
            buf.Append("</row>\r\n");
            buf.Append("</list>\r\n");
            return buf.ToString();
        }
        public override string ToXML()
        {
            string format = "<{0}>{1}</{0}>\r\n";

            StringBuilder buf = new StringBuilder();

            buf.AppendFormat("<list>\r\n");
            buf.AppendFormat(format, "count", Table.Count);
            foreach (DataTable dt in Table)
            {
                buf.Append("<row>\r\n");
                buf.AppendFormat(format, "lcid", dt.LCID);
                buf.AppendFormat(format, "members", dt.Members);
                buf.Append("</row>\r\n");
            }
            buf.AppendFormat("</list>\r\n");
            return buf.ToString();
        }
        class DataTable
        {
            public byte LCID;
            public UInt16 Members;
            public DataTable(byte lcid, UInt16 members)
            {
                LCID = lcid;
                Members = members;
            }
        }
    }
}
