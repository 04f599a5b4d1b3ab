/*
 * Connects to a named pipe on the local machine from a background thread and, once connected,
 * starts a second background thread running ReadThread. Open runs the base Open first and then
 * starts the connect thread, so it returns before any connection exists. The stream lives in
 * _PipeStream and is rebuilt from _Pipename whenever it must be replaced.
 */
using System.IO.Pipes;
using System.Threading;
using System.Diagnostics;
using System.IO;


namespace ApplicationSuiteLibrary
{
	public class PipeClientCommunicationsChannel : PipeCommunicationsChannel
	{
		private Thread _ClientThread;
        private string _Pipename;

		public PipeClientCommunicationsChannel()
		{
            _Pipename = "Named_Pipe_Client";
			_PipeStream = new NamedPipeClientStream(".", "Named_Pipe_Client", PipeDirection.InOut, PipeOptions.Asynchronous);
			// The parameterless form uses one fixed name for both the pipe and Handle, and Handle
			// also labels the threads.
			Handle = "Named_Pipe_Client";
		}

        public PipeClientCommunicationsChannel(string pipeName)
        {
            _Pipename = pipeName;
            _PipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
            Handle = pipeName;
        }

        public PipeClientCommunicationsChannel(string pipeName, string handle)
		{
            _Pipename = pipeName;
			_PipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
			Handle = handle;
		}

        public PipeClientCommunicationsChannel(string pipeName, iMessageHeader mh)
            : base(mh, pipeName)
        {
            _Pipename = pipeName;
            _PipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        }

        public PipeClientCommunicationsChannel(string pipeName, string handle, iMessageHeader mh)
            : base(mh,handle)
        {
            _Pipename = pipeName;
            _PipeStream = new NamedPipeClientStream(".", pipeName, PipeDirection.InOut, PipeOptions.Asynchronous);
        }

		public override bool Open(params object[] openParemeters)
		{
			bool retval = base.Open(openParemeters);
			_ClientThread = new Thread(new ThreadStart(ClientThread));
			_ClientThread.IsBackground = true;
			_ClientThread.Name = string.Format("Named Pipe Client Thread - {0}",Handle);
			_ClientThread.Start();
			return retval;
		}

		private void ClientThread()
		{
			NamedPipeClientStream clientStream = _PipeStream as NamedPipeClientStream;

			while (true)
			{
				try
				{
					Debug.WriteLine("Client trying to connect");
		            // A stream that is already connected is closed and replaced by a new one
		            // before connecting.
		            if (clientStream.IsConnected)
		            {
                        clientStream.Close();
                        _PipeStream = null;
                        _PipeStream = new NamedPipeClientStream(".", _Pipename, PipeDirection.InOut, PipeOptions.Asynchronous);
                        clientStream = _PipeStream as NamedPipeClientStream;
		            }
                    // Connect with no timeout blocks until a server is listening on the pipe.
                    clientStream.Connect();
					Debug.WriteLine("Client connected to server");
                    Thread threadReadThread = new Thread(new ThreadStart(ReadThread)) { Name = string.Format("Named Pipe Client Read Thread - {0}",Handle), IsBackground = true };
					threadReadThread.Start();
				}
				catch (IOException)
				{
                    // An IOException discards the stream and retries with a fresh one; other
                    // exceptions are not caught here.
                    _PipeStream.Dispose();
                    _PipeStream = null;
                    _PipeStream = new NamedPipeClientStream(".", _Pipename, PipeDirection.InOut, PipeOptions.Asynchronous);
                    clientStream = _PipeStream as NamedPipeClientStream; 
					continue;
				}
                // The thread ends after one successful connection has started its read thread.
                break;
			}
		}

	}
}
