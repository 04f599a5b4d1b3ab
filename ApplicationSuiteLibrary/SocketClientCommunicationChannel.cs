/*
 * Client socket channel that connects through the inherited BasicSocket, starts a background
 * thread draining the connection's read queue, and then runs the base Open.
 */
using System;

namespace ApplicationSuiteLibrary
{
	public class SocketClientCommunicationChannel : SocketCommunicationChannel
	{
		public SocketClientCommunicationChannel()
			: base()
		{

		}

		/// <summary>
		/// Uses this machine's host name as the address to connect to.
		/// </summary>
		public SocketClientCommunicationChannel(iMessageHeader mh, int port)
			: base(mh, System.Net.Dns.GetHostName(), port)
		{
			IPv4Address = System.Net.Dns.GetHostName();
			Port = port;
		}
		public SocketClientCommunicationChannel(string ipv4, int port)
			: base(ipv4, port)
		{
			IPv4Address = ipv4;
			Port = port;
		}

		public SocketClientCommunicationChannel(iMessageHeader mh, string ipv4, int port)
			: base(mh, ipv4, port)
		{
			IPv4Address = ipv4;
			Port = port;
		}

		/// <summary>
		/// Takes no arguments to use the configured address and port, or a (string host, int port)
		/// pair. Errors go to OpenExceptionError, and the method returns false when no connection
		/// was made.
		/// </summary>
		public override bool Open(params object[] openParemeters)
		{
			bool retval = true;
			try
			{
				if (openParemeters == null || openParemeters.Length == 0)
				{
					Connection = Socket.Connect(IPv4Address, Port);
				}
				else if (openParemeters.Length == 2)
				{
					// A wrong argument type makes these casts throw, which is caught below and
					// reported like any other error.
					Connection = Socket.Connect((string)openParemeters[0], (int)openParemeters[1]);
				}
				else
				{
					throw new Exception("Invalid number of Socket Client Open Parameters");
				}

				// The read thread starts only when Connect returned a connection, and Open still
				// reports false when Connection is null.
				if (Connection != null)
				{
					_ConnectionReadThread = new System.Threading.Thread(() => SocketReadQueueThread(Connection));
					_ConnectionReadThread.Name = "Socket Client Dequeue Read Thread";
					_ConnectionReadThread.IsBackground = true;
					_ConnectionReadThread.Start();
				}

                base.Open(openParemeters);
			}
			catch (Exception ex)
			{
				OpenExceptionError(ex, null);
				retval = false;
			}
			return retval && Connection != null;
		}
	}
}
