/*
 * Decodes a PRIME get-reply whose single PIB record packs per-neighbour PHY statistics, and
 * renders them as text or XML. ReadMessage lets the base class fill TLV_List, then slices the
 * first record's value into fixed-size rows kept in SwitchTable. ToString and ToXML walk that list
 * in order, while XmlFormat describes the layout without using any data. Both constructors create
 * the list before anything reads it, so an instance with no rows still prints a header and a zero
 * count.
 */
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace PLC_Host_Message_Library
{
    /// <summary>
    /// Get reply that carries a single PIB record packing a table of per-neighbour PHY statistics.
    /// </summary>
    [MessageAttribute("PLC", "Device", new string[] {"PRIME" })]
    [MiddleWareAttribute(PLC_Attributes.MessageType.Get_Reply, 0x201D, new MiddlewareDevices[] { MiddlewareDevices.MW3000 })]

    public class PRIME_MAC_PIB_PHY_CommTable : MAC_PIB_Reply, iConvertXML
    {
        // One table row: a 6-byte EUI followed by eight single-byte fields, 14 bytes in all.
        private class DataTable
        {
            /// <summary>
            /// Allocated at six bytes before parsing. The row loop takes the index returned by its
            /// ReadMessage as the start of TX_Power.
            /// </summary>
            public ByteArray EUI = new ByteArray(6);
            public byte TX_Power;
            public byte TX_Coding;
            public byte RX_Coding;
            public byte RX_Level;
            public byte SNR;
            public byte TX_PowerMod;
            public byte TX_CodingMod;
            public byte RX_CodingMod;
        }
        // Filled only by ReadMessage and never cleared, so parsing twice into one instance appends
        // a second set of rows after the first.
        private List<DataTable> SwitchTable;

        public PRIME_MAC_PIB_PHY_CommTable()
        {
            SwitchTable = new List<DataTable>();
        }
        public PRIME_MAC_PIB_PHY_CommTable( byte[] data, int offset)
        {
            SwitchTable = new List<DataTable>();
            // Parses at once from offset. The base parse and the row decoding both happen inside
            // this call.
            ReadMessage(data, offset);
        }

        // Rows are decoded only when the reply holds exactly one record. Any other count leaves
        // the table empty.
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // Run for its effect of filling TLV_List; the offset it returns is discarded.
            base.ReadMessage(serialData, offset);

            if (TLV_List.Count == 1)
            {
                MAC_PIB_TLV tlv = TLV_List[0];

                // The loop runs until the value bytes are used up, so a value that is not a
                // multiple of 14 bytes throws partway through a row.
                for (int i = 0; i < tlv.Value.Length; )
                {
                    DataTable dt = new DataTable();
                    i = dt.EUI.ReadMessage(tlv.Value, i);
                    // Each byte field advances i by one. With a 28-byte value, rows start at 0 and
                    // 14, and the loop stops when i reaches 28, giving two rows.
                    dt.TX_Power = tlv.Value[i++];
                    dt.TX_Coding = tlv.Value[i++];
                    dt.RX_Coding = tlv.Value[i++];
                    dt.RX_Level = tlv.Value[i++];
                    dt.SNR = tlv.Value[i++];
                    dt.TX_PowerMod = tlv.Value[i++];
                    dt.TX_CodingMod = tlv.Value[i++];
                    dt.RX_CodingMod = tlv.Value[i++];
                    SwitchTable.Add(dt);
                }
            }
            // Returns the offset it was given, not the position after the data.
            return offset;
        }
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("MAC PIB.Reply:\r");
            sb.AppendFormat("Status:\t{0}\r", Status);
            int i = 0;
            // Rows are numbered from 0 in list order. Only the Index line ends with "\r", so a
            // row's eight field entries follow on one line, separated by their leading spaces.
            foreach (DataTable dt in SwitchTable)
            {
                sb.AppendFormat("Index: {0}\r", i++);
                sb.AppendFormat("   EUI:\t{0}", dt.EUI);
                sb.AppendFormat("   TX Power:\t{0}", dt.TX_Power);
                sb.AppendFormat("   TX Coding:\t{0}", dt.TX_Coding);
                sb.AppendFormat("   RX Coding:\t{0}", dt.RX_Coding);
                sb.AppendFormat("   RX Level:\t{0}", dt.RX_Level);
                sb.AppendFormat("   SNR:\t{0}", dt.SNR);
                sb.AppendFormat("   TX Power Mods:\t{0}", dt.TX_PowerMod);
                sb.AppendFormat("   TX Coding Mods:\t{0}", dt.TX_CodingMod);
                sb.AppendFormat("   RX Coding Mods:\t{0}", dt.RX_CodingMod);
            }
            return sb.ToString();
        }

        // Describes the schema, giving field names with their type names, rather than any row
        // values.
        public override string XmlFormat()
        {
            string xmlfmt = "<{0}>{1}</{0}>\r\n";

            StringBuilder sb = new StringBuilder();
            sb.Append("<list>\r\n");
			// Mirrors ToXML's element names and order. The single row element stands for however
			// many rows a reply holds.
			sb.AppendFormat(xmlfmt, "count", "UInt16");
			sb.Append("<row>\r\n");
			sb.AppendFormat(xmlfmt, "eui", "ByteArray");
			sb.AppendFormat(xmlfmt, "tx_power", "Byte");
            sb.AppendFormat(xmlfmt, "tx_coding", "Byte");
            sb.AppendFormat(xmlfmt, "rx_coding", "Byte");
            sb.AppendFormat(xmlfmt, "rx_level", "Byte");
            sb.AppendFormat(xmlfmt, "snr", "Byte");
            sb.AppendFormat(xmlfmt, "tx_power_mod", "Byte");
            sb.AppendFormat(xmlfmt, "tx_coding_mod", "Byte");
            sb.AppendFormat(xmlfmt, "rx_coding_mod", "Byte");
            sb.Append("</row>\r\n");
            sb.Append("</list>\r\n");
            return sb.ToString();
        }

        public override string ToXML()
        {
            string xmlfmt = "<{0}>{1}</{0}>\r\n";

            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<list>\r\n");
            // The count of decoded rows, which is 0 when the reply held any number of records
            // other than one.
            sb.AppendFormat(xmlfmt, "count", SwitchTable.Count);
            foreach (DataTable dt in SwitchTable)
            {
                sb.Append("<row>\r\n");
                // The EUI text comes from the ByteArray's own ToString, and the byte fields print
                // as decimal numbers.
                sb.AppendFormat(xmlfmt, "eui", dt.EUI);
                sb.AppendFormat(xmlfmt, "tx_power", dt.TX_Power);
                sb.AppendFormat(xmlfmt, "tx_coding", dt.TX_Coding);
                sb.AppendFormat(xmlfmt, "rx_coding", dt.RX_Coding);
                sb.AppendFormat(xmlfmt, "rx_level", dt.RX_Level);
                sb.AppendFormat(xmlfmt, "snr", dt.SNR);
                sb.AppendFormat(xmlfmt, "tx_power_mod", dt.TX_PowerMod);
                sb.AppendFormat(xmlfmt, "tx_coding_mod", dt.TX_CodingMod);
                sb.AppendFormat(xmlfmt, "rx_coding_mod", dt.RX_CodingMod);
                sb.Append("</row>\r\n");
            }
            sb.AppendFormat("</list>\r\n");
            return sb.ToString();
        }
    }

}
