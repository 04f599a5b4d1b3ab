using System;
using System.Threading;

namespace ApplicationSuiteLibrary
{
	/// <summary>
	/// Watches a MessageQueue from its construction until Dispose for a message with the given id
	/// (and, when a type is given, of that type or a type derived from it). The latest match is
	/// kept in Message and MessageEvent is set.
	/// </summary>
	public class MessageMonitor : IDisposable
	{
		private MessageQueue _queue;
		private uint _id;
		private Type _type;
		private AutoResetEvent _messageEvent = new AutoResetEvent(false);

		public iBaseMessage Message { get; private set; }

		public WaitHandle MessageEvent
		{
			get { return _messageEvent; }
		}

		public MessageMonitor(uint id, Type type, MessageQueue queue)
		{
			_id = id;
			_type = type;
			_queue = queue;
			_queue.MessageEventHandler += Queue_MessageEventHandler;
		}

		private void Queue_MessageEventHandler(object sender, iBaseMessage msg)
		{
			if ((msg != null) && (msg.Id == _id) && ((_type == null) || _type.IsInstanceOfType(msg)))
			{
				Message = msg;
				_messageEvent.Set();
			}
		}

		public void Dispose()
		{
			_queue.MessageEventHandler -= Queue_MessageEventHandler;
		}
	}
}
