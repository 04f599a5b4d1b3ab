/*
 * Waits for one received message that matches either a single id, optionally of a given class, or
 * any id from a list; both forms are also filtered by origin. A monitor subscribes to the queue's
 * MessageEventHandler when it is built and unsubscribes in Dispose, so it keeps matching until
 * disposed. A match is stored in Message and sets MessageEvent, an AutoResetEvent that releases
 * one waiter and then resets.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace System_GUI
{
    public class System_GUI_MessageMonitor : IDisposable
    {
        /// <summary>
        /// Kept so that Offer and Dispose use the same queue the constructor subscribed to.
        /// </summary>
        private MessageQueue _receiveQueue;
        private iBaseMessage _Message;
        public iBaseMessage Message
        {
            get { return _Message; }
            set { _Message = value; }
        }

        public AutoResetEvent MessageEvent = new AutoResetEvent(false);

        private uint _Id;
        private uint Id
        {
            get { return _Id; }
            set { _Id = value; }
        }

        private List<uint> _IdList;
        private List<uint> IdList
        {
            get { return _IdList; }
            set { _IdList = value; }
        }

        private Origin _Origin;

        private Origin Origin
        {
            get { return _Origin; }
            set { _Origin = value; }
        }

        private Type _Type;
        private Type Type
        {
            get { return _Type; }
            set { _Type = value; }
        }


        public System_GUI_MessageMonitor(uint id, Type type, Origin origin, MessageQueue receiveQueue)
        {
            _receiveQueue = receiveQueue;
            this.Id = id;
            this.Origin = origin;
            this.Type = type;
            this.IdList = null;
            this.Message = null;
            receiveQueue.MessageEventHandler += receiveQueue_MessageEventHandler;
        }

        public System_GUI_MessageMonitor(List<uint> idList, Origin origin, MessageQueue receiveQueue)
        {
            this.IdList = idList;
            _receiveQueue = receiveQueue;
            this.Origin = origin;
            this.Type = null;
            this.Message = null;
            receiveQueue.MessageEventHandler += receiveQueue_ListMessageEventHandler;
        }

        /// <summary>
        /// For a single-id match with Type set, the message's class chain is walked through
        /// BaseType. A message of Type or of any class derived from it matches; a chain that ends
        /// without reaching Type leaves t null and the message is dropped. With Type null, t stays
        /// the message's own class, so any class matches. Origin.ANY accepts every origin.
        /// </summary>
        private void receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            if ((msg != null)
                && (msg.Id == Id)
                && ((Origin == Origin.ANY) || (((BaseMessage)msg).Origin == Origin)))
            {
                Type t = msg.GetType();
                if (Type != null)
                {
                    while ((t != null) && (t != Type))
                    {
                        t = t.BaseType;
                    }
                }

                if (t != null)
                {
                    // A later match overwrites Message, so a waiter reads the most recent match.
                    Message = msg;
                    MessageEvent.Set();
                }
            }
        }

        /// <summary>
        /// List match: any id in IdList from the right origin, with no class check.
        /// </summary>
        private void receiveQueue_ListMessageEventHandler(object sender, iBaseMessage msg)
        {
            if ((msg != null)
                && IdList.Contains(msg.Id)
                && ((Origin == Origin.ANY) || (((BaseMessage)msg).Origin == Origin)))
            {
                Message = msg;
                MessageEvent.Set();
            }
        }

        /// <summary>
        /// A message received before the monitor was made, matched as if it came now.
        /// </summary>
        public void Offer(iBaseMessage msg)
        {
            // A null IdList marks a monitor built with the single-id constructor, so the handler
            // it subscribed is the one used here.
            if (IdList == null)
            {
                receiveQueue_MessageEventHandler(_receiveQueue, msg);
            }
            else
            {
                receiveQueue_ListMessageEventHandler(_receiveQueue, msg);
            }
        }
        #region IDisposable Members

        public void Dispose()
        {
            if (IdList == null)
            {
                _receiveQueue.MessageEventHandler -= receiveQueue_MessageEventHandler;
            }
            else
            {
                _receiveQueue.MessageEventHandler -= receiveQueue_ListMessageEventHandler;
            }
        }

        #endregion
    }
}
