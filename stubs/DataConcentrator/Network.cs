// Stand-in for a data concentrator (DC), the head end of a G3 or PRIME power-line network that
// the DC manager (011) talks to: the network model it serves. It is loaded from a small text file
// (G3.txt, PRIME.txt) and the DC's actions change it, so later requests report the change.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using CalraVan.Messages;

namespace DataConcentrator
{
    public class G3Node
    {
        public ushort ShortAddress;
        public byte[] Eui;
        public ushort NextHop;
        public uint TotalAttaches = 1, SuccessfullAttaches = 1, TotalDetaches, SuccessfullDetaches;
        public uint PacketsSent, PacketsReceived, BytesSent, BytesReceived;
    }

    public class PrimeNode
    {
        public ushort Lnid, Sid, Lsid;
        public bool IsSwitch;
        public byte[] Eui;
        public string Serial;
    }

    /// <summary>
    /// A firmware upgrade the DC runs: one page goes out every PageTime until the image is sent.
    /// </summary>
    public class Upgrade
    {
        public static readonly TimeSpan PageTime = TimeSpan.FromSeconds(1);

        public string FileName, NodeListFile;
        public ushort PageSize;
        public byte[] Image;
        public List<byte[]> Nodes = new List<byte[]>();
        public DateTime Start = DateTime.Now;
        public DateTime? Cancelled;

        public uint PageCount { get { return Image == null ? 0 : (uint)((Image.Length + PageSize - 1) / PageSize); } }

        public uint PagesSent
        {
            get
            {
                double ms = ((Cancelled ?? DateTime.Now) - Start).TotalMilliseconds;
                return Math.Min(PageCount, (uint)(ms / PageTime.TotalMilliseconds));
            }
        }

        public string State
        {
            get
            {
                if (Image == null) return "Image not found";
                if (Cancelled != null) return "Cancelled";
                return PagesSent < PageCount ? "Upgrading" : "Complete";
            }
        }

        public uint Crc
        {
            get
            {
                uint crc = 0xFFFFFFFF;
                foreach (byte b in Image ?? new byte[0])
                {
                    crc ^= b;
                    for (int i = 0; i < 8; i++) crc = (crc >> 1) ^ ((crc & 1) != 0 ? 0xEDB88320u : 0);
                }
                return ~crc;
            }
        }

        public static Upgrade Begin(string fileName, ushort pageSize)
        {
            Upgrade upgrade = new Upgrade { FileName = fileName, PageSize = Math.Max((ushort)1, pageSize) };
            upgrade.Image = File.Exists(fileName) ? File.ReadAllBytes(fileName) : null;
            return upgrade;
        }
    }

    public class Network
    {
        public DC_Standard Standard;
        public ushort PanId;
        public List<G3Node> G3Nodes = new List<G3Node>();
        public byte[] BaseEui;
        public List<PrimeNode> PrimeNodes = new List<PrimeNode>();
        public Upgrade Unicast, Multicast;
        public DateTime Started = DateTime.Now;

        public static byte[] ParseEui(string text)
        {
            return text.Split(':').Select(b => Convert.ToByte(b, 16)).ToArray();
        }

