/*
 * Base for socket channels that wraps a BasicSocket and a SocketThreadParameters connection,
 * exchanging data through the connection's locked read and write queues. Outgoing bytes from Write
 * or the write-queue handler are enqueued under WriteSyncObject, and WriteEventWaitHandle is
 * signalled. Incoming bytes are taken from ReadQueue by SocketReadQueueThread, which a subclass
 * starts once Connection is set, passed to the read message queue when it has a header, and raised
 * as raw read events. Read and write failures that BasicSocket reports are forwarded to the
 * channel's error reporting.
 */
using System;
using System.Threading;
using System.Net.Sockets;
using System.Net;
using System.Diagnostics;
using System.Text;

namespace ApplicationSuiteLibrary
{
	public abstract class SocketCommunicationChannel : CommunicationChannel
	{
		protected Thread _ConnectionReadThread;

		private BasicSocket _Socket = null;
		public BasicSocket Socket { get { return _Socket; } set { _Socket = value; } }
		/// <summary>
		/// Port, IPv4Address and LogQueue all delegate to Socket, so they need Socket set, which
		/// every constructor does first.
		/// </summary>
		public override StringQueue LogQueue { get { return Socket.LogQueue; } set { Socket.LogQueue = value; } }
		private SocketThreadParameters _Connection = null;
		public SocketThreadParameters Connection { get { return _Connection; } set { _Connection = value; } }

		public int Port { get { return Socket.Port; } set { Socket.Port = value; } }
		public string IPv4Address { get { return Socket.HostName; } set { Socket.HostName = value; } }

		/// <summary>
		/// ASCII encoder used by Write(string); characters outside ASCII are encoded as '?'.
		/// </summary>
		ASCIIEncoding _Encoding = new ASCIIEncoding();

		public SocketCommunicationChannel()
		{
			// Every constructor except the header-only one subscribes the same seven BasicSocket
			// events.
			this.Socket = new BasicSocket();
			this.Socket.ReadThreadEvent += new BasicSocket.ReadThreadEventDelegate(Socket_ReadThreadEvent);
			this.Socket.WriteThreadEvent += new BasicSocket.WriteThreadEventDelegate(Socket_WriteThreadEvent);
			this.Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
			this.Socket.CloseEvent += new BasicSocket.CloseEventDelegate(Socket_CloseEvent);
			this.Socket.ConnectEvent += new BasicSocket.ConnectEventDelegate(Socket_ConnectEvent);
			this.Socket.ReadFailureEvent += new BasicSocket.FailureEventDelegate(Socket_ReadFailureEvent);
			this.Socket.WriteFailureEvent += new BasicSocket.FailureEventDelegate(Socket_WriteFailureEvent);
		}

		public SocketCommunicationChannel(int port)
			: base(null, port.ToString())
		{
			this.Socket = new BasicSocket();
			this.Socket.ReadThreadEvent += new BasicSocket.ReadThreadEventDelegate(Socket_ReadThreadEvent);
			this.Socket.WriteThreadEvent += new BasicSocket.WriteThreadEventDelegate(Socket_WriteThreadEvent);
			this.Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
			this.Socket.CloseEvent += new BasicSocket.CloseEventDelegate(Socket_CloseEvent);
			this.Socket.ConnectEvent += new BasicSocket.ConnectEventDelegate(Socket_ConnectEvent);
			this.Socket.ReadFailureEvent += new BasicSocket.FailureEventDelegate(Socket_ReadFailureEvent);
			this.Socket.WriteFailureEvent += new BasicSocket.FailureEventDelegate(Socket_WriteFailureEvent);
		}

		public SocketCommunicationChannel(string address, int port)
			: base(null, string.Format("{0}:{1}",address,port))
		{
			this.Socket = new BasicSocket();
			this.Socket.ReadThreadEvent += new BasicSocket.ReadThreadEventDelegate(Socket_ReadThreadEvent);
			this.Socket.WriteThreadEvent += new BasicSocket.WriteThreadEventDelegate(Socket_WriteThreadEvent);
			this.Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
			this.Socket.CloseEvent += new BasicSocket.CloseEventDelegate(Socket_CloseEvent);
			this.Socket.ConnectEvent += new BasicSocket.ConnectEventDelegate(Socket_ConnectEvent);
			this.Socket.ReadFailureEvent += new BasicSocket.FailureEventDelegate(Socket_ReadFailureEvent);
			this.Socket.WriteFailureEvent += new BasicSocket.FailureEventDelegate(Socket_WriteFailureEvent);
		}

		public SocketCommunicationChannel(iMessageHeader mh, int port)
			: base(mh, string.Format("{0}:{1}", Dns.GetHostName(), port))
		{
			this.Socket = new BasicSocket();
			// The socket gets a new instance of the header's runtime type, not mh itself, so that
			// type needs a public parameterless constructor and none of mh's field values carry
			// over.
			this.Socket._MessageHeader = (iMessageHeader)Activator.CreateInstance(mh.GetType());
			this.Socket.ReadThreadEvent += new BasicSocket.ReadThreadEventDelegate(Socket_ReadThreadEvent);
			this.Socket.WriteThreadEvent += new BasicSocket.WriteThreadEventDelegate(Socket_WriteThreadEvent);
			this.Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
			this.Socket.CloseEvent += new BasicSocket.CloseEventDelegate(Socket_CloseEvent);
			this.Socket.ConnectEvent += new BasicSocket.ConnectEventDelegate(Socket_ConnectEvent);
			this.Socket.ReadFailureEvent += new BasicSocket.FailureEventDelegate(Socket_ReadFailureEvent);
			this.Socket.WriteFailureEvent += new BasicSocket.FailureEventDelegate(Socket_WriteFailureEvent);
		}
		
