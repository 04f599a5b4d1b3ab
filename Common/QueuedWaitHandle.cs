/*
 * Counting wake-up signal: Set records a pending signal and WaitOne consumes one. WaitOne returns
 * at once when a signal is pending and otherwise blocks on the inner event. The count lives under
 * one lock, so Sets made before any waiter are not lost; two Sets followed by two WaitOnes bring
 * the count back to 0 without either call blocking.
 */
using System;
using System.Threading;

namespace Common
{
    public class QueuedWaitHandle
    {
        private EventWaitHandle m_EventWaitHandle;
        private object m_SyncObject = new object();
        /// <summary>
        /// Number of Sets not yet consumed by a WaitOne; changed only under m_SyncObject.
        /// </summary>
        private int m_EventCount = 0;
        private Boolean m_CreatedNew = false;

        public QueuedWaitHandle()
        {
            m_EventCount = 0;
            m_EventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        }

        public QueuedWaitHandle(EventResetMode resetMode)
        {
            m_EventCount = 0;
            m_EventWaitHandle = new EventWaitHandle(false, resetMode);
        }

        public Boolean CreatedNew
        {
            get
            {
                return m_CreatedNew;
            }
        }

        /// <summary>
        /// Signals the event only when the count goes from 0 to 1; further Sets just add to the
        /// count. Returns the event's Set result in that case and true otherwise.
        /// </summary>
        public Boolean Set()
        {
            Boolean result = true;

            lock (m_SyncObject)
            {
                if (m_EventCount == 0)
                {
                    result = m_EventWaitHandle.Set();
                }
                m_EventCount++;
            }

            return result;
        }

        public Boolean WaitOne()
        {
            Boolean result = true;
            Boolean reset = false;

            lock (m_SyncObject)
            {
                if (m_EventCount == 0)
                {
                    reset = true;
                }
                else
                {
                    // Takes a pending signal without blocking; the reset clears the event left set
                    // by Set, so a blocked waiter is not woken for a signal this call already
                    // used.
                    m_EventWaitHandle.Reset();
                    m_EventCount--;
                }
            }

            while (reset)
            {
                result = m_EventWaitHandle.WaitOne();
                // Consumes the increment made by the Set that woke this waiter under the lock; if
                // another WaitOne already took it, this call waits again. The event stays
                // signalled while Sets remain.
                lock (m_SyncObject)
                {
                    if (m_EventCount > 0)
                    {
                        m_EventCount--;
                        if (m_EventCount > 0)
                        {
                            m_EventWaitHandle.Set();
                        }
                        else
                        {
                            m_EventWaitHandle.Reset();
                        }
                        reset = false;
                    }
                }
            }

            return result;
        }
    }
}
