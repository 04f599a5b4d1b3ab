// Stand-in for a data concentrator (DC), the head end of a G3 or PRIME power-line network that
// the DC manager (011) talks to: a TCP server on 127.0.0.1 that answers the DC protocol from the
// network model in Network.cs. Run it as
//     mono DataConcentrator.exe G3|PRIME [port] [model file]
// (port 20000 and G3.txt / PRIME.txt beside the program by default; the conformance port of
// ConformancePort.cs is the next port).
// Frames: [Id:1][Flag:1][Length:2, or 4 with flag 0x10][TLVs: Type:2 Length:2 Value], big-endian;
// flag 0x80 client to DC, 0x40 unsolicited, 0x20 G3. Frames not marked client to DC are ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using CalraVan.Messages;

namespace DataConcentrator
{
    public class DcServer
    {
        // Containers of the records of a list; the DC manager reads records whatever their type.
        const ushort SwitchList = 0x0421, SwitchRecord = 0x0420, TerminalRecord = 0x0423, G3NodeRecord = 0x0412;
        const ushort RouteInfo = 0x0710, MulticastStatus = 0x0433, MulticastNode = 0x0434;

        private TcpListener _Listener;
        public Network Network { get; private set; }
        public int Port { get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; } }

        public DcServer(Network network)
        {
            Network = network;
        }