        public static Network Load(string path)
        {
            Network net = new Network();
            net.Standard = Path.GetFileNameWithoutExtension(path).ToUpper() == "G3" ? DC_Standard.G3 : DC_Standard.PRIME;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] f = line.Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
                if (f.Length == 0 || f[0].StartsWith("#")) continue;
                switch (f[0])
                {
                    case "pan": net.PanId = Convert.ToUInt16(f[1], 16); break;
                    case "node":
                        net.G3Nodes.Add(new G3Node { ShortAddress = Convert.ToUInt16(f[1], 16), Eui = ParseEui(f[2]), NextHop = f[3] == "-" ? (ushort)0 : Convert.ToUInt16(f[3], 16) });
                        break;
                    case "base": net.BaseEui = ParseEui(f[1]); break;
                    case "switch":
                        net.PrimeNodes.Add(new PrimeNode { IsSwitch = true, Lnid = ushort.Parse(f[1]), Sid = ushort.Parse(f[2]), Lsid = ushort.Parse(f[3]), Eui = ParseEui(f[4]), Serial = f[5] });
                        break;
                    case "terminal":
                        net.PrimeNodes.Add(new PrimeNode { Lnid = ushort.Parse(f[1]), Sid = ushort.Parse(f[2]), Eui = ParseEui(f[3]), Serial = f[4] });
                        break;
                }
            }
            return net;
        }

        #region G3
        public G3Node G3Node(ushort shortAddress)
        {
            return G3Nodes.FirstOrDefault(n => n.ShortAddress == shortAddress);
        }

        /// <summary>
        /// The hops from the base node to the node, the node last; null when it isn't attached.
        /// </summary>
        public List<G3Node> PathTo(ushort shortAddress)
        {
            List<G3Node> path = new List<G3Node>();
            for (G3Node node = G3Node(shortAddress); node != null && node.ShortAddress != 0; node = G3Node(node.NextHop))
            {
                if (path.Contains(node)) return null;
                path.Insert(0, node);
            }
            return (path.Count > 0 || shortAddress == 0) && G3Node(shortAddress) != null ? path : null;
        }

        /// <summary>
        /// A frame of the given size to the node and its answer back, counted on every hop.
        /// </summary>
        public bool Exchange(ushort shortAddress, uint bytes)
        {
            List<G3Node> path = PathTo(shortAddress);
            if (path == null) return false;
            foreach (G3Node hop in path)
            {
                hop.PacketsReceived++;
                hop.PacketsSent++;
                hop.BytesReceived += bytes;
                hop.BytesSent += bytes;
            }
            return true;
        }

        /// <summary>
        /// The node leaves the network; the nodes it relayed for route through its next hop.
        /// </summary>
        public bool Detach(ushort shortAddress)
        {
            G3Node node = G3Node(shortAddress);
            if (node == null || shortAddress == 0) return false;
            node.TotalDetaches++;
            node.SuccessfullDetaches++;
            G3Nodes.Remove(node);
            foreach (G3Node child in G3Nodes.Where(n => n.NextHop == shortAddress)) child.NextHop = node.NextHop;
            return true;
        }
        #endregion

        #region PRIME
        public PrimeNode PrimeNode(ushort lnid, ushort sid)
        {
            return PrimeNodes.FirstOrDefault(n => n.Lnid == lnid && n.Sid == sid);
        }

        public PrimeNode PrimeNode(byte[] eui)
        {
            return PrimeNodes.FirstOrDefault(n => eui != null && n.Eui.SequenceEqual(eui));
        }

        /// <summary>
        /// 0 for a switch hanging from the base node, one more for each switch above it.
        /// </summary>
        public int Level(PrimeNode node)
        {
            PrimeNode parent = PrimeNodes.FirstOrDefault(n => n.IsSwitch && n.Lsid == node.Sid && node.Sid != 0);
            return parent == null ? 0 : Level(parent) + 1;
        }

        /// <summary>
        /// Removes the node and, for a switch, every node reached through it.
        /// </summary>
        public void Unregister(PrimeNode node)
        {
            PrimeNodes.Remove(node);
            if (node.IsSwitch) DropBelow(node.Lsid);
        }

        private void DropBelow(ushort lsid)
        {
            foreach (PrimeNode child in PrimeNodes.Where(n => n.Sid == lsid).ToList()) Unregister(child);
        }

        public void Promote(PrimeNode node)
        {
            if (node.IsSwitch) return;
            node.IsSwitch = true;
            node.Lsid = (ushort)(PrimeNodes.Where(n => n.IsSwitch).Select(n => (int)n.Lsid).DefaultIfEmpty(0).Max() + 1);
        }

        /// <summary>
        /// The switch becomes a terminal; the nodes it served lose their switch and must register
        /// again, so they leave the lists.
        /// </summary>
        public void Demote(PrimeNode node)
        {
            if (!node.IsSwitch) return;
            node.IsSwitch = false;
            DropBelow(node.Lsid);
            node.Lsid = 0;
        }
        #endregion
    }
}
