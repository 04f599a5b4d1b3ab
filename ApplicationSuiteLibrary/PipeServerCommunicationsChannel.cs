/*
 * Serves one client over a named pipe. Open starts a background server thread that blocks until a
 * client connects, raises PipeConnectedEventHandler, starts ReadThread on another background
 * thread, and then exits. If the wait throws an IOException, the stream is disposed, recreated
 * under the same name, and the wait repeats. The constructors, Open and the server thread all
 * assign the shared _PipeStream field. Defining DEBUG here keeps the Debug.WriteLine calls
 * compiled into every build of this file.
 */
#define DEBUG
using System;
using System.Diagnostics;
using System.IO;
using System.IO.Pipes;
using System.Threading;

namespace ApplicationSuiteLibrary
{
	public class PipeServerCommunicationsChannel : PipeCommunicationsChannel
	{
		Thread _ServerThread;
		public event PipeConnectedEvent PipeConnectedEventHandler;
		public String _PipeName;
		public delegate void PipeConnectedEvent( PipeServerCommunicationsChannel sender );
		/// <summary>
		/// ServerThread replaces the stream after an IOException, so a reference taken earlier may
		/// point to a disposed stream.
		/// </summary>
		public PipeStream PipeStream
		{
			get { return _PipeStream; }
		}

		public PipeServerCommunicationsChannel()
		{
			_PipeName = "Named_Pipe_Server";
			// Allows one instance of this pipe name at a time and uses byte mode with asynchronous
			// I/O.
			_PipeStream = new NamedPipeServerStream( _PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
			Handle = _PipeName;
		}

		public PipeServerCommunicationsChannel( String pipeName )
			: base( pipeName )
		{
			_PipeName = pipeName;
			_PipeStream = new NamedPipeServerStream( pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
			Handle = pipeName;
		}

		public PipeServerCommunicationsChannel( String pipeName, String handle )
		{
			_PipeName = pipeName;
			_PipeStream = new NamedPipeServerStream( pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
			Handle = handle;
		}

		public PipeServerCommunicationsChannel( String pipeName, iMessageHeader mh )
			: base( mh, pipeName )
		{
			_PipeName = pipeName;
			_PipeStream = new NamedPipeServerStream( pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
		}

		public PipeServerCommunicationsChannel( String pipeName, String handle, iMessageHeader mh )
			: base( mh, handle )
		{
			_PipeName = pipeName;
			_PipeStream = new NamedPipeServerStream( pipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
		}

		void ServerThread()
		{
			Debug.WriteLine( "Server waiting for connection" );

			NamedPipeServerStream ns = _PipeStream as NamedPipeServerStream;

			while( true )
			{
				try
				{
					// Blocks until a client connects. The handler runs on this thread before
					// reading starts, so a slow handler delays the first read.
					ns.WaitForConnection();

					if( PipeConnectedEventHandler != null )
					{
						PipeConnectedEventHandler( this );
					}

					Debug.WriteLine( "Server has connection, starting the read thread" );

					Thread t = new Thread( ReadThread );
					t.Name = String.Format( "Named Pipe Server Read Thread - {0}", Handle );
					t.IsBackground = true;
					t.Start();
				}
				catch( IOException )
				{
					// Only one instance per name is allowed, so the broken stream is disposed
					// before a replacement with the same name is created.
					if( _PipeStream != null )
					{
						_PipeStream.Dispose();
					}

					_PipeStream = null;
					_PipeStream = new NamedPipeServerStream( _PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
					ns = _PipeStream as NamedPipeServerStream;
					continue;
				}

				// After one successful connection the loop ends, and no further client is accepted
				// until Open runs again.
				return;
			}
		}

		public override bool Open( params object[] openParemeters )
		{
			// The base result is what Open returns, whatever later happens on the server thread.
			bool ret = base.Open( openParemeters );

			// ServerThread casts this field and waits on it, so the field must hold a stream
			// before the thread starts.
			if( _PipeStream == null )
			{
				_PipeStream = new NamedPipeServerStream( _PipeName, PipeDirection.InOut, 1, PipeTransmissionMode.Byte, PipeOptions.Asynchronous );
			}

			_ServerThread = new Thread( ServerThread );
			_ServerThread.IsBackground = true;
			_ServerThread.Name = String.Format( "Named Pipe Server Thread - {0}", Handle );
			_ServerThread.Start();

			return ret;
		}
	}
}
