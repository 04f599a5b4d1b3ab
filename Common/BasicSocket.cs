/*
 * Sends and receives serialized message objects over TCP, either by accepting connections on a
 * port or by connecting to a named host. Each live connection gets one SocketThreadParameters
 * object shared by a read thread, a write thread and, when WorkerThreadEvent has a handler, a
 * worker thread, all on the thread pool. The read thread parses size-prefixed frames and queues
 * their bodies; Read waits for a body, decompresses and deserializes it, and the worker thread
 * hands each message to WorkerThreadEvent. Write serializes, compresses and frames an object,
 * queues it and wakes the write thread, which sends it. Close flags the connection, closes its
 * socket and wakes the write thread so it exits.
 */
namespace Common
{
    using System;
    using System.Net;
    using System.Net.Sockets;
    using System.Runtime.Serialization.Formatters.Binary;
    using System.Runtime.Serialization;
    using System.IO;
    using System.IO.Compression;
    using System.Threading;
    using System.Diagnostics;
    public class BasicSocket
    {
        /// <summary>
        /// Used both as the port Listen binds to and the port Connect dials; 45930 unless set
        /// through Port or the two-argument Connect.
        /// </summary>
        private int m_Port = 45930;
        private string m_HostName;
        /// <summary>
        /// Raised on the listener thread for every accepted connection, after that connection's
        /// threads have been queued.
        /// </summary>
        public delegate void ListenEventDelegate(SocketThreadParameters arg);
        public event ListenEventDelegate ListenEvent;
        public delegate void ConnectEventDelegate(SocketThreadParameters arg);
        public event ConnectEventDelegate ConnectEvent;
        /// <summary>
        /// ReadThreadEvent receives the whole raw frame (header, size field and still compressed
        /// body), while ReadEvent, raised by Read, receives the deserialized message or null.
        /// </summary>
        public delegate void ReadThreadEventDelegate(SocketThreadParameters arg, byte[] data);
        public event ReadThreadEventDelegate ReadThreadEvent;
        public delegate void ReadEventDelegate(SocketThreadParameters arg, BaseMessage msg);
        public event ReadEventDelegate ReadEvent;
        public delegate void WriteThreadEventDelegate(SocketThreadParameters arg, byte[] obj);