        public static int Main(string[] args)
        {
            if (args.Length < 1 || (args[0].ToUpper() != "G3" && args[0].ToUpper() != "PRIME"))
            {
                Console.Error.WriteLine("usage: DataConcentrator.exe G3|PRIME [port] [model file]");
                return 1;
            }
            string model = args.Length > 2 ? args[2] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, args[0].ToUpper() + ".txt");
            DcServer server = new DcServer(Network.Load(model));
            // G3 or PRIME as the first argument says, whatever the model file is called
            server.Network.Standard = args[0].ToUpper() == "G3" ? DC_Standard.G3 : DC_Standard.PRIME;
            server.Start(args.Length > 1 ? int.Parse(args[1]) : 20000);
            Console.WriteLine("{0} data concentrator on 127.0.0.1:{1}", server.Network.Standard, server.Port);
            // Its conformance test port (ConformancePort.cs), for the automated test middleware
            new ConformancePort(server.Network).Start(server.Port + 1);
            Console.WriteLine("conformance port 127.0.0.1:{0}", server.Port + 1);
            Thread.Sleep(Timeout.Infinite);
            return 0;
        }

        public void Start(int port)
        {
            _Listener = new TcpListener(IPAddress.Loopback, port);
            _Listener.Start();
            new Thread(Accept) { IsBackground = true, Name = "DC accept" }.Start();
        }

        public void Stop()
        {
            _Listener.Stop();
        }

        private void Accept()
        {
            try
            {
                while (true)
                {
                    TcpClient client = _Listener.AcceptTcpClient();
                    new Thread(() => Serve(client)) { IsBackground = true, Name = "DC client" }.Start();
                }
            }
            catch (SocketException)
            {
            }
            catch (ObjectDisposedException)
            {
            }
        }

        private void Serve(TcpClient client)
        {
            using (client)
            {
                NetworkStream stream = client.GetStream();
                try
                {
                    while (true)
                    {
                        byte[] head = ReadExactly(stream, 2);
                        byte[] size = ReadExactly(stream, (head[1] & 0x10) != 0 ? 4 : 2);
                        byte[] body = ReadExactly(stream, (int)size.Aggregate(0u, (n, b) => (n << 8) | b));
                        if ((head[1] & 0x80) == 0)
                        {
                            Console.WriteLine("ignored frame {0} that is not marked client to DC", head[0]);
                            continue;
                        }
                        lock (Network)
                        {
                            Handle(stream, head[0], body);
                        }
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static byte[] ReadExactly(Stream stream, int count)
        {
            byte[] data = new byte[count];
            for (int read = 0; read < count; )
            {
                int n = stream.Read(data, read, count - read);
                if (n <= 0) throw new EndOfStreamException();
                read += n;
            }
            return data;
        }

        #region encoding
        public static byte[] Tlv(ushort type, params byte[][] values)
        {
            byte[] value = values.SelectMany(v => v).ToArray();
            return new byte[] { (byte)(type >> 8), (byte)type, (byte)(value.Length >> 8), (byte)value.Length }.Concat(value).ToArray();
        }

        public static byte[] Tlv(TLV_Id type, params byte[][] values)
        {
            return Tlv((ushort)type, values);
        }

        public static byte[] U16(ushort value)
        {
            return new byte[] { (byte)(value >> 8), (byte)value };
        }

        public static byte[] U32(uint value)
        {
            return new byte[] { (byte)(value >> 24), (byte)(value >> 16), (byte)(value >> 8), (byte)value };
        }

        public static byte[] Text(string text)
        {
            return Encoding.ASCII.GetBytes((text ?? "") + "\0");
        }

        /// <summary>
        /// The TLVs of a body, by type; a later TLV of the same type replaces an earlier one.
        /// </summary>
        public static Dictionary<ushort, byte[]> Tlvs(byte[] data)
        {
            Dictionary<ushort, byte[]> tlvs = new Dictionary<ushort, byte[]>();
            for (int i = 0; i + 4 <= data.Length; )
            {
                int length = (data[i + 2] << 8) | data[i + 3];
                tlvs[(ushort)((data[i] << 8) | data[i + 1])] = data.Skip(i + 4).Take(length).ToArray();
                i += 4 + length;
            }
            return tlvs;
        }

        private static ushort ToU16(byte[] value)
        {
            return (ushort)value.Aggregate(0u, (n, b) => (n << 8) | b);
        }

        private static string ToText(byte[] value)
        {
            return Encoding.ASCII.GetString(value).TrimEnd('\0');
        }

        private void Send(Stream stream, int id, bool unsolicited, params byte[][] tlvs)
        {
            byte[] body = tlvs.SelectMany(t => t).ToArray();
            byte flag = (byte)((unsolicited ? 0x40 : 0) | (Network.Standard == DC_Standard.G3 ? 0x20 : 0));
            byte[] frame = new byte[] { (byte)id, flag, (byte)(body.Length >> 8), (byte)body.Length }.Concat(body).ToArray();
            lock (stream)
            {
                stream.Write(frame, 0, frame.Length);
            }
        }
        #endregion

        private void Handle(Stream stream, byte id, byte[] body)
        {
            Dictionary<ushort, byte[]> tlvs = Tlvs(body);
            bool g3 = Network.Standard == DC_Standard.G3;
            Console.WriteLine("request {0} (0x{0:X2}), {1} body bytes", id, body.Length);
            if (id == 64)
            {
                Send(stream, id, false);
            }
            else if (g3 && id == 112)
            {
                Send(stream, id, false, Tlv(TLV_Id.PAN_Id, U16(Network.PanId)), Tlv(TLV_Id.ActiveNodeInfoList, Network.G3Nodes.Select(G3Record).ToArray()));
            }
            else if (g3 && id == (byte)MessageId.G3_Route_Request)
            {
                ushort address = ToU16(tlvs[(ushort)TLV_Id.Short_Address]);
                bool reached = Network.Exchange(address, 24);
                Send(stream, id, false, Tlv(RouteInfo, Tlv(TLV_Id.Address, U16(address)), Tlv(TLV_Id.Status, U16((ushort)(reached ? 0 : 1)))));
            }
            else if (g3 && id == (byte)MessageId.G3_DC_Detach)
            {
                Network.Detach(ToU16(tlvs[(ushort)TLV_Id.Short_Address]));
                Send(stream, id, false);
            }
            else if (g3 && id == 115)
            {
                ushort address = ToU16(tlvs[(ushort)TLV_Id.Short_Address]);
                List<G3Node> path = Network.PathTo(address);
                Network.Exchange(address, 32);
                Send(stream, id, false, Tlv(RouteInfo, Tlv(TLV_Id.Address, U16(address)), Tlv(TLV_Id.Status, U16((ushort)(path != null ? 0 : 1)))));
                if (path != null)
                {
                    // The discovery takes a while; its result comes on its own, as message 117.
                    ThreadPool.QueueUserWorkItem(delegate
                    {
                        Thread.Sleep(500);
                        Send(stream, 117, true, Tlv(TLV_Id.Short_Address, U16(address)), Tlv(TLV_Id.Node_Path, PathValue(path)));
                    });
                }
            }
            else if (!g3 && id == PrimeMessages.PRIME_DC_SNA)
            {
                Send(stream, id, false, Tlv(TLV_Id.EUI, Network.BaseEui));
            }
            else if (!g3 && id == (byte)DC_MessageId.PRIME_RequestSwitchList)
            {
                Send(stream, id, false, Tlv(SwitchList, Network.PrimeNodes.Where(n => n.IsSwitch).SelectMany(SwitchRecordOf).ToArray()));
            }
            else if (!g3 && id == (byte)DC_MessageId.PRIME_RequestSwitchTerminalList)
            {
                ushort lsid = ToU16(tlvs[(ushort)TLV_Id.LSID]);
                Send(stream, id, false, Tlv((ushort)PRIME_TlvId.ActiveTerminalList, Network.PrimeNodes.Where(n => !n.IsSwitch && n.Sid == lsid).SelectMany(TerminalRecordOf).ToArray()));
            }
            else if (!g3 && (id == (byte)MessageId.UnregisterNode || id == PrimeMessages.PRIME_PromoteTerminal || id == (byte)MessageId.DemoteSwitch))
            {
                uint nid = tlvs[(ushort)TLV_Id.NID].Aggregate(0u, (n, b) => (n << 8) | b);
                PrimeNode node = Network.PrimeNode((ushort)(nid & 0x3FFF), (ushort)(nid >> 14));
                if (node != null)
                {
                    if (id == (byte)MessageId.UnregisterNode) Network.Unregister(node);
                    else if (id == PrimeMessages.PRIME_PromoteTerminal) Network.Promote(node);
                    else Network.Demote(node);
                }
                Send(stream, id, false);
            }
            else if (!g3 && id == (byte)DC_MessageId.Upgrade)
            {
                Dictionary<ushort, byte[]> fields = Tlvs(tlvs[(ushort)TLV_ID.Upgrade]);
                Network.Unicast = Upgrade.Begin(ToText(fields[(ushort)TLV_Id.File_Name]), ToU16(fields[(ushort)TLV_Id.Page_Size]));
                Network.Unicast.Nodes.Add(fields[(ushort)TLV_Id.EUI]);
                Send(stream, id, false);
            }
            else if (!g3 && id == (byte)MessageId.StartMulticastFirmwareUpgrade)
            {
                Dictionary<ushort, byte[]> fields = Tlvs(tlvs[(ushort)PRIME_TlvId.RemoteUpgrade]);
                Upgrade upgrade = Upgrade.Begin(ToText(fields[(ushort)TLV_Id.File_Name]), ToU16(fields[(ushort)TLV_Id.Page_Size]));
                upgrade.NodeListFile = ToText(fields[(ushort)TLV_Id.Node_List_Filename]);
                if (File.Exists(upgrade.NodeListFile))
                {
                    upgrade.Nodes.AddRange(File.ReadAllLines(upgrade.NodeListFile).Where(l => l.Trim().Length > 0).Select(l => Network.ParseEui(l.Trim())));
                }
                Network.Multicast = upgrade;
                Send(stream, id, false);
            }
            else if (!g3 && id == 0x51)
            {
                foreach (Upgrade upgrade in new[] { Network.Unicast, Network.Multicast })
                {
                    if (upgrade != null && upgrade.Cancelled == null && upgrade.State == "Upgrading") upgrade.Cancelled = DateTime.Now;
                }
                Send(stream, id, false);
            }
            else if (!g3 && id == (byte)MessageId.PRIME_UnicastUpgradeStatus)
            {
                Upgrade u = Network.Unicast ?? new Upgrade { Nodes = { new byte[6] } };
                string state = Network.Unicast == null ? "Idle" : Network.PrimeNode(u.Nodes[0]) == null ? "Node not registered" : u.State;
                Send(stream, id, false, Tlv(TLV_Id.FirmwareUnicastUpgradeStatus, Tlv(TLV_Id.Page_Size, U16(u.PageSize)), Tlv(TLV_Id.File_Name, Text(u.FileName)),
                    Tlv(TLV_Id.Image_CRC, U32(u.Crc)), Tlv(TLV_Id.Image_Size, U32((uint)(u.Image ?? new byte[0]).Length)), Tlv(TLV_Id.Image_Page_Count, U32(u.PageCount)),
                    Tlv(TLV_Id.UnicastFirmwareStateString, Text(state)), Tlv(TLV_Id.UnicastFirmwareCommStateString, Text(state == "Upgrading" ? "Sending pages" : "Idle")),
                    Tlv(TLV_Id.Pages_Sent, U32(u.PagesSent)), Tlv(TLV_Id.EUI, u.Nodes[0])));
            }
            else if (!g3 && id == 84)
            {
                Upgrade u = Network.Multicast ?? new Upgrade();
                string state = Network.Multicast == null ? "Idle" : u.Nodes.Count == 0 ? "Node list not found" : u.State;
                byte[] nodes = u.Nodes.SelectMany(eui => Tlv(MulticastNode, Tlv(TLV_Id.EUI, eui), Tlv(TLV_Id.Multicast_Node_State_String, Text(Network.PrimeNode(eui) == null ? "Not registered" : state)))).ToArray();
                Send(stream, id, false, Tlv(MulticastStatus, Tlv(TLV_Id.Page_Size, U16(u.PageSize)), Tlv(TLV_Id.File_Name, Text(u.FileName)),
                    Tlv(TLV_Id.Image_CRC, U32(u.Crc)), Tlv(TLV_Id.Image_Size, U32((uint)(u.Image ?? new byte[0]).Length)), Tlv(TLV_Id.Image_Page_Count, U32(u.PageCount)),
                    Tlv(TLV_Id.Multicast_State_String, Text(state)), Tlv(TLV_Id.Pages_Sent, U32(u.PagesSent)),
                    Tlv(TLV_Id.Node_List_Filename, Text(u.NodeListFile)), Tlv(TLV_Id.FirmwareMulticastNodeInfoList, nodes)));
            }
            else
            {
                Console.WriteLine("request {0} is not served by a {1} data concentrator", id, Network.Standard);
            }
        }

        private byte[] PathValue(List<G3Node> path)
        {
            return U16((ushort)path.Count).Concat(path.SelectMany(h => U16(h.ShortAddress))).ToArray();
        }

        private byte[] G3Record(G3Node n)
        {
            return Tlv(G3NodeRecord, Tlv(TLV_Id.Short_Address, U16(n.ShortAddress)), Tlv(TLV_Id.Extended_Address, n.Eui),
                Tlv(TLV_Id.Total_Attaches, U32(n.TotalAttaches)), Tlv(TLV_Id.Successfull_Attaches, U32(n.SuccessfullAttaches)),
                Tlv(TLV_Id.Total_Detaches, U32(n.TotalDetaches)), Tlv(TLV_Id.Successfull_Detaches, U32(n.SuccessfullDetaches)),
                Tlv(TLV_Id.Packets_Sent, U32(n.PacketsSent)), Tlv(TLV_Id.Packets_Received, U32(n.PacketsReceived)),
                Tlv(TLV_Id.Bytes_Sent, U32(n.BytesSent)), Tlv(TLV_Id.Bytes_Received, U32(n.BytesReceived)),
                Tlv(TLV_Id.Node_Path, PathValue(Network.PathTo(n.ShortAddress) ?? new List<G3Node>())));
        }

        private byte[] SwitchRecordOf(PrimeNode n)
        {
            int level = Network.Level(n);
            return Tlv(SwitchRecord, Tlv(TLV_Id.LNID, U16(n.Lnid)), Tlv(TLV_Id.SID, U16(n.Sid)), Tlv(TLV_Id.LSID, U16(n.Lsid)),
                Tlv(TLV_Id.Level, U16((ushort)level)), Tlv(TLV_Id.Beacon_Slot, U16(n.Lsid)), Tlv(TLV_Id.Beacon_Frequency, U16((ushort)(1 << level))),
                Tlv(TLV_Id.Beacon_Frame_NR, U16((ushort)((DateTime.Now - Network.Started).TotalSeconds % 32))), Tlv(TLV_Id.EUI, n.Eui),
                Tlv(TLV_Id.Device_61334_4_32_Address, U16((ushort)(0x0100 | n.Lnid))), Tlv(TLV_Id.Serial_Number, Encoding.ASCII.GetBytes(n.Serial)));
        }

        private byte[] TerminalRecordOf(PrimeNode n)
        {
            return Tlv(TerminalRecord, Tlv(TLV_Id.EUI, n.Eui), Tlv(TLV_Id.Serial_Number, Encoding.ASCII.GetBytes(n.Serial)),
                Tlv(TLV_Id.Device_61334_4_32_Address, U16((ushort)(0x0100 | n.Lnid))), Tlv(TLV_Id.LSID, U16(n.Lsid)),
                Tlv(TLV_Id.LNID, U16(n.Lnid)), Tlv(TLV_Id.SID, U16(n.Sid)));
        }
    }
}