		public SocketCommunicationChannel(iMessageHeader mh, string address, int port)
			: base(mh, string.Format("{0}:{1}",address,port))
		{
			this.Socket = new BasicSocket();
			this.Socket._MessageHeader = (iMessageHeader)Activator.CreateInstance(mh.GetType());
			this.Socket.ReadThreadEvent += new BasicSocket.ReadThreadEventDelegate(Socket_ReadThreadEvent);
			this.Socket.WriteThreadEvent += new BasicSocket.WriteThreadEventDelegate(Socket_WriteThreadEvent);
			this.Socket.ListenEvent += new BasicSocket.ListenEventDelegate(Socket_ListenEvent);
			this.Socket.CloseEvent += new BasicSocket.CloseEventDelegate(Socket_CloseEvent);
			this.Socket.ConnectEvent += new BasicSocket.ConnectEventDelegate(Socket_ConnectEvent);
			this.Socket.ReadFailureEvent += new BasicSocket.FailureEventDelegate(Socket_ReadFailureEvent);
			this.Socket.WriteFailureEvent += new BasicSocket.FailureEventDelegate(Socket_WriteFailureEvent);
		}


		public SocketCommunicationChannel(iMessageHeader header)
			: base(header)
		{
			// No BasicSocket events are subscribed here, so its failure and write events reach no
			// handler of this channel.
			Socket = new BasicSocket();
		}

		public override bool Open(params object[] openParemeters)
		{
			
			return base.Open(openParemeters);
		}

		void Socket_ListenEvent(SocketThreadParameters arg)
		{
			
		}

		public override bool Close()
		{
			// Closes the connection and the listener before the base channel, and always reports
			// true.
			BasicSocket.Close(Connection);
			Socket.CloseListener();
			base.Close();
			return true;
		}

		void Socket_WriteFailureEvent(SocketThreadParameters arg, Exception e)
		{
			WriteExceptionError(e, arg);
		}

		void Socket_ReadFailureEvent(SocketThreadParameters arg, Exception e)
		{
			ReadExceptionError(e, arg);
		}

		void Socket_ConnectEvent(SocketThreadParameters arg)
		{
			
		}

		void Socket_CloseEvent(SocketThreadParameters arg)
		{

		}

		void Socket_ReadThreadEvent(SocketThreadParameters arg, byte[] data)
		{
			// Raw read events are not raised here; SocketReadQueueThread raises them after taking
			// data off ReadQueue.
			Debug.Print("Disabled: Calling CallReadRawMessageHandler(this, data);");
		}

		void Socket_WriteThreadEvent(SocketThreadParameters arg, byte[] data)
		{
			Debug.Print("Calling CallWriteRawMessageHandler(this, data);");
			CallWriteRawMessageHandler(this, data);
		}

		public override void ReadMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg)
		{

		}

		public override void ReadMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm)
		{

		}

		public override void WriteMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg)
		{
			SocketThreadParameters arg = null;
			try
			{
				// The sender's own Connection is used, not this channel's. A sender that is not a
				// socket channel, or that has no connection, throws, and the error is reported
				// through WriteExceptionError, with arg possibly null.
				SocketCommunicationChannel socketChannel = sender as SocketCommunicationChannel;
				arg = socketChannel.Connection;

				lock (arg.WriteSyncObject)
				{
					arg.WriteQueue.Enqueue(msg);
					arg.WriteEventWaitHandle.Set();
				}
			}
			catch (Exception ex)
			{
				WriteExceptionError(ex, arg);
			}
		}

		public override void WriteMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm)
		{

		}

		protected void SocketReadQueueThread(SocketThreadParameters arg)
		{
			try
			{
				// Each signal of ReadEventWaitHandle takes at most one entry off ReadQueue. The
				// loop ends only when an exception escapes, and that exception is reported through
				// ReadExceptionError.
				while(arg.ReadEventWaitHandle.WaitOne())
				{
					byte[] data = null;
					if (arg.ReadQueue.Count > 0)
					{			
						lock( arg.ReadSyncObject)
						{
							data = arg.ReadQueue.Dequeue() as byte[];
						}
						// Data is queued for message parsing only when a read message queue with a
						// header exists, but the raw handler below is called either way.
						if (_ReadMessageQueue != null && _ReadMessageQueue.MessageHeader != null)  
						{
							_ReadMessageQueue.QueueMessage(data);
						}
					}
					if (data != null)
					{
						CallReadRawMessageHandler(this, data);
					}
				}
			}
			catch (Exception ex)
			{
				ReadExceptionError(ex, arg);
			}
		}

		public override int Write(byte[] data)
		{
			// Returns the number of bytes queued, not sent, and 0 when there is no connection.
			int numBytes = 0;

			if (Connection != null)
			{
				lock (Connection.WriteSyncObject)
				{
					Debug.Print("Queueing Message: {0} Bytes", data.Length);
					Connection.WriteQueue.Enqueue(data);
				}
				// Signalled after leaving the lock, whereas the raw write handler signals inside
				// it.
				Connection.WriteEventWaitHandle.Set();
				numBytes = data.Length;
			}

			return numBytes;
		}


		public virtual int Write(string xml)
		{
			// Frames the text as a 4-byte length prefix followed by the ASCII bytes. For "<a/>",
			// this gives an 8-byte buffer with the length after Function.SwapBytes in bytes 0 to 3
			// and the text in bytes 4 to 7.
			byte[] stringArray = _Encoding.GetBytes(xml);
			byte[] data = new byte[stringArray.Length + 4];
			System.Buffer.BlockCopy(BitConverter.GetBytes(Function.SwapBytes(stringArray.Length)), 0, data, 0, 4);
			System.Buffer.BlockCopy(stringArray, 0, data, 4, stringArray.Length);
			return Write(data);
		}

	}
}
