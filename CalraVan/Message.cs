using System.Threading;
using ApplicationSuiteLibrary;
using CalraVan.Messages;

namespace CalraVan
{
    /// <summary>
    /// Waits for a DC message on a queue.
    /// </summary>
    public static class Message
    {
        /// <summary>
        /// Returns the first message with the given id and direction that the queue decodes from
        /// now on; throws MessageTimeOutException when none comes within timeout milliseconds.
        /// </summary>
        public static iBaseMessage WaitFor(uint id, MessageDirection direction, DC_ManagerQueue queue, int timeout = 5000)
        {
            iBaseMessage found = null;
            ManualResetEvent received = new ManualResetEvent(false);
            MessageQueue.MessageHanderEvent handler = delegate(object sender, iBaseMessage msg)
            {
                Common.BaseMessage message = msg as Common.BaseMessage;
                if (message != null && message.Id == id && message.MessageFlag.MessageDirection == direction && found == null)
                {
                    found = message;
                    received.Set();
                }
            };

            queue.MessageEventHandler += handler;
            try
            {
                if (!received.WaitOne(timeout))
                {
                    throw new MessageTimeOutException(string.Format("No message {0} within {1} ms", id, timeout));
                }
            }
            finally
            {
                queue.MessageEventHandler -= handler;
            }
            return found;
        }
    }
}