        public event WriteThreadEventDelegate WriteThreadEvent;
        public delegate void WriteEventDelegate(SocketThreadParameters arg, object obj);
        public event WriteEventDelegate WriteEvent;
        /// <summary>
        /// Whether this event has a handler at the moment a connection opens decides if a worker
        /// thread is started for it, so subscribe before calling CreateListener or Connect.
        /// </summary>
        public delegate void WorkerThreadEventDelegate(SocketThreadParameters arg, BaseMessage msg);
        public event WorkerThreadEventDelegate WorkerThreadEvent;
        public delegate void CloseEventDelegate(SocketThreadParameters arg);
        public event CloseEventDelegate CloseEvent;
        /// <summary>
        /// Each failure event is raised by the failing connection thread just before that thread
        /// stops.
        /// </summary>
        public delegate void ReadFailureEventDelegate(SocketThreadParameters arg);
        public event ReadFailureEventDelegate ReadFailureEvent;
        public delegate void WriteFailureEventDelegate(SocketThreadParameters arg);
        public event WriteFailureEventDelegate WriteFailureEvent;
        /// <summary>
        /// Carries text only; Listen and Connect report the errors they catch through it instead of
        /// throwing.
        /// </summary>
        public delegate void SocketErrorEventDelegate(string error);
        public event SocketErrorEventDelegate SocketErrorEvent;
        public int Port
        {
            get { return m_Port; }
            set { m_Port = value; }
        }
        public string HostName
        {
            get { return m_HostName; }
            set { m_HostName = value; }
        }
        /// <summary>
        /// Returns at once; binding, listening and accepting happen on a pool thread, so a failure
        /// to bind shows up only through SocketErrorEvent.
        /// </summary>
        public void CreateListener()
        {
            System.Threading.ThreadPool.QueueUserWorkItem(new System.Threading.WaitCallback(Listen), this);
        }
        /// <summary>
        /// Runs the accept loop for the BasicSocket passed by CreateListener, using its port and
        /// events. It keeps accepting until Accept throws, then reports the error and returns,
        /// leaving connections already accepted running.
        /// </summary>
        public static void Listen(object obj)
        {
            BasicSocket basicSocket = (BasicSocket)obj;
            Socket listenSocket = null;
            Thread thisThread = Thread.CurrentThread;
            thisThread.Name = "Listener";
            bool connectPending = false;
            IPHostEntry IPH;
            IPAddress IPa;
            string xError;
            try
            {
                // Binds to an address of this machine's own host name rather than to all
                // interfaces: the first IPv4 address in the list, or the first address of any
                // family when none is IPv4.
                IPH = Dns.GetHostEntry(Dns.GetHostName());
                IPa = IPH.AddressList[0];
                foreach (IPAddress ad in IPH.AddressList)
                {
                    if (ad.AddressFamily == AddressFamily.InterNetwork)
                    {
                        IPa = ad;
                        break;
                    }
                }
                IPEndPoint endPoint = new IPEndPoint(IPa, basicSocket.m_Port);
                listenSocket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                listenSocket.Bind(endPoint);
                // Up to ten pending connections can wait for Accept.
                listenSocket.Listen(10);
                // Stays false when any setup step throws, so the accept loop below is skipped and
                // the method ends after reporting the error.
                connectPending = true;
            }
            catch (System.Net.Sockets.SocketException e)
            {
                xError = string.Format("Socket.AcceptConnection (1): {0}", e.Message);
                System.Diagnostics.Debug.WriteLine(xError);
                if (basicSocket.SocketErrorEvent != null)
                    basicSocket.SocketErrorEvent(xError);
            }
            catch (System.Security.SecurityException e)
            {
                xError = string.Format("Socket.AcceptConnection (1): {0}", e.Message);
                System.Diagnostics.Debug.WriteLine(xError);
                if (basicSocket.SocketErrorEvent != null)
                    basicSocket.SocketErrorEvent(xError);
            }
            catch (Exception e)
            {
                xError = string.Format("Socket.AcceptConnection (1): {0}", e.Message);
                System.Diagnostics.Debug.WriteLine(xError);
                if (basicSocket.SocketErrorEvent != null)
                    basicSocket.SocketErrorEvent(xError);
            }
            while (connectPending)
            {
                try
                {
                    // Blocks until a client connects; each accepted socket gets the same blocking,
                    // no-delay and 64 KB buffer settings that Connect gives a client socket.
                    Socket socketClientRequest = listenSocket.Accept();
                    socketClientRequest.Blocking = true;
                    socketClientRequest.NoDelay = true;
                    socketClientRequest.ReceiveBufferSize = 65536;
                    socketClientRequest.SendBufferSize = 65536;
                    SocketThreadParameters param = new SocketThreadParameters(basicSocket, socketClientRequest);
                    param.ThreadName = "Server ";
                    connectPending = true;
                    // The read and write threads are started for every connection and share param,
                    // which carries the socket, both queues, their locks and their wait handles.
                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(ReadThread), param);
                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(WriteThread), param);
                    if (basicSocket.WorkerThreadEvent != null)
                        System.Threading.ThreadPool.QueueUserWorkItem(
                            new System.Threading.WaitCallback(WorkerThread), param);
                    // Runs on the listener thread, so the next Accept waits until the handler
                    // returns; the connection's threads may already be running by then.
                    if (basicSocket.ListenEvent != null)
                        basicSocket.ListenEvent(param);
                }
                catch (Exception e)
                {
                    xError = string.Format("BasicSocket.Listen (1): Unable to Create Socket- {0}", e.Message);
                    System.Diagnostics.Debug.WriteLine(xError);
                    if (basicSocket.SocketErrorEvent != null)
                        basicSocket.SocketErrorEvent(xError);
                    // Any failure here ends the accept loop, so this listener accepts no further
                    // connections.
                    return;
                }
            }
        }
        /// <summary>
        /// Both overloads store their arguments in the fields, so a later parameterless Connect,
        /// and for the port also Listen, use them.
        /// </summary>
        public SocketThreadParameters Connect(string hostName)
        {
            m_HostName = hostName;
            return Connect();
        }
        public SocketThreadParameters Connect(string hostName, int port)
        {
            m_HostName = hostName;
            m_Port = port;
            return Connect();
        }
        /// <summary>
        /// Resolves m_HostName, connects to m_Port and starts the connection's threads, returning
        /// its SocketThreadParameters. On a caught argument or socket error it raises
        /// SocketErrorEvent and returns null; exception types not caught here propagate to the
        /// caller.
        /// </summary>
        public SocketThreadParameters Connect()
        {
            SocketThreadParameters param = null;
            IPHostEntry IPH = null;
            IPAddress IPa = null;
            IPEndPoint endPoint = null;
            try
            {
                // Picks the first IPv4 address of the host, falling back to the first address
                // listed, the same rule Listen uses for the local host.
                IPH = Dns.GetHostEntry(m_HostName);
                IPa = IPH.AddressList[0];
                foreach (IPAddress ad in IPH.AddressList)
                { 
                    if (ad.AddressFamily == AddressFamily.InterNetwork)
                    {
                        IPa = ad;
                        break;
                    }
                }
                endPoint = new IPEndPoint(IPa, m_Port);
                Socket clientSocket = new Socket(endPoint.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
                clientSocket.Connect(endPoint);
                if (clientSocket.Connected)
                {
                    clientSocket.Blocking = true;
                    clientSocket.NoDelay = true;
                    clientSocket.ReceiveBufferSize = 65536;
                    clientSocket.SendBufferSize = 65536;
                    param = new SocketThreadParameters(this, clientSocket);
                    param.ThreadName = "Client ";
                    // Same thread setup as an accepted connection; the ThreadName only labels the
                    // threads.
                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(ReadThread), param);
                    System.Threading.ThreadPool.QueueUserWorkItem(
                        new System.Threading.WaitCallback(WriteThread), param);
                    if (WorkerThreadEvent != null)
                        System.Threading.ThreadPool.QueueUserWorkItem(
                            new System.Threading.WaitCallback(WorkerThread), param);
                }
            }
            catch (ArgumentNullException e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                if (SocketErrorEvent != null)
                    SocketErrorEvent(e.Message);
            }
            catch (ArgumentOutOfRangeException e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                if (SocketErrorEvent != null)
                    SocketErrorEvent(e.Message);
            }
            catch (ArgumentException e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                if (SocketErrorEvent != null)
                    SocketErrorEvent(e.Message);
            }
            catch (SocketException e)
            {
                System.Diagnostics.Debug.WriteLine(e.Message);
                if (SocketErrorEvent != null)
                    SocketErrorEvent(e.Message);
            }
            // ConnectEvent fires only after a successful connect, on the calling thread, once the
            // connection's threads are queued.
            if ((param != null) && (param.GetBasicSocket.ConnectEvent != null))
            {
                ConnectEvent(param);
            }
            return param;
        }
        /// <summary>
        /// Reads frames for one connection until it disconnects or fails. A frame is a two-byte id
        /// and flags header, a two- or four-byte size, then that many body bytes; the body goes to
        /// ReadQueue for Read and the whole frame to ReadThreadEvent.
        /// </summary>
        private static void ReadThread(object readParameter)
        {
            SocketThreadParameters param = (SocketThreadParameters)readParameter;
            System.Net.Sockets.Socket receiveSocket = param.GetSocket;
            Thread myThread = Thread.CurrentThread;
            // A thread's name can be set only once and pool threads are reused, so the name is
            // given only while still empty.
            if (myThread.Name == null)
                myThread.Name = param.ThreadName + " ReadThread";
            byte[] idAndFlags = new byte[2];
            int byteCount;
            int received;
            bool Disconnected = false;
            while (!Disconnected)
            {
                // Receive may return fewer bytes than asked, so each field below is read in a loop
                // that adds every count to byteCount until the field is full; a zero count means
                // the peer closed, which sets Disconnected and ends the outer loop after this
                // pass.
                byteCount = 0;
                try
                {
                    // Messages Id/Flags/ECID, which is two bytes in size.
                    while ((byteCount += (received = receiveSocket.Receive(idAndFlags, byteCount,
                        2 - byteCount, SocketFlags.None))) < 2)
                    {
                        if (received == 0)
                        {
                            Disconnected = true;
                            break;
                        }
                    }

                    byte[] sizeArray = null;
                    System.Diagnostics.Debug.WriteLine(string.Format("Id = 0x{0:X2}  Flag= 0x{1:X2}",
                        idAndFlags[0],idAndFlags[1]));
                    // Bit 0x10 of the flag byte selects a four-byte size field; without it the
                    // size takes two bytes and the body is at most 65535 bytes.
                    if((idAndFlags[1]&0x10)!=0)
                    { 
                        sizeArray = new byte[4];
                    }
                    else
                    {
                        sizeArray = new byte[2];
                    }
                    byteCount = 0;
                    System.Diagnostics.Debug.WriteLine(string.Format("sizeArray.Length = {0}", 
                        sizeArray.Length));
                    // Band size for Id, which is two or four bytes in size.
                    while ((byteCount += (received = receiveSocket.Receive(sizeArray, byteCount,
                        sizeArray.Length - byteCount, SocketFlags.None))) < sizeArray.Length)
                    {
                        if (received == 0)
                        {
                            Disconnected = true;
                            break;
                        }
                    }
                    if (sizeArray.Length == 2)
                    {
                        System.Diagnostics.Debug.WriteLine(string.Format("Size = 0x{0:X2} {1:X2}",
                            sizeArray[1], sizeArray[0]));
                    }
                    else
                    {
                        System.Diagnostics.Debug.WriteLine(string.Format("Size = 0x{0:X2} {1:X2} {2:X2} {3:X2}",
                            sizeArray[3], sizeArray[2], sizeArray[1], sizeArray[0]));
                    }
                    // byteCount is zero here only when the first Receive for the size returned
                    // nothing, that is when the peer closed before the size arrived; then no
                    // message is built.
                    if (byteCount > 0)
                    {
                        int msgSize=0 ;
                        byteCount = 0;
                        byte[] size;
                        // The size arrives most significant byte first and is reversed before
                        // BitConverter reads it; on a little-endian machine the field 00 00 01 2C
                        // becomes 2C 01 00 00 and reads as 300.
                        if (sizeArray.Length == 4)
                        {
                            size = new byte[4];
                            size[0] = sizeArray[3];
                            size[1] = sizeArray[2];
                            size[2] = sizeArray[1];
                            size[3] = sizeArray[0];
                            msgSize = System.BitConverter.ToInt32(size, 0);
                        }
                        else
                        {
                            size = new byte[2];
                            size[0] = sizeArray[1];
                            size[1] = sizeArray[0];
                            // Two-byte example: the field 01 2C is reversed to 2C 01 and read as
                            // 0x012C = 300.
                            msgSize = System.BitConverter.ToUInt16(size, 0);
                        }
                        System.Diagnostics.Debug.WriteLine(string.Format("Msg Size= {0}", msgSize));
                        // A zero size skips the receive loop and queues an empty body.
                        byte[] messageBody = new byte[msgSize];

                        if (msgSize > 0)
                        {
                            while ((byteCount += (received = receiveSocket.Receive(messageBody,
                                byteCount, msgSize - byteCount, SocketFlags.None))) < msgSize)
                            {
                                if (received == 0)
                                {
                                    Disconnected = true;
                                    break;
                                }

                            }
                        }
                        // The frame handed to ReadThreadEvent is rebuilt from the three parts, so
                        // its length is the body size plus 2 plus the size field's 2 or 4 bytes; a
                        // 300-byte body with a four-byte size gives 306.
                        byte[] msg=new byte[msgSize +idAndFlags.Length + sizeArray.Length];
                        System.Buffer.BlockCopy(idAndFlags, 0, msg, 0, idAndFlags.Length);
                        System.Buffer.BlockCopy(sizeArray, 0, msg, idAndFlags.Length, sizeArray.Length);
                        System.Buffer.BlockCopy(messageBody, 0, msg, idAndFlags.Length + sizeArray.Length,
                            messageBody.Length);
                        System.Diagnostics.Debug.WriteLine(string.Format("Received Msg - Index={0} Msg Size= {1}", 
                            param.Index, byteCount + idAndFlags.Length));
                        if (msg.Length > 0)
                        {
                            // The queue and its wait handle are updated under ReadSyncObject, the
                            // same lock Read takes to dequeue, with one Set per queued body.
                            lock (param.ReadSyncObject)
                            {
                                // we got one return a message. add the
                                // message body, which Read decompresses, to the read queue
                                param.ReadQueue.Enqueue(messageBody);
                                // signal that a message is ready to be 
                                // de-queued and read by the code directly above
                                // us.
                                System.Diagnostics.Debug.WriteLine(string.Format("Seting ReadEventWaitHandle - Index={0} Msg Size= {1}", 
                                    param.Index, byteCount));
                                param.ReadEventWaitHandle.Set();
                            }
                        }
                        if (param.GetBasicSocket.ReadThreadEvent != null)
                            param.GetBasicSocket.ReadThreadEvent(param, msg);
                    }
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    // The handle is set on failure too, so a Read blocked on this connection
                    // wakes; with the queue empty it returns a null message and zero length.
                    param.ReadEventWaitHandle.Set();
                    System.Diagnostics.Debug.WriteLine("BasicSocket.ReadThread - {0}", e.Message);
                    if (param.GetBasicSocket.ReadFailureEvent != null)
                        param.GetBasicSocket.ReadFailureEvent(param);
                    Disconnected = true;
                }
                catch( System.Exception e)
                {
                    param.ReadEventWaitHandle.Set();
                    if (param.GetBasicSocket.ReadFailureEvent != null)
                        param.GetBasicSocket.ReadFailureEvent(param);
                    System.Diagnostics.Debug.WriteLine("BasicSocket.ReadThread - {0}",e.Message);
                    Disconnected = true;
                }
            }
        }
        /// <summary>
        /// Drops the length and returns only the message, null when nothing could be read or
        /// deserialized.
        /// </summary>
        public static BaseMessage Read(SocketThreadParameters arg)
        {
            BaseMessage msgObj = null;
            Read(arg, out msgObj);
            return msgObj;
        }
        /// <summary>
        /// Blocks until the read thread signals, then takes one body from ReadQueue, decompresses
        /// it and deserializes it through MessageBinder. The return value is the decompressed
        /// length, or zero when the queue was empty or any step threw; errors are only written to
        /// debug output.
        /// </summary>
        public static int Read(SocketThreadParameters arg, out BaseMessage msgObj)
        {
            // wait, forever, for a message to become available to read
            byte[] message = null;
            int length = 0;
            msgObj = null;
            arg.ReadEventWaitHandle.WaitOne();
            // Lock the shared read queue while the top item is 
            // popped from the queue.
            lock (arg.ReadSyncObject)
            {
                try
                {
                    if (arg.ReadQueue.Count > 0)
                    {
                        // There is a message on the read queue so process it.
                        message = DecompressData((byte[])arg.ReadQueue.Dequeue());
                        // DecompressData strips the four-byte prefix CompressData added, so the
                        // stream holds exactly what BinaryFormatter wrote in Write.
                        MemoryStream mem = new MemoryStream(message);
                        BinaryFormatter formatter = new BinaryFormatter();
                        // The binder makes Deserialize throw a SerializationException for any type
                        // it refuses, which the first catch below logs, leaving msgObj null.
                        formatter.Binder = new MessageBinder();
                        msgObj = (BaseMessage)formatter.Deserialize(mem);
                        length = (int)mem.Length;
                    }
                }
                catch (SerializationException ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
                catch (ArgumentNullException ex)
                {
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
                catch (Exception ex)
                { 
                    System.Diagnostics.Debug.WriteLine(ex.Message);
                }
            }           
            // Raised for every call, including those that yield a null message, outside the lock
            // on the caller's thread.
            if (arg.GetBasicSocket.ReadEvent != null)
                arg.GetBasicSocket.ReadEvent(arg, msgObj);
            return length;
        }
        /// <summary>
        /// Sends every queued frame for one connection each time the write handle is signalled, and
        /// returns once Close has set the Close flag. Any exception raises WriteFailureEvent and
        /// ends the thread.
        /// </summary>
        private static void WriteThread(object readParameter)
        {
            SocketThreadParameters param = (SocketThreadParameters)readParameter;
            Socket writeSocket = param.GetSocket;
            BasicSocket basicSocket = param.GetBasicSocket;
            Thread myThread = Thread.CurrentThread;
            myThread.Name = param.ThreadName + " WriteThread";
            bool closed = false;
            while (!closed)
            {
                try
                {
                    // One signal drains the whole queue below, so several Write calls between
                    // wakeups are sent in one pass.
                    param.WriteEventWaitHandle.WaitOne();
                    // Close sets the flag before signalling, so a wakeup caused by Close ends the
                    // thread here without sending what is left in the queue.
                    if (param.Close != 0) return;
                    while (true)
                    {
                        byte[] message = null;
                        // Lock the shared write queue while the top item is 
                        // popped from the queue.
                        lock (param.WriteSyncObject)
                        {
                            // The lock covers only the dequeue, so Write can keep adding frames
                            // while a frame is being sent.
                            if (param.WriteQueue.Count == 0) break;
                            message = (byte[])param.WriteQueue.Dequeue();
                        }
                        if ((message != null) && (message.Length > 0))
                        {
                            int bytesSent = 0;
                            SocketFlags sockFlags = SocketFlags.None;
                            SocketError sockError = SocketError.Success;
                            // send all the bytes of the message.
                            do
                            {
                                // Send can accept fewer bytes than offered, so the offset advances
                                // by each count until the frame is fully sent; this overload
                                // reports socket errors through sockError instead of throwing,
                                // which also ends the loop.
                                int newBytesSent = bytesSent + writeSocket.Send(message, bytesSent, message.Length - bytesSent, sockFlags, out sockError);
                                bytesSent = newBytesSent;
                            } while ((bytesSent != message.Length) && (sockError == SocketError.Success));
                            // A partial or failed send is only logged; the frame is dropped and
                            // the loop goes on with the next one.
                            if ((bytesSent != message.Length) || (sockError != SocketError.Success))
                            {
                                System.Diagnostics.Debug.WriteLine("Invalid Socket Send");
                            }
                        }
                        // Raised for every dequeued frame, whether or not it was sent in full.
                        if (param.GetBasicSocket.WriteThreadEvent != null)
                            param.GetBasicSocket.WriteThreadEvent(param, message);
                    }
                }
                catch (ObjectDisposedException e)
                {
                    // Every exception type is handled the same way: WriteFailureEvent, a debug
                    // line, and the end of the outer loop.
                    if (param.GetBasicSocket.WriteFailureEvent != null)
                        param.GetBasicSocket.WriteFailureEvent(param);
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    closed = true;
                }
                catch (AbandonedMutexException e)
                {
                    if (param.GetBasicSocket.WriteFailureEvent != null)
                        param.GetBasicSocket.WriteFailureEvent(param);
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    closed = true;
                }
                catch (System.Net.Sockets.SocketException e)
                {
                    if (param.GetBasicSocket.WriteFailureEvent != null)
                        param.GetBasicSocket.WriteFailureEvent(param);
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    closed = true;
                }
                catch (Exception e)
                {
                    if (param.GetBasicSocket.WriteFailureEvent != null)
                        param.GetBasicSocket.WriteFailureEvent(param);
                    System.Diagnostics.Debug.WriteLine(e.Message);
                    closed = true;
                }
            }
        }
        /// <summary>
        /// Prefixes the output with a little-endian Int32: -1 when the input is under 65536 bytes
        /// and is stored as is, otherwise the input's length followed by its GZip form. For example
        /// a 100-byte input comes out as 104 bytes, and a 70000-byte input as four bytes holding
        /// 70000 followed by the compressed data.
        /// </summary>
        public static byte[] CompressData(byte[] data)
        {
            byte[] compressedBytes;
            MemoryStream outMemoryStream = new MemoryStream();

            BinaryWriter bw = new BinaryWriter(outMemoryStream);
            GZipStream outZStream;

            if (data.Length < 65536)
            {
                bw.Write(-1);
                bw.Write(data);
            }
            else
            {
                bw.Write(data.Length);
                // leaveOpen is true, so closing the GZip stream, which writes its last block,
                // leaves the memory stream open to be read back below.
                outZStream = new GZipStream(outMemoryStream, CompressionMode.Compress, true);

                outZStream.Write(data, 0, data.Length);
                outZStream.Close();
            }

            // Rewinds so the reader returns the whole stream, prefix included.
            outMemoryStream.Position = 0;

            // set up to read from MemoryStream          
            BinaryReader br = new BinaryReader(outMemoryStream);
            // read into a byte array
            compressedBytes = br.ReadBytes((int)outMemoryStream.Length);
            return compressedBytes;
        }
        /// <summary>
        /// Reverses CompressData: a negative prefix means the rest is raw, any other value is the
        /// uncompressed length to inflate. Input shorter than four bytes makes ReadInt32 throw,
        /// which Read catches and logs.
        /// </summary>
        public static byte[] DecompressData(byte[] data)
        {
            byte[] decompressedBytes = null;
            MemoryStream inMemoryStream = new MemoryStream(data);
            BinaryReader br = new BinaryReader(inMemoryStream);
            GZipStream inZStream;
            int size=0;

            size = br.ReadInt32();
            if (size < 0)
            {
                // Everything after the four-byte prefix is the original data.
                decompressedBytes = br.ReadBytes((int)inMemoryStream.Length - 4);
            }
            else
            {
                inZStream = new GZipStream(inMemoryStream, CompressionMode.Decompress, true);
                decompressedBytes = new byte[size];
                int returnedBytes = 0;
                int readBytes;
                // GZipStream.Read can return fewer bytes than asked, so reading repeats until size
                // bytes have arrived; if the compressed data ends first, the rest of the buffer
                // stays zero.
                while ((returnedBytes < size) &&
                    ((readBytes = inZStream.Read(decompressedBytes, returnedBytes, size - returnedBytes)) > 0))
                {
                    returnedBytes += readBytes;
                }
            }
            return decompressedBytes;
        }
        /// <summary>
        /// Serializes the object with BinaryFormatter, compresses it and queues one framed copy for
        /// the write thread, returning without waiting for the send. A peer reading with Read gets
        /// null unless every type in the object passes its MessageBinder.
        /// </summary>
        public static void Write(SocketThreadParameters arg, object data)
        {
            // create the memory stream and a formatter.
            BinaryFormatter formatter = new BinaryFormatter();
            MemoryStream mem = new MemoryStream();
            // serialize the object to the memory stream.
            formatter.Serialize(mem, data);
            mem.Position = 0;
            BinaryReader reader = new BinaryReader(mem);
            byte[] body = CompressData(reader.ReadBytes((int)mem.Length));
            // The header the read thread expects: an id byte, a flag byte whose 0x10 bit announces a
            // four-byte size, then the body's size, most significant byte first.
            byte[] size = BitConverter.GetBytes(body.Length);
            Array.Reverse(size);
            // The id byte, frame[0], stays zero and the size always takes the four-byte form; a
            // 300-byte body gives a 306-byte frame whose size bytes are 00 00 01 2C on a
            // little-endian machine.
            byte[] frame = new byte[6 + body.Length];
            frame[1] = 0x10;
            Buffer.BlockCopy(size, 0, frame, 2, 4);
            Buffer.BlockCopy(body, 0, frame, 6, body.Length);
            lock (arg.WriteSyncObject)
            {
                arg.WriteQueue.Enqueue(frame);
            }
            // One Set per queued frame, made after the lock is released; a wakeup that finds the
            // queue already drained simply waits again.
            arg.WriteEventWaitHandle.Set();
        }
        /// <summary>
        /// Started only when WorkerThreadEvent had a handler at connect time. It keeps reading
        /// messages and passing each non-null one to the handler until Close sets the flag or the
        /// handler is removed, then closes the connection.
        /// </summary>
        public static void WorkerThread(object arg)
        {
            SocketThreadParameters threadParameter = (SocketThreadParameters)arg;
            Thread myThread = Thread.CurrentThread;
            myThread.Name = threadParameter.ThreadName + " Worker Thread: " +
                threadParameter.Index.ToString();
            try
            {
                BaseMessage msg;
                while ((threadParameter.Close == 0) && 
                    (threadParameter.GetBasicSocket.WorkerThreadEvent != null))
                {
                    // Read returns null after a failed deserialization or a wakeup with an empty
                    // queue, so it is called again until a message arrives.
                    do
                    {
                        msg = Read(threadParameter);
                    } while (msg == null);
                    System.Diagnostics.Debug.WriteLine(string.Format("Received data Index= {0} MsgLength= {1} Command {2}", 
                        threadParameter.Index, 0, msg.Id));
                    threadParameter.GetBasicSocket.WorkerThreadEvent(threadParameter, msg);
                }
                // Reached when the loop condition fails, so removing the last WorkerThreadEvent
                // handler also ends with the connection being closed.
                Close(threadParameter);
            }
            catch (System.Net.Sockets.SocketException e)
            {
                // A socket exception is only logged and leaves the connection open; any other
                // exception closes it first.
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
            catch (Exception e)
            {
                Close(threadParameter);
                System.Diagnostics.Debug.WriteLine(e.Message);
            }
        }
        /// <summary>
        /// Shuts down one connection from any thread. The flag is set before the write thread is
        /// woken so that thread returns instead of sending, and closing the socket makes the read
        /// thread's pending Receive fail, so that thread also ends after raising ReadFailureEvent.
        /// </summary>
        public static void Close(SocketThreadParameters arg)
        {
            arg.Close = 1;
            arg.GetSocket.Close();
            arg.WriteEventWaitHandle.Set();
            if (arg.GetBasicSocket.CloseEvent != null)
                arg.GetBasicSocket.CloseEvent(arg);
        }
        /// <summary>
        /// Binds only the types a message is made of: the program's own types, and the system's
        /// primitives, strings, dates, objects, arrays and generic collections of these. Any other
        /// type named by the peer is refused before it is made.
        /// </summary>
        private class MessageBinder : SerializationBinder
        {
            /// <summary>
            /// Type.GetType returns null when the name cannot be resolved, which Allowed refuses,
            /// so unknown and disallowed names both end in the same SerializationException.
            /// </summary>
            public override Type BindToType(string assemblyName, string typeName)
            {
                Type type = Type.GetType(typeName + ", " + assemblyName);
                if (!Allowed(type))
                    throw new SerializationException("Type not allowed in a message: " + typeName);
                return type;
            }
            private static bool Allowed(Type type)
            {
                if (type == null)
                    return false;
                // Arrays are judged by their element type, recursively; string[][] passes through
                // string[] to string and is allowed.
                if (type.IsArray)
                    return Allowed(type.GetElementType());
                // A generic type from System.Collections.Generic passes only when each of its type
                // arguments passes, so List<int> is allowed and a Dictionary whose value type is
                // refused is not.
                if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
                    return Array.TrueForAll(type.GetGenericArguments(), Allowed);
                return type.Assembly == typeof(BaseMessage).Assembly || type.IsPrimitive
                    || type == typeof(string) || type == typeof(DateTime) || type == typeof(object);
            }
        }
    }
}
