/*
 * A Queue<string> with its own background thread that delivers each queued message to
 * MessageEventHandler. Producers call QueueMessage, which enqueues under _lock and signals
 * _messageEvent. The thread then wakes and takes messages one at a time until MessageCount reads
 * zero. KillQueues signals a single static event shared by every instance and ends all their
 * handler threads.
 */
using System;
using System.Collections.Generic;
using System.Threading;


namespace ApplicationSuiteLibrary
{
    public class StringQueue : Queue<string>
    {
        /// <summary>
        /// This is a ManualResetEvent and nothing in the class resets it, so after KillQueues,
        /// queues created later also stop at their first wait unless a message signal is already
        /// pending.
        /// </summary>
        private static ManualResetEvent _abortEvent = new ManualResetEvent(false);
        public delegate void MessageHanderEvent(object sender, string msg);
        public event MessageHanderEvent MessageEventHandler;

        /// <summary>
        /// AutoReset, so several QueueMessage calls made before the thread wakes fold into one
        /// signal. That is why the handler drains the queue in a loop rather than taking one
        /// message per wake.
        /// </summary>
        private AutoResetEvent _messageEvent = new AutoResetEvent(false);

        private object _lock = new object();

        private Thread _messageHandler;

        public StringQueue()
        {
            _messageHandler = new Thread(MessageHandler);
            _messageHandler.IsBackground = true;
            _messageHandler.Name = "StringQueue Thread";
            _messageHandler.Start();
        }
        public StringQueue(String name)
        {
            _messageHandler = new Thread(MessageHandler);
            _messageHandler.IsBackground = true;
            _messageHandler.Name = name + " Thread";
            _messageHandler.Start();
        }
        public int MessageCount
        {
            get
            {
                int messageCount = 0;
                lock (_lock)
                {
                   messageCount = Count;
                }
                return messageCount;
            }
        }
        public static void KillQueues()
        {
            _abortEvent.Set();
        }
        public String GetMessage()
        {
            String message = null;
            lock (_lock)
            {
                // Dequeue throws InvalidOperationException on an empty queue. The handler calls
                // this only after it has seen a positive count.
                message = Dequeue();
            }
            return message;
        }

        public int QueueMessage(String message)
        {
            int count = 0;
            // A null message is ignored and 0 is returned; otherwise the count returned includes
            // this message.
            if (message != null)
            {
                lock (_lock)
                {                
                    Enqueue(message);
                    count = Count;
                }
                _messageEvent.Set();
            }
            return count;            
        }
        public int QueueMessage(String format, params String[] data)
        {
            // Errors from String.Format, such as a bad format string, reach the caller and nothing
            // is queued.
            return QueueMessage(String.Format(format, data));
        }
        private void MessageHandler()
        {
            WaitHandle[] handles = new WaitHandle[2] { _messageEvent, _abortEvent };

            int signalledIndex = 0;

            // The loop ends when WaitAny returns 1, the abort event. WaitAny reports the lowest
            // signalled index, so a pending message signal is handled before the abort.
            while (signalledIndex == 0)
            {
                signalledIndex = WaitHandle.WaitAny(handles);

                if (signalledIndex == 0)
                {
                    int count = 0;

                    count = MessageCount;

                    while (count > 0)
                    {
                        String msg = GetMessage();
                        // Handlers run on the queue thread. With no subscriber, messages are still
                        // dequeued and dropped.
                        if (msg != null && MessageEventHandler != null)
                        {
                            MessageEventHandler.Invoke(this, msg);
                            // Sleep(0) gives up the rest of the time slice to other ready threads
                            // between messages.
                            Thread.Sleep(0);
                        }
                        count = MessageCount;
                    }
                }
            }
        }
    }
}
