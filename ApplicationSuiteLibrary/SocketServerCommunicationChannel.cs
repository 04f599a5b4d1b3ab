/*
 * The listening side of a socket channel. Every constructor subscribes Socket_ListenEvent to the
 * socket's ListenEvent. Open takes the port, and optionally the host, from its parameters or from
 * the socket's current settings, then opens the base channel and starts the listener. Each
 * connection the listener reports replaces Connection, closing the previous one, and gets its own
 * background thread running SocketReadQueueThread.
 */
using System;

using System.Net.Sockets;
using System.Threading;



namespace ApplicationSuiteLibrary
{
    public class SocketServerCommunicationChannel : SocketCommunicationChannel
    {
        public SocketServerCommunicationChannel()
        {
            Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
        }

        public SocketServerCommunicationChannel(int port)
            : base(port)
        {
            Port = port;
            Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
        }
        public SocketServerCommunicationChannel(iMessageHeader mh, int port)
            : base(mh, port)
        {
            Port = port;
            Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
        }
        public SocketServerCommunicationChannel(string ipv4Address, int port)
            : base(ipv4Address, port)
        {
            IPv4Address = ipv4Address;
            Port = port;
            Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
        }
        public SocketServerCommunicationChannel(iMessageHeader mh, string ipv4Address, int port)
            : base( mh, ipv4Address, port)
        {
            IPv4Address = ipv4Address;
            Port = port;
            Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
        }

        public override bool Open(params object[] parameters)
        {
            bool retVal = true;
            try
            {
                // With no parameters the socket's own settings are used, and these need a nonzero
                // Port or a HostName of at least 9 characters.
                if (parameters == null || parameters.Length == 0)
                {
                    if (Socket.Port == 0 && (Socket.HostName == null || Socket.HostName.Length < 9))
                    {
                        throw new Exception("Invalid number of parameters for serial port open");
                    }
                }
                if (parameters.Length == 1)
                {
                    // One parameter must be a boxed int port; two must be a string address
                    // followed by an int port. A wrong type throws InvalidCastException, which the
                    // catch below turns into a false return.
                    Socket.Port = (int)parameters[0];
                    Port = Socket.Port;
                }
                else if (parameters.Length == 2)
                {
                    IPv4Address = (string)parameters[0];
                    Port = (int)parameters[1];
                    Socket.Port = Port;
                    Socket.HostName = IPv4Address;
                }
                else if (parameters.Length != 0)
                {
                    throw new Exception("Invalid number of parameters for serial port open");
                }
                base.Open(parameters);
                // The listener is created after Port and HostName are written to the socket, so it
                // uses the values just set.
                Socket.CreateListener();
            }
            catch (Exception ex)
            {
                // On failure Connection is cleared; the socket and its event subscriptions stay, so
                // the same instance can be opened again.
                OpenExceptionError(ex, null);
                retVal = false;
                Connection = null;
            }
            if (retVal)
            {
                base.Open(parameters);
            }
            return retVal;
        }
        /// <summary>
        /// Called when the listener reports a connection; arg is that connection's parameters.
        /// </summary>
        private void Socket_ListenEvent(SocketThreadParameters arg)
        {
            if (Connection != null)
            {
                BasicSocket.Close(Connection);
            }
            // A new connection replaces the previous one, which is closed above.
            Connection = arg;

            // The lambda captures arg, so this thread keeps reading its own connection even after
            // a later connection replaces Connection.
            _ConnectionReadThread = new Thread(() => SocketReadQueueThread(arg));
            _ConnectionReadThread.Name = "Server Socket Dequeue Read Thread";
            // A background thread does not keep the process alive when the application exits.
            _ConnectionReadThread.IsBackground = true;

            _ConnectionReadThread.Start();
        }
    }
}
