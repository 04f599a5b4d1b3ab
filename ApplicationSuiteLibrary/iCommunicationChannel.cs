using System;
using System.IO.Ports;

namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Interface that defines the required methods for communication channel to pass messages into and out of this
	///  system.
	/// 
	/// The communication channel class performs the following functions:
	///     Open a channel until closed (for serial port 232, USB, file, etc)
	///     Write a stream of bytes (or an iBaseMessage)
	///     Use threaded message handlers for read/write events
	///     Serialize/deserialize iBaseMessage objects
	/// </summary>
	public interface iCommunicationChannel
	{
		event ExceptionErrorHandler OpenError;
		event ExceptionErrorHandler ReadError;
		event ExceptionErrorHandler WriteError;
		event ChannelRawMessageHanderEvent ReadRawMessageHandler;
		event ChannelRawMessageHanderEvent WriteRawMessageHandler;
		event ChannelMessageHanderEvent ReadMessageHandler;
		event ChannelMessageHanderEvent WriteMessageHandler;

		/// <summary>
		/// The parameters are untyped and their meaning depends on the implementation.
		/// </summary>
		bool Open( params object[] openParameters );
		bool Close();

		int Write( byte[] writeData );
		int Write( iBaseMessage bm );

		StringQueue LogQueue
		{
			get; set;
		}

		String Handle
		{
			get;
			set;
		}

		String Name
		{
			get;
			set;
		}

		/// <summary>
		/// These handlers come in pairs, one taking object and one taking iCommunicationChannel, so
		/// a queue can raise them with either sender type.
		/// </summary>
		void ReadMessageQueue_RawMessageEventHandler( object sender, byte[] msg );
		void ReadMessageQueue_MessageEventHandler( object sender, iBaseMessage bm );
		void WriteMessageQueue_RawMessageEventHandler( object sender, byte[] msg );
		void WriteMessageQueue_MessageEventHandler( object sender, iBaseMessage bm );
		void ReadMessageQueue_RawMessageEventHandler( iCommunicationChannel sender, byte[] msg );
		void ReadMessageQueue_MessageEventHandler( iCommunicationChannel sender, iBaseMessage bm );
		void WriteMessageQueue_RawMessageEventHandler( iCommunicationChannel sender, byte[] msg );
		void WriteMessageQueue_MessageEventHandler( iCommunicationChannel sender, iBaseMessage bm );

		/// <summary>
		/// The Call methods raise the matching events from outside the channel.
		/// </summary>
		void CallReadRawMessageHandler( iCommunicationChannel cc, byte[] data );
		void CallWriteRawMessageHandler( iCommunicationChannel cc, byte[] data );
		void CallReadMessageHandler( iCommunicationChannel cc, iBaseMessage bm );
		void CallWriteMessageHandler( iCommunicationChannel cc, iBaseMessage bm );

		void OpenExceptionError( Exception e, object obj );
		void ReadExceptionError( Exception e, object obj );
		void WriteExceptionError( Exception e, object obj );

		/// <summary>
		/// Waits up to timeout milliseconds, 3000 by default, for a message with the given id. The
		/// type and queue arguments narrow the search.
		/// </summary>
		iBaseMessage WaitForMessage( uint id, int timeout = 3000, Type type = null, int queue = 0 );
	}
}
