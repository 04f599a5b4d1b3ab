/*
 * Holds the state handed to one socket worker thread: the BasicSocket and Socket, a generated
 * thread name, a close flag, an index, and separate read and write queues, each paired with its
 * own lock object and QueuedWaitHandle. The class only stores and exposes these; pairing each
 * queue with its lock and handle is left to the code that uses the properties.
 */
using System;
using System.Net.Sockets;
using System.Collections;

namespace ApplicationSuiteLibrary
{
    public class SocketThreadParameters
    {
        // reference to socket and unique separate thread
        private BasicSocket m_BasicSocket;
        private Socket m_Socket;
        private string m_ThreadName;

        // unique separate thread related members
        private QueuedWaitHandle m_ReadEventWaitHandle = new QueuedWaitHandle();
        private QueuedWaitHandle m_WriteEventWaitHandle = new QueuedWaitHandle();
        private object m_ReadSyncObject = new Object();
        private object m_WriteSyncObject = new Object();
        private Queue m_ReadQueue = new Queue();
        private Queue m_WriteQueue = new Queue();

        // thread control flag
        private volatile Int32 m_Close = 0;
        /// <summary>
        /// Stays -1 until a caller assigns Index.
        /// </summary>
        private int m_Index = -1;

        // static member to count number of objects created for unique naming
        private static int m_Count = 0;

        public SocketThreadParameters(BasicSocket bs, Socket socket)
        {
            m_BasicSocket = bs;
            m_Socket = socket;

            // increment count
            m_Count++;
        }

        /// <summary>
        /// Leaves the socket fields null.
        /// </summary>
        private SocketThreadParameters()
        {
            // increment count
            m_Count++;
        }

        public int Index
        {
            get { return m_Index; }
            set { m_Index = value; }
        }

        public string ThreadName
        {
            get
            {
                return m_ThreadName;
            }
            set
            {
                // For example, "Reader" with a count of 7 gives "Reader007"; counts above 999 keep
                // all their digits.
                m_ThreadName = value + m_Count.ToString("0##");
            }
        }

        public int Close
        {
            get { return m_Close; }
            set { m_Close = value; }
        }

        public BasicSocket GetBasicSocket
        {
            get { return m_BasicSocket; }
        }

        public Socket GetSocket
        {
            get { return m_Socket; }
        }

        public QueuedWaitHandle ReadEventWaitHandle
        {
            get { return m_ReadEventWaitHandle; }
        }

        public QueuedWaitHandle WriteEventWaitHandle
        {
            get { return m_WriteEventWaitHandle; }
        }

        public object ReadSyncObject
        {
            get { return m_ReadSyncObject; }
        }

        public object WriteSyncObject
        {
            get { return m_WriteSyncObject; }
        }

        public Queue ReadQueue
        {
            get { return m_ReadQueue; }
        }

        public Queue WriteQueue
        {
            get { return m_WriteQueue; }
        }
    }
}
