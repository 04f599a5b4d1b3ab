/*
 * A counting signal in which each Set lets exactly one WaitOne through, even when the Sets come
 * before anyone waits. m_EventCount records the pending Sets, and the EventWaitHandle only wakes
 * threads that are blocked. Both are changed under m_SyncObject, so the count, not the event,
 * decides which caller goes on.
 */
using System;
using System.Threading;

namespace ApplicationSuiteLibrary
{
    public class QueuedWaitHandle 
    {
        private EventWaitHandle m_EventWaitHandle = null;
        private Object m_SyncObject = new Object();
        private Int32 m_EventCount = 0;
        private Boolean m_CreatedNew = false;

        public QueuedWaitHandle()
        {
            m_EventCount = 0;
            m_EventWaitHandle = new EventWaitHandle(false, EventResetMode.AutoReset);
        }
        /// <summary>
        /// Lets the caller pick a ManualReset event; the parameterless constructor uses AutoReset.
        /// </summary>
        public QueuedWaitHandle(EventResetMode resetMode)
        {
            m_EventCount = 0;
            m_EventWaitHandle = new EventWaitHandle(false, resetMode);
        }
        public bool CreatedNew
        {
            get
            {
                return m_CreatedNew;
            }
        }
        public Boolean Set()
        {
            Boolean retVal = true;
            lock (m_SyncObject)
            {
                // Only a Set that finds the count at zero signals the event; later ones only add
                // to it. For example, three Sets with no waiter leave a count of 3 and one signal.
                if (m_EventCount == 0)
                {
                    retVal = m_EventWaitHandle.Set();
                }
                m_EventCount++;

            }
            return retVal;
        }
        public Boolean WaitOne()
        {
            Boolean retVal = true;

            Boolean boWait = false;

            lock (m_SyncObject)
            {
                if (m_EventCount == 0)
                {
                    boWait = true;
                }
                else
                {
                    m_EventWaitHandle.Reset();
                    m_EventCount--;
                }
            }
            if (boWait)
            {
                // A woken thread goes back to waiting if it finds the count at zero, for example
                // after a caller on the non-blocking path has already taken the Set.
                while (true)
                {
                    retVal = m_EventWaitHandle.WaitOne();
                    // The wait happens unlocked; one Set is taken under the lock once the count is
                    // above zero, and the event stays signalled while Sets remain.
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
                            break;
                        }
                    }
                }
            }
            return retVal;
        }
    }
}
