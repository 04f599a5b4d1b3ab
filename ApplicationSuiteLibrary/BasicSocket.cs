using System;
using System.IO;
using System.Text;
using System.Net;
using System.Threading;
using System.Net.Sockets;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO.Compression;
using System.Diagnostics;

namespace ApplicationSuiteLibrary
{
    public class BasicSocket
    {
        public iMessageHeader _MessageHeader = null;
        private StringQueue m_LogQueue = null;
        private string m_HostName = null;
        private int m_Port = 45930;
        private Socket m_Listener = null;

        public delegate void ListenEventDelegate(SocketThreadParameters arg);
        public delegate void ConnectEventDelegate(SocketThreadParameters arg);
        public delegate void SocketErrorDelegate(string error);
        public delegate void ReadThreadEventDelegate(SocketThreadParameters arg, byte[] data);
        public delegate void WriteThreadEventDelegate(SocketThreadParameters arg, byte[] obj);
        public delegate void CloseEventDelegate(SocketThreadParameters arg);
        public delegate void FailureEventDelegate(SocketThreadParameters arg, Exception e);

        public StringQueue LogQueue
        {
            get { return m_LogQueue; }
            set { m_LogQueue = value; }
        }

        public event ListenEventDelegate ListenEvent;
        public event ConnectEventDelegate ConnectEvent;
        public event SocketErrorDelegate SocketErrorEvent;
        public event ReadThreadEventDelegate ReadThreadEvent;
        public event WriteThreadEventDelegate WriteThreadEvent;
        public event CloseEventDelegate CloseEvent;
        public event FailureEventDelegate ReadFailureEvent;
        public event FailureEventDelegate WriteFailureEvent;

        /// <summary>
        /// Property: Port
        /// </summary>
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }

        /// <summary>
        /// Property: HostName
        /// </summary>
        public string HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
        }

        /// <summary>
        /// Create Socket Listener Thread
        /// </summary>
        public void CreateListener()
        {
            new Thread(new ParameterizedThreadStart(BasicSocket.Listen)) { IsBackground = true }.Start(this);
        }

        /// <summary>
        /// Enqueue data that is written to the log textbox using a thread safe method
        /// </summary>
        /// <param name="msg"></param>
        public void Log(string msg)
        {
            DateTime now;

            if (LogQueue != null)
            {
                int first = 0;
                StringBuilder data = new StringBuilder(256);

                now = DateTime.Now;
                string[] lines = msg.Replace("\n", "").Split('\r');

                foreach (var line in lines)
                {
                    if (first == 0)
                    {
                        first = 1;
                        if (line.StartsWith(now.Year.ToString()) == false)
                        {
                            data.AppendFormat("{0:yyyy-MM-dd HH:mm:ss.ffff}: {1}\r\n", now, line);
                        }
                        else
                        {
                            data.AppendFormat("{0}\r\n", line);
                        }
                    }
                    else
                    {
                        data.AppendFormat("\t\t\t{0}\r\n", line);
                    }
                }
                LogQueue.QueueMessage(data.ToString());
            }
        }

        /// <summary>
        /// Stops listening: the listener thread's accept ends.
        /// </summary>
        public void CloseListener()
        {
            if (m_Listener != null)
            {
                m_Listener.Close();
            }
        }

        /// <summary>
        /// Listener Thread
        /// </summary>
        /// <param name="obj"></param>
        public static void Listen(object obj)
        {
            BasicSocket parent = (BasicSocket)obj;
            Socket sock = null;
            parent.Log("Starting Listener");
            Thread currentThread = Thread.CurrentThread;
            currentThread.Name = "Listener";
            bool cont = false;

            try
            {
                IPHostEntry hostInfo = Dns.GetHostEntry(Dns.GetHostName());
                IPAddress ipAddress = hostInfo.AddressList[0];
                if (parent.m_HostName != null && parent.m_HostName.Length > 8)
                {
                    ipAddress = IPAddress.Parse(parent.m_HostName);
                }
                else
                {
                    foreach (IPAddress ip in hostInfo.AddressList)
                    {
                        if (ip.AddressFamily == AddressFamily.InterNetwork)
                        {
                            ipAddress = ip;
                            parent.Log("Listener ip address: " + ip.ToString());
                        }
                    }

                }
                parent.Log(string.Format("IP Address = {0} Port= {1}", ipAddress.ToString(), parent.m_Port));
                IPEndPoint localEndPoint = new IPEndPoint(ipAddress, parent.m_Port);
                parent.HostName = ipAddress.ToString();
                sock = new Socket(localEndPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);

                sock.Bind(localEndPoint);
                sock.Listen(10);
                parent.m_Listener = sock;
                cont = true;
            }
            catch (SocketException ex)
            {
                // The SocketException can take a variety of values.  You would handle each variation in a different manner by checking
                // the value.
                string msg = string.Format("Socket.AcceptConnection (1): {0}", ex.Message);
                Debug.WriteLine(msg);
                if (parent.SocketErrorEvent != null)
                {
                    parent.SocketErrorEvent(msg);
                }
            }
            catch (System.Security.SecurityException ex)
            {
                // A caller higher up in the call stack does not have permission to perform the action.
                string msg = string.Format("Socket.AcceptConnection (1): {0}", ex.Message);
                Debug.WriteLine(msg);
                if (parent.SocketErrorEvent != null)
                {
                    parent.SocketErrorEvent(msg);
                }
            }
            catch (Exception ex)
            {
                string msg = string.Format("Socket.AcceptConnection (1): {0}", ex.Message);
                Debug.WriteLine(msg);
                if (parent.SocketErrorEvent != null)
                {
                    parent.SocketErrorEvent(msg);
                }
            }

            while (cont == true)
            {
                try
                {
                    Socket acceptSock = sock.Accept();
                    parent.Log("Got connection");
                    acceptSock.Blocking = true;
                    acceptSock.NoDelay = true;
                    acceptSock.ReceiveBufferSize = 65536;
                    acceptSock.SendBufferSize = 65536;
                    SocketThreadParameters parameter = new SocketThreadParameters(parent, acceptSock);
                    parameter.ThreadName = @"Server ";
                    cont = true;
                    new Thread(new ParameterizedThreadStart(BasicSocket.ReadThread)) { IsBackground = true }.Start(parameter);
                    new Thread(new ParameterizedThreadStart(BasicSocket.WriteThread)) { IsBackground = true }.Start(parameter);
                    if (parent.ListenEvent != null)
                    {
                        parent.ListenEvent(parameter);
                    }
                }
                catch (Exception ex)
                {
                    string msg = string.Format("BasicSocket.Listen (1): Unable to Create Socket- {0}", ex.Message);
                    Debug.WriteLine(msg);
                    if (parent.SocketErrorEvent != null)
                    {
                        parent.SocketErrorEvent(msg);
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Method: Connect
        /// [in]: string host - host address to connect with
        /// [out]: SocketThreadParameters - if successful returns the arg the server's ReadThread and WriteThread are passed.
        /// Connect to external server.
        /// </summary>
        /// <param name="hostName">Host Name (IP:port)</param>
        /// <returns></returns>
        public SocketThreadParameters Connect(string hostName)
        {
            m_HostName = hostName;
            return Connect();
        }

        /// <summary>
        /// Method: Connect
        /// [in]: string host - host address to connect with
        /// [in]: int port - port for socket
        /// [out]: SocketThreadParameters - if successful returns the arg the server's ReadThread and WriteThread are passed.
        /// Connect to external server.
        /// </summary>
        /// <param name="hostName">Host Name (IP:port)</param>
        /// <param name="port">host Name port</param>
        /// <returns></returns>
        public SocketThreadParameters Connect(string hostName, int port)
        {
            m_HostName = hostName;
            m_Port = port;
            return Connect();
        }

        /// <summary>
        /// Method: Connect
        /// [out]: SocketThreadParameters - if successful returns the arg the server's ReadThread and WriteThread are passed.
        /// Connect to external server.
        /// </summary>
        /// <returns>Passes the SocketThreadParameters (arg) to ReadThread and WriteThread</returns>
        public SocketThreadParameters Connect()
        {
            SocketThreadParameters arg = null;
            IPAddress ipAddress = null;
            try
            {
                // Get host related information.
                IPHostEntry hostEntry = Dns.GetHostEntry(m_HostName);

                ipAddress = hostEntry.AddressList[0];
                foreach (IPAddress ip in hostEntry.AddressList)
                {
                    if (ip.AddressFamily == AddressFamily.InterNetwork)
                    {
                        ipAddress = ip;
                    }
                }

                IPEndPoint ipe = new IPEndPoint(ipAddress, m_Port);

                Socket sock = new Socket(ipe.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                sock.Connect(ipe);

                if (sock.Connected == true)
                {
                    sock.Blocking = true;
                    sock.NoDelay = true;
                    sock.ReceiveBufferSize = 65536;
                    sock.SendBufferSize = 65536;
                    arg = new SocketThreadParameters(this, sock);
                    arg.ThreadName = @"Client ";
                    new Thread(new ParameterizedThreadStart(BasicSocket.ReadThread)) { IsBackground = true }.Start(arg);
                    new Thread(new ParameterizedThreadStart(BasicSocket.WriteThread)) { IsBackground = true }.Start(arg);
                }
            }
            catch (ArgumentNullException ex)
            {
                Debug.WriteLine(ex.Message);
                if (SocketErrorEvent != null)
                {
                    SocketErrorEvent(ex.Message);
                }
            }
            catch (ArgumentOutOfRangeException ex)
            {
                Debug.WriteLine(ex.Message);
                if (SocketErrorEvent != null)
                {
                    SocketErrorEvent(ex.Message);
                }
            }
            catch (ArgumentException ex)
            {
                Debug.WriteLine(ex.Message);
                if (SocketErrorEvent != null)
                {
                    SocketErrorEvent(ex.Message);
                }
            }
            catch (SocketException ex)
            {
                string msg = null;
                if (ipAddress != null)
                {
                    msg = m_HostName + ": " + ipAddress.ToString() + ": " + ex.Message;
                }
                else
                {
                    msg = m_HostName + ": : " + ex.Message;
                }
                Debug.WriteLine(msg);
                if (SocketErrorEvent != null)
                {
                    SocketErrorEvent(ex.Message);
                }
            }
            if ((arg != null) && (arg.GetBasicSocket.ConnectEvent != null))
            {
                ConnectEvent(arg);
            }
            return arg;
        }

        /// <summary>
        ///  Method: ReadThread
        ///  [in]: ReadThreadArg - thread safe parameters used by the read thread.
        ///  Calls recv and when complete it copies the data into a new data object, copies them to the buffer, 
        ///  signals the main read thread then returns
        ///  Reads data from the socket.  It calls recv until there is no more data in the queue.
        ///  </summary>
        /// <param name="readParameter"></param>
        private static void ReadThread(object readParameter)
        {
            SocketThreadParameters arg = (SocketThreadParameters)readParameter;
            Socket sock = arg.GetSocket;
            Thread currentThread = Thread.CurrentThread;
            currentThread.Name = arg.ThreadName + " ReadThread";

            byte[] msgHeader = new byte[sizeof(uint)];
            int bytesRead;
            int received;
            bool done = false;

            while (done == false)
            {
                bytesRead = 0;
                try
                {
                    if (arg.GetBasicSocket._MessageHeader == null)
                    {
                        while ((bytesRead += (received = sock.Receive(msgHeader, bytesRead, 4 - bytesRead, SocketFlags.None))) < 4)
                        {
                            if (received == 0)
                            {
                                done = true;
                                break;
                            }
                        }

                        if (bytesRead == 4)
                        {
                            int msgLen = Function.SwapBytes(BitConverter.ToInt32(msgHeader, 0));
                            bytesRead = 0;
                            msgLen = msgLen & 0xFFFF;
                            byte[] buffer = new byte[msgLen];

                            if (msgLen > 0)
                            {
                                while ((bytesRead += (received = sock.Receive(buffer, bytesRead, msgLen - bytesRead, SocketFlags.None))) < msgLen)
                                {
                                    if (received == 0)
                                    {
                                        done = true;
                                        break;
                                    }
                                }
                            }
                            byte[] data = new byte[msgLen + msgHeader.Length];
                            // Copy the two arrays use BlockCopy because it is more efficient than the array copy method.
                            Buffer.BlockCopy(msgHeader, 0, data, 0, msgHeader.Length);
                            Buffer.BlockCopy(buffer, 0, data, 4, buffer.Length);

                            Debug.WriteLine(string.Format("Received Msg - Index={0} Msg Size= {1}", arg.Index, bytesRead + msgHeader.Length));
                            if (data.Length > 0)
                            {
                                lock (arg.ReadSyncObject)
                                {
                                    arg.ReadQueue.Enqueue(data);
                                    Debug.WriteLine(string.Format("Setting ReadEventWaitHandle - Index={0} Msg Size= {1}", arg.Index, bytesRead));
                                    arg.ReadEventWaitHandle.Set();
                                }
                            }
                            if (arg.GetBasicSocket.ReadThreadEvent != null)
                            {
                                arg.GetBasicSocket.ReadThreadEvent(arg, data);
                            }
    
                        }
                    }
                    else
                    {
                        iMessageHeader MessageHeader = arg.GetBasicSocket._MessageHeader.Reset();
                        byte[] header = new byte[MessageHeader.HeaderLength];
                        while ((bytesRead += (received = sock.Receive(header, bytesRead, MessageHeader.HeaderLength - bytesRead, SocketFlags.None))) < MessageHeader.HeaderLength)
                        {
                            if (received == 0)
                            {
                                done = true;
                                break;
                            }
                        }

                        if(MessageHeader.IsVariableLength == true)
                        {
                            MessageHeader.ReadHeader(header, 0);
                            if (bytesRead < MessageHeader.HeaderLength)
                            {
                                byte[] buffer = new byte[MessageHeader.HeaderLength];
                                Buffer.BlockCopy(header, 0, buffer, 0, header.Length);
                                header = buffer;
                                while ((bytesRead += (received = sock.Receive(header, bytesRead, MessageHeader.HeaderLength - bytesRead, SocketFlags.None))) < MessageHeader.HeaderLength)
                                {
                                    if (received == 0)
                                    {
                                        done = true;
                                        break;
                                    }
                                }
                            }
                        }
                        if (bytesRead == MessageHeader.HeaderLength)
                        {
                            MessageHeader.ReadHeader(header, 0);

                            int msgLen = MessageHeader.AdjustForOddBytes();
                            bytesRead = 0;
                            byte[] buffer = new byte[msgLen];

                            if (msgLen > 0)
                            {
                                while ((bytesRead += (received = sock.Receive(buffer, bytesRead, msgLen - bytesRead, SocketFlags.None))) < msgLen)
                                {
                                    if (received == 0)
                                    {
                                        done = true;
                                        break;
                                    }
                                }
                            }
                            byte[] data = new byte[msgLen + header.Length];
                            // Copy the two arrays use BlockCopy because it is more efficient than the array copy method.
                            Buffer.BlockCopy(header, 0, data, 0, header.Length);
                            Buffer.BlockCopy(buffer, 0, data, header.Length, buffer.Length);

                            Debug.WriteLine(string.Format("Received Msg - Index={0} Msg Size= {1}", arg.Index, bytesRead + msgHeader.Length));
                            if (data.Length > 0)
                            {
                                lock (arg.ReadSyncObject)
                                {
                                    arg.ReadQueue.Enqueue(data);
                                    Debug.WriteLine(string.Format("Setting ReadEventWaitHandle - Index={0} Msg Size= {1}", arg.Index, bytesRead));
                                    arg.ReadEventWaitHandle.Set();
                                }
                            }
                            if (arg.GetBasicSocket.ReadThreadEvent != null)
                            {
                                arg.GetBasicSocket.ReadThreadEvent(arg, data);
                            }

                        }

                    }

                }
                catch (SocketException ex)
                {
                    arg.ReadEventWaitHandle.Set();
                    Debug.WriteLine("BasicSocket.ReadThread - {0}", ex.Message);
                    if (arg.GetBasicSocket.ReadFailureEvent != null)
                    {
                        arg.GetBasicSocket.ReadFailureEvent(arg, ex);
                    }
                    done = true;
                }
                catch (Exception ex)
                {
                    arg.ReadEventWaitHandle.Set();
                    if (arg.GetBasicSocket.ReadFailureEvent != null)
                    {
                        arg.GetBasicSocket.ReadFailureEvent(arg, ex);
                    }
                    Debug.WriteLine("BasicSocket.ReadThread - {0}", ex.Message);
                    done = true;
                }
            }
            // The peer closed or the read failed: the socket is closed and the write thread
            // released.
            Close(arg);
        }

        /// <summary>
        /// Method WriteThread
        /// [in]: WriteThreadArg - thread safe parameters used by the write thread.
        /// Dequeues a message from the linked list, writes it to the socket and then waits.
        /// If it is signaled (last message was written or there is a message in the queue) it then
        /// loops back and continues its work or waits.
        /// </summary>
        /// <param name="writeParameter"></param>
        private static void WriteThread(object writeParameter)
        {
            SocketThreadParameters arg = (SocketThreadParameters)writeParameter;
            Socket sock = arg.GetSocket;
            BasicSocket basicSocket = arg.GetBasicSocket;
            Thread currentThread = Thread.CurrentThread;
            currentThread.Name = arg.ThreadName + " WriteThread";

            bool done = false;

            while (done == false)
            {
                try
                {
                    arg.WriteEventWaitHandle.WaitOne();

                    if (arg.Close != 0)
                    {
                        return;
                    }

                    byte[] buf = null;

                    lock (arg.WriteSyncObject)
                    {
                        buf = (byte[])arg.WriteQueue.Dequeue();
                    }

                    if (buf != null)
                    {
                        if (buf.Length > 0)
                        {
                            int len = 0;
                            SocketFlags flags = SocketFlags.None;
                            SocketError socketError = SocketError.Success;

                            Debug.Print("Writing to socket: {0}", buf.Length);
                            int bytesWrote;
                            do
                            {
                                bytesWrote = len + sock.Send(buf, len, buf.Length - len, flags, out socketError);
                                len = bytesWrote;
                            } while (bytesWrote != buf.Length && socketError == SocketError.Success);

                            if ((len != buf.Length) || (socketError != SocketError.Success))
                            {
                                string msg = "Invalid Socket Send";
                                Debug.WriteLine(msg);
                                if (basicSocket.SocketErrorEvent != null)
                                {
                                    basicSocket.SocketErrorEvent(string.Format(@"{0}:{1}: Invalid Socekt Send - DataWrote= {2} DataLen= {3} - Socket status= {4}", basicSocket.HostName, basicSocket.Port, len, buf.Length, socketError));
                                }
                            }
                        }
                    }
                    if (arg.GetBasicSocket.WriteThreadEvent != null)
                    {
                        arg.GetBasicSocket.WriteThreadEvent(arg, buf);
                    }
                }

                catch (ObjectDisposedException ex)
                {
                    if (arg.GetBasicSocket.WriteFailureEvent != null)
                    {
                        arg.GetBasicSocket.WriteFailureEvent(arg, ex);
                    }
                    Debug.WriteLine(ex.Message);
                    done = true;
                }
                catch (AbandonedMutexException ex)
                {
                    if (arg.GetBasicSocket.WriteFailureEvent != null)
                    {
                        arg.GetBasicSocket.WriteFailureEvent(arg, ex);
                    }
                    Debug.WriteLine(ex.Message);
                    done = true;
                }
                catch (SocketException ex)
                {
                    if (arg.GetBasicSocket.WriteFailureEvent != null)
                    {
                        arg.GetBasicSocket.WriteFailureEvent(arg, ex);
                    }
                    Debug.WriteLine(ex.Message);
                    done = true;
                }
                catch (Exception ex)
                {
                    if (arg.GetBasicSocket.WriteFailureEvent != null)
                    {
                        arg.GetBasicSocket.WriteFailureEvent(arg, ex);
                    }
                    Debug.WriteLine(ex.Message);
                    done = true;
                }
            }
        }

        /// <summary>
        /// Method: CompressData
        /// [in]: byte[] data - data to be compressed
        /// [out]: byte[] - compressed data
        /// Compress the data using the GZip compression. An integer will be prefixed to the data which will
        /// indicate how much space the decompression routine needs.  If data is less than 64KB it is not
        /// comporessed as the processing time is much greater than the time to send the additional data.
        /// A -1 is prefixed if the data is not compressed.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] CompressData(byte[] data)
        {
            byte[] buf;
            MemoryStream ms = new MemoryStream();
            BinaryWriter bw = new BinaryWriter(ms);

            if (data.Length < 65536)
            {
                bw.Write((int)-1);
                bw.Write(data);
            }
            else
            {
                GZipStream gzip;

                bw.Write(data.Length);
                gzip = new GZipStream(ms, CompressionMode.Compress, true);
                gzip.Write(data, 0, data.Length);
                gzip.Close();
            }
            ms.Position = 0;
            BinaryReader br = new BinaryReader(ms);
            buf = br.ReadBytes((int)ms.Length);
            return buf;
        }
        /// <summary>
        /// Method: DecompressData
        /// [in]: byte[] data - data to be decompressed
        /// [out]: byte[] - decompressed data
        /// Decompress the data using the GZip compression. An integer will be prefixed to the data which will
        /// indicate how much space the decompression routine needs.  If data is less than 64KB it is not
        /// comporessed as the processing time is much greater than the time to send the additional data.
        /// A -1 is prefixed if the data is not compressed.
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte[] DecompressData(byte[] data)
        {
            byte[] out_data = null;
            MemoryStream ms = new MemoryStream(data);
            BinaryReader br = new BinaryReader(ms);
            int out_size = 0;

            out_size = br.ReadInt32();
            if (out_size < 0)
            {
                out_data = br.ReadBytes((int)ms.Length - 4);
            }
            else
            {
                GZipStream zip = new GZipStream(ms, CompressionMode.Decompress, true);
                MemoryStream output = new MemoryStream();
                byte[] chunk = new byte[8192];
                int remaining = out_size;
                int bytesRead;

                // Grow the output with the data that is actually decompressed, up to the prefixed size.
                while (remaining > 0 && (bytesRead = zip.Read(chunk, 0, Math.Min(chunk.Length, remaining))) > 0)
                {
                    output.Write(chunk, 0, bytesRead);
                    remaining -= bytesRead;
                }
                zip.Close();
                out_data = output.ToArray();
            }
            return out_data;
        }
        /// <summary>
        /// Method: Write
        /// This method writes an object to the socket.
        /// [in]: SocketThreadParameters - ReadThread and WriteThread arguments.
        /// [in]: object obj - object to be written.
        /// </summary>
        /// <param name="arg"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public static void Write(SocketThreadParameters arg, object data)
        {
            BinaryFormatter bf = new BinaryFormatter();

            MemoryStream ms = new MemoryStream();
            bf.Serialize(ms, data);
            ms.Position = 0;
            BinaryReader br = new BinaryReader(ms);
            arg.WriteQueue.Enqueue(CompressData(br.ReadBytes((int)ms.Length)));
            arg.WriteEventWaitHandle.Set();
        }
        /// <summary>
        /// Method: Close
        /// This method closes the socket.  It will cause the ReadThread and the WriteThread
        /// to exit.
        /// </summary>
        /// <param name="arg"></param>
        public static void Close(SocketThreadParameters arg)
        {
            if (arg != null)
            {
                arg.Close = 1;
                arg.GetSocket.Close();
                arg.WriteEventWaitHandle.Set();
                if (arg.GetBasicSocket.CloseEvent != null)
                {
                    arg.GetBasicSocket.CloseEvent(arg);
                }
            }
        }
    }
}
