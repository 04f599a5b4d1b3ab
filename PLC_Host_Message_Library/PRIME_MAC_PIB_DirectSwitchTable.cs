/*
 * Decodes a PRIME MAC PIB reply listing direct switch table entries and presents them as text or
 * XML. The base class parses the reply into TLV_List. ReadMessage then expects exactly one TLV and
 * cuts its value into consecutive records, each becoming a DataTable row in Table. ToString and
 * ToXML both walk Table, while XmlFormat describes the same row layout with type names in place of
 * values, so element names must stay in step between the two XML methods.
 */
using System;
using System.Text;
using System.Collections.Generic;
using PLC_Attributes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace PLC_Host_Message_Library
{
    [MiddleWareAttribute(MessageType.MIDDLEWARE, 8219, new MiddlewareDevices[] {MiddlewareDevices.PRIME_MODEM_FTDI})]
    [MessageAttribute("PLC", "Device", new string[] { "PRIME" })]
    public class PRIME_MAC_PIB_DirectSwitchTable : MAC_PIB_Reply, ApplicationSuiteLibrary.iConvertXML
    {
        // Rows in wire order. It is created empty by both constructors and only ever added to, so
        // a second ReadMessage call appends to the rows from the first.
        List<DataTable> Table;
        public PRIME_MAC_PIB_DirectSwitchTable()
        {
            Table = new List<DataTable>();
        }
        public PRIME_MAC_PIB_DirectSwitchTable(byte[] data, int offset)
        {
            Table = new List<DataTable>();
            ReadMessage(data, offset);
        }
        public override int ReadMessage(byte[] serialData, int offset)
        {
            // The base result is ignored, and the method returns the offset it was given; rows
            // come from the TLV value rather than from serialData.
            base.ReadMessage(serialData, offset);
            // With no TLV or more than one, nothing is decoded and Table stays as it was.
            if (TLV_List.Count == 1)
            {
                MAC_PIB_TLV tlv = TLV_List[0]; // It has only one TLV
                
                // Each record holds source SID 2 bytes, LNID 2 and LCID 1, the same three for the
                // destination, then the switch EUI. n advances only by what each field consumes,
                // so the loop ends when the last record finishes at the end of the value.
                for (int n = 0; n < tlv.Value.Length; )
                {
                    DataTable data = new DataTable();
                    data.SourceSID = BitConverter.ToUInt16(tlv.Value, n);
                    n += MID_Message.UINT16_Length;
                    data.SourcLNID = BitConverter.ToUInt16(tlv.Value, n);
                    n += MID_Message.UINT16_Length;
                    data.SourceLCID = tlv.Value[n++];
                    data.DestinationSID = BitConverter.ToUInt16(tlv.Value, n);
                    n += MID_Message.UINT16_Length;
                    data.DestinationLNID = BitConverter.ToUInt16(tlv.Value, n);
                    n += MID_Message.UINT16_Length;
                    data.DestinationLCID = tlv.Value[n++];
                    // The EUI's ReadMessage returns the next position, which becomes the start of
                    // the following record.
                    n = data.DirectSwitchEUI.ReadMessage(tlv.Value, n);
                    Table.Add(data);
                }
                
            }
            return offset;
        }
        public override String ToString()
        {
            StringBuilder sb = new StringBuilder();
            // Header:
            sb.Append("MAC PIB.Reply:\r");
            // Status:
            sb.AppendFormat("Status:\t{0}\r", Status); 
            // Each row is printed as a block headed by its EUI; an empty table prints only the
            // header and status.
            foreach (DataTable DS in Table)
            {
                sb.AppendFormat("   Direct Swith EUI: {0}\r", DS.DirectSwitchEUI);
                sb.AppendFormat("      Source SID:\t{0}\r", DS.SourceSID);
                sb.AppendFormat("      Source LNID:\t{0}\r", DS.SourcLNID);
                sb.AppendFormat("      Source LCID:\t{0}\r", DS.SourceLCID);
                sb.AppendFormat("      Destination SID:\t{0}\r", DS.DestinationSID);
                sb.AppendFormat("      Destination LNID:\t{0}\r", DS.DestinationLNID);
                sb.AppendFormat("      Destination LCID:\t{0}\r", DS.DestinationLCID);
            }
            return sb.ToString(); 
        }
        // Describes the shape ToXML emits: a count, then one row template naming each column's
        // type.
        public override string XmlFormat()
        {
            string typFmt = "<{0}>{1}</{0}>\r\n";
            StringBuilder sb = new StringBuilder();
            sb.Append("<list>\r\n");
            //Count
            sb.AppendFormat(typFmt, "count", "UInt16");
            //.....................................
            sb.Append("<row>\r\n");
            sb.AppendFormat(typFmt, "source_sid", "UINT16");
            sb.AppendFormat(typFmt, "source_lnid", "UINT16");
            sb.AppendFormat(typFmt, "source_lcid", "Byte");
            sb.AppendFormat(typFmt, "destination_sid", "UINT16");
            sb.AppendFormat(typFmt, "destination_lnid", "UINT16");
            sb.AppendFormat(typFmt, "destination_lcid", "Byte");
            sb.AppendFormat(typFmt, "direct_switch_eui", "ByteArray");
            sb.Append("</row>\r\n");
            //.....................................
            sb.Append("</list>\r\n");
            return sb.ToString();
        }
        public override string ToXML()
        {
            string fmt = "<{0}>{1}</{0}>\r\n";
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("<list>\r\n");
            // The count is the number of decoded rows, which is 0 when the TLV was not decoded.
            sb.AppendFormat(fmt, "count", Table.Count);
            foreach (DataTable Info in Table)
            {
                //.....................................
                sb.Append("<row>\r\n");
                sb.AppendFormat(fmt, "source_sid", Info.SourceSID);
                sb.AppendFormat(fmt, "source_lnid", Info.SourcLNID);
                sb.AppendFormat(fmt, "source_lcid", Info.SourceLCID);
                sb.AppendFormat(fmt, "destination_sid", Info.DestinationSID);
                sb.AppendFormat(fmt, "destination_lnid", Info.DestinationLNID);
                sb.AppendFormat(fmt, "destination_lcid", Info.DestinationLCID);
                sb.AppendFormat(fmt, "direct_switch_eui", Info.DirectSwitchEUI);
                sb.Append("</row>\r\n");
            }
            sb.AppendFormat("</list>\r\n");
            return sb.ToString();
        }

        // Plain record for one table row; its fields are public so ReadMessage can fill them in
        // order.
        class DataTable
        {
            public UInt16 SourceSID;
            public UInt16 SourcLNID;
            public byte SourceLCID;
            public UInt16 DestinationSID;
            public UInt16 DestinationLNID;
            public byte DestinationLCID;
            public ByteArray DirectSwitchEUI;
            public DataTable()
            {
                // Preallocated with 6 elements so ReadMessage can decode the EUI into it directly.
                DirectSwitchEUI = new ByteArray(6);
            }
        }
    }
}
