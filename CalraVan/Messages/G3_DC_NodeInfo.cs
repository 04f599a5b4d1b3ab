/*
 * Decodes one node's G3 statistics record from a byte buffer into typed properties and renders it
 * as tab-aligned text or as XML element lines. The byte-array constructor lets the NodeInformation
 * base parse the data, then pulls each value out by TLV_Id. The node path gets separate handling:
 * a leading hop count followed by a list of hop addresses. ToString and ToXML both print the path
 * through GetPath, and IsBaseNode classifies the node by its short address alone.
 */
using System;
using System.Text;
using CenelecG3;
using ApplicationSuiteLibrary;

namespace CalraVan.Messages
{
    /// <summary>
    /// The parameterless constructor leaves every counter at zero and the extended address and path
    /// null.
    /// </summary>
    public class G3_DC_NodeInfo : NodeInformation
    {
        ushort              sa;
        ByteArray           ea;
        ushort              hc;
        ushort[]            path;
        uint                ta;
        uint                sa_attaches;
        uint                td;
        uint                sa_detaches;
        uint                ps;
        uint                pr;
        uint                bs;
        uint                br;

        public ushort ShortAddress { get { return sa; } set { sa = value; } }
        public ByteArray ExtendedAddress { get { return ea; } set { ea = value; } }
        public ushort HopCount { get { return hc; } set { hc = value; } }
        public ushort[] PathArray { get { return path; } set { path = value; } }

        public uint TotalAttaches { get { return ta; } set { ta = value; } }
        public uint SuccessfullAttaches { get { return sa_attaches; } set { sa_attaches = value; } }
        public uint TotalDetaches { get { return td; } set { td = value; } }
        public uint SuccessfullDetaches { get { return sa_detaches; } set { sa_detaches = value; } }

        public uint PacketsSent { get { return ps; } set { ps = value; } }
        public uint PacketsReceived { get { return pr; } set { pr = value; } }
        public uint BytesSent { get { return bs; } set { bs = value; } }
        public uint BytesReceived { get { return br; } set { br = value; } }

        public G3_DC_NodeInfo()
        {

        }

        /// <summary>
        /// Order matters here: the base constructor runs first with data, offset and lf, and only
        /// afterwards are Get_UInt16, Get_UInt32 and GetValue used to read single fields by TLV_Id.
        /// </summary>
        public G3_DC_NodeInfo(byte[] data, ref int offset, LengthFlag lf)
            : base(data, ref offset, lf)
        {
            ShortAddress = Get_UInt16(TLV_Id.Short_Address);
            ExtendedAddress = GetValue(TLV_Id.Extended_Address);

            TotalAttaches = Get_UInt32(TLV_Id.Total_Attaches);
            SuccessfullAttaches = Get_UInt32(TLV_Id.Successfull_Attaches);

            TotalDetaches = Get_UInt32(TLV_Id.Total_Detaches);
            SuccessfullDetaches = Get_UInt32(TLV_Id.Successfull_Detaches);

            PacketsSent = Get_UInt32(TLV_Id.Packets_Sent);
            PacketsReceived = Get_UInt32(TLV_Id.Packets_Received);

            BytesSent = Get_UInt32(TLV_Id.Bytes_Sent);
            BytesReceived = Get_UInt32(TLV_Id.Bytes_Received);


            // A Node_Path value of zero length skips this block, so PathArray stays null and
            // HopCount stays 0.
            ByteArray path = this.GetValue(TLV_Id.Node_Path);
            if (path.Length > 0)
            {
                // Read returns the position where the next value starts, and the loop below
                // carries that position forward from one hop to the next.
                int loc = this.Read(path.Data, 0, out ushort hc);

                // Limits the hop count to the number of whole ushorts left in the data. If Read
                // moves loc to 2 and the data is 7 bytes long, available is (7 - 2) / 2 = 2, so a
                // declared hc of 5 yields count 2.
                int available = Math.Max(0, (path.Data.Length - loc) / sizeof(ushort));
                int count = Math.Min((int)hc, available);

                PathArray = new ushort[count];
                // HopCount keeps the declared value even when fewer hops are stored in PathArray.
                HopCount = hc;
                for (int i = 0; i < count; i++)
                {
                    loc = this.Read(path.Data, loc, out ushort item);
                    PathArray[i] = item;
                }
            }
        }

        /// <summary>
        /// Lines end with a bare carriage return, and the tabs line up labels of different lengths.
        /// </summary>
        public override string ToString()
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("   Short Address:\t\t0x{0:X4}\r", ShortAddress);
            sb.AppendFormat("   Extended Address:\t{0}\r", ExtendedAddress.ToString());
            sb.AppendFormat("   Hop Count:\t\t{0}\r", HopCount);
            sb.AppendFormat("   PathArray:\t\t{0}\r", GetPath());
            sb.AppendFormat("   Total Attaches:\t\t{0}\r", TotalAttaches);
            sb.AppendFormat("   Successfull Attaches:\t{0}\r", SuccessfullAttaches);
            sb.AppendFormat("   Total Detaches:\t\t{0}\r", TotalDetaches);
            sb.AppendFormat("   Successfull Detaches:\t{0}\r", SuccessfullDetaches);
            sb.AppendFormat("   Packets Sent:\t\t{0}\r", PacketsSent);
            sb.AppendFormat("   Packets Received:\t\t{0}\r", PacketsReceived);
            sb.AppendFormat("   Bytes Sent:\t\t{0}\r", BytesSent);
            sb.AppendFormat("   Bytes Received:\t\t{0}\r", BytesReceived);

            return sb.ToString();
        }

        /// <summary>
        /// Each value is wrapped in an element named by its tag, one element per line ending in CR
        /// LF, with no enclosing root element.
        /// </summary>
        public string ToXML()
        {
            string xml       = "<{0}>{1}</{0}>\r\n";
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat(xml, "short_address", ShortAddress);
            sb.AppendFormat(xml, "extended_address", ExtendedAddress.ToString());
            sb.AppendFormat(xml, "hop_count", HopCount);
            sb.AppendFormat(xml, "path", GetPath());
            sb.AppendFormat(xml, "total_attaches", TotalAttaches);
            sb.AppendFormat(xml, "successfull_attaches", SuccessfullAttaches);
            sb.AppendFormat(xml, "total_detaches", TotalDetaches);
            sb.AppendFormat(xml, "successfull_detaches", SuccessfullDetaches);

            sb.AppendFormat(xml, "packets_sent", PacketsSent);
            sb.AppendFormat(xml, "packets_Received", PacketsReceived);
            sb.AppendFormat(xml, "bytes_sent", BytesSent);
            sb.AppendFormat(xml, "bytes_received", BytesReceived);

            return sb.ToString();
        }

        /// <summary>
        /// Returns hop addresses in decimal, separated by ", ". A null or empty PathArray gives an
        /// empty string.
        /// </summary>
        string GetPath()
        {
            StringBuilder sb = new StringBuilder();

            if(PathArray != null && PathArray.Length > 0)
            foreach(ushort hop in PathArray)
            {
                sb.AppendFormat("{0}, ", hop);
            }
            // Removes the separator left after the last hop, so 3, 7 becomes "3, 7" and not "3, 7,
            // ".
            return sb.ToString().TrimEnd(' ', ',');
        }

        /// <summary>
        /// Only short address 0 counts as the base node.
        /// </summary>
        public bool IsBaseNode { get { return ShortAddress == 0; } }

    }
}
