// Stand-in for a data concentrator (DC): its conformance test port, where the automated test
// middleware (002) sends the PRIME conformance commands. A TCP server on 127.0.0.1 (the DC's port
// + 1 when run alone) keeping the test state of the DC and its network model (Network.cs): the
// MAC frame's CFP, the PRM configuration reject flag, the unicast connection of each PRIME node
// (its handle is its LNID), their TX priorities, and the data test running.
// Command: [length:1 = 1 + body][command id:1][body, numbers big-endian].
// Response: [length:2 big-endian = 1 + text][ASCII text]; its words tell the outcome (the
// middleware's response classes read them).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace DataConcentrator
{
    public class ConformancePort
    {
        const int FrameLength = 276;

        private TcpListener _Listener;
        private Network _Network;
        private byte _FrameFlag;
        private ushort _CfpLength;
        private bool _PrmReject;
        private HashSet<uint> _Closed = new HashSet<uint>();
        private Dictionary<uint, uint> _Priority = new Dictionary<uint, uint>();
        private DateTime? _TestStart;
        private int _TestNodes;

        public int Port { get { return ((IPEndPoint)_Listener.LocalEndpoint).Port; } }

        public ConformancePort(Network network)
        {
            _Network = network;
        }

        public void Start(int port)
        {
            _Listener = new TcpListener(IPAddress.Loopback, port);
            _Listener.Start();
            new Thread(() =>
            {
                try
                {
                    while (true)
                    {
                        TcpClient client = _Listener.AcceptTcpClient();
                        new Thread(() => Serve(client)) { IsBackground = true, Name = "Conformance client" }.Start();
                    }
                }
                catch (SocketException)
                {
                }
            }) { IsBackground = true, Name = "Conformance accept" }.Start();
        }

        public void Stop()
        {
            _Listener.Stop();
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
                        int length = stream.ReadByte();
                        if (length <= 0) break;
                        byte[] command = new byte[length];
                        for (int read = 0; read < length; )
                        {
                            int n = stream.Read(command, read, length - read);
                            if (n <= 0) throw new EndOfStreamException();
                            read += n;
                        }
                        string text;
                        lock (_Network)
                        {
                            text = Answer(command[0], command.Skip(1).ToArray());
                        }
                        Console.WriteLine("conformance command {0}: {1}", command[0], text);
                        byte[] response = new byte[] { (byte)((text.Length + 1) >> 8), (byte)(text.Length + 1) }.Concat(Encoding.ASCII.GetBytes(text)).ToArray();
                        stream.Write(response, 0, response.Length);
                    }
                }
                catch (IOException)
                {
                }
            }
        }

        private static uint Number(byte[] body, int offset, int size)
        {
            return body.Skip(offset).Take(size).Aggregate(0u, (n, b) => (n << 8) | b);
        }

        /// <summary>
        /// The handles of the open unicast connections: one per PRIME node not closed.
        /// </summary>
        private List<uint> Connections()
        {
            return _Network.PrimeNodes.Select(n => (uint)n.Lnid).Where(h => !_Closed.Contains(h)).ToList();
        }

        private string Answer(byte id, byte[] body)
        {
            switch (id)
            {
                case 14:
                    return "No multicast connection " + (int)Number(body, 0, 4);
                case 28:
                    uint handle = Number(body, 0, 4);
                    if (!Connections().Contains(handle)) return "Connection " + handle + " not found";
                    _Closed.Add(handle);
                    return "Connection " + handle + " closed";
                case 29:
                    _PrmReject = body[0] != 0;
                    return "PRM configuration reject " + (_PrmReject ? "on" : "off");
                case 30:
                    return "Pro reject node cleared";
                case 32:
                    return "Pro reject node none";
                case 34:
                    _FrameFlag = body[0];
                    _CfpLength = (ushort)Number(body, 1, 2);
                    return "MAC frame configured: CFP length " + _CfpLength;
                case 35:
                    // Words 5 and 12: the beacon slots (the base node's and one per switch), the CFP offset
                    return string.Format("Frame: length {0} symbols, beacons {1} CFP length {2} flag {3} offset {4}",
                        FrameLength, 1 + _Network.PrimeNodes.Count(n => n.IsSwitch), _CfpLength, _FrameFlag, FrameLength - _CfpLength);
                case 36:
                    uint priority = Number(body, 0, 4), connection = Number(body, 4, 4);
                    if (!Connections().Contains(connection)) return "Connection " + connection + " not found";
                    _Priority[connection] = priority;
                    return "Priority " + priority + " set on connection " + connection;
                case 37:
                    if (_TestStart != null) return "Test already running";
                    _TestStart = DateTime.Now;
                    _TestNodes = (int)Math.Min(Number(body, 0, 4), (uint)Connections().Count);
                    return string.Format("Request accepted: data test of {0} service nodes, retry {1} s", _TestNodes, Number(body, 4, 4));
                case 38:
                    if (_TestStart == null) return "Not running";
                    string stopped = string.Format("Data test stopped after {0:0} s on {1} service nodes", (DateTime.Now - _TestStart.Value).TotalSeconds, _TestNodes);
                    _TestStart = null;
                    return stopped;
            }
            return "Unknown command " + id;
        }
    }
}
