/*
 * Bundles per-socket state for worker threads: the Socket and its BasicSocket, separate read and
 * write queues, a lock object and a QueuedWaitHandle for each direction, a close flag and an
 * index. The non-generic Queue is not thread-safe by itself, and keeping separate lock objects
 * lets the read side and the write side be locked independently.
 */
using System;
using System.Collections;
using System.Net.Sockets;

namespace Common
{
    public class SocketThreadParameters
    {
        /// <summary>
        /// Static, so one count is shared by every instance; both constructors increment it and
        /// nothing decrements it.
        /// </summary>
        private static int m_Count = 0;
        private BasicSocket m_BasicSocket = null;
        private Socket m_Socket = null;
        private string m_ThreadName = null;
        private QueuedWaitHandle m_ReadEventWaitHandle = new QueuedWaitHandle();
        private QueuedWaitHandle m_WriteEventWaitHandle = new QueuedWaitHandle();
        private object m_ReadSyncObject = new object();
        private object m_WriteSyncObject = new object();
        private Queue m_ReadQueue = new Queue();
        private Queue m_WriteQueue = new Queue();
        /// <summary>
        /// Volatile, so a value written on one thread is seen by other threads reading Close.
        /// </summary>
        private volatile int m_Close = 0; 
        /// <summary>
        /// Stays -1 until a caller assigns Index.
        /// </summary>
        private int m_Index = -1; 

        //************************************************************************************************
        //***************************************  Functions  ********************************************
        //************************************************************************************************
        public SocketThreadParameters(BasicSocket bs, Socket socket)
        {
            m_BasicSocket = bs;
            m_Socket = socket;
            m_Count++;
        }

        /// <summary>
        /// Bumps the shared count but leaves the socket references null.
        /// </summary>
        private SocketThreadParameters()
        {
            m_Count++;
        }        

        //************************************************************************************************
        //***************************************  Access  ***********************************************
        //************************************************************************************************
        public int Index { get { return m_Index; } set { m_Index = value; } }
        /// <summary>
        /// The suffix is the shared count when the setter runs, not when this instance was created:
        /// setting "Reader" while m_Count is 7 stores "Reader007", and 1234 gives "Reader1234".
        /// </summary>
        public string ThreadName { get { return m_ThreadName; } set { m_ThreadName = value + m_Count.ToString("0##"); } }        
        public int Close { get { return m_Close; } set { m_Close = value; } }
        public BasicSocket GetBasicSocket { get { return m_BasicSocket; } }
        public Socket GetSocket { get { return m_Socket; } }
        public QueuedWaitHandle ReadEventWaitHandle { get { return m_ReadEventWaitHandle; } }
        public QueuedWaitHandle WriteEventWaitHandle { get { return m_WriteEventWaitHandle; } }
        public object ReadSyncObject { get { return m_ReadSyncObject; } }
        public object WriteSyncObject { get { return m_WriteSyncObject; } }
        public Queue ReadQueue { get { return m_ReadQueue; } }
        public Queue WriteQueue { get { return m_WriteQueue; } }
    }
}
