using System;
using System.Collections.Generic;
using System.IO;

using ApplicationSuiteLibrary;
using System.Diagnostics;

namespace ApplicationSuiteLibrary {
    /// <summary>
    /// Base Communication Channel contains two message queues 
    /// for each instance one for writing and one for reading. 
    /// Compiled messages can be placed in the queues and they 
    /// are either processed or returned to the acknowledging 
    /// functions.
    /// </summary>
    public abstract class CommunicationChannel : iCommunicationChannel, IDisposable {
        #region Fields
        /// <summary>
        /// static list of communication channels
        /// </summary>
        static List<iCommunicationChannel> _ChannelList = new List<iCommunicationChannel>();
        /// <summary>
        /// list of communication channels
        /// </summary>
        public static List<iCommunicationChannel> ChannelList { 
            // This returns the shared list itself, not a copy; the class's own reads and writes
            // lock on this list.
            get { return _ChannelList; } 
        }
        /// <summary>
        /// message queue for reading (input) messages
        /// </summary>
        protected MessageQueue _ReadMessageQueue;
        /// <summary>
        /// message queue for writing (output) messages
        /// </summary>
        protected MessageQueue _WriteMessageQueue;
        /// <summary>
        /// the read message queue
        /// </summary>
        public MessageQueue ReadMessageQueue {
            get { return _ReadMessageQueue; }
            // The handlers on the old queue are removed first, so its events stop reaching this
            // channel. The new value must not be null, because handlers are attached to it without
            // a check. Unlike the constructors, this setter does not set the queue's Owner.
            set {
                if (_ReadMessageQueue != null) {
                    _ReadMessageQueue.RawMessageEventHandler -= new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
                    _ReadMessageQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);
                    _ReadMessageQueue = null;
                }

                _ReadMessageQueue = value;
                _ReadMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
                _ReadMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);
            }
        }
        /// <summary>
        /// the write message queue
        /// </summary>
        public MessageQueue WriteMessageQueue {
            get { return _WriteMessageQueue; }
            // Same swap rule as the read queue: the old queue is detached first, and the new value
            // must not be null.
            set {
                if (_WriteMessageQueue != null) {
                    _WriteMessageQueue.RawMessageEventHandler -= new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
                    _WriteMessageQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
                    _WriteMessageQueue = null;
                }

                _WriteMessageQueue = value;
                _WriteMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
                _WriteMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
            }
        }
        /// <summary>
        /// the name of the channel
        /// </summary>
        String name;
        /// <summary>
        /// the name of the channel
        /// </summary>
        public String Name {
            get { return this.name; }
            set { this.name = value; }
        }
        /// <summary>
        /// the log queue of the channel
        /// </summary>
        StringQueue log_queue;
        /// <summary>
        /// the log queue of the channel
        /// </summary>
        public virtual StringQueue LogQueue {
            get { return this.log_queue; }
            set { this.log_queue = value; }
        }
        /// <summary>
        /// the handle of the channel
        /// </summary>
        String handle;
        /// <summary>
        /// the handle of the channel
        /// </summary>
        public String Handle {
            get { return this.handle; }
            set { this.handle = value; }
        }
        #endregion
        #region Constructors
        /// <summary>
        /// Default constructor that creates MessageQueues
        /// </summary>
        public CommunicationChannel() {
            _ReadMessageQueue = new MessageQueue(null, String.Format("Read Message Queue: {0}", this.GetType().Name));
            _WriteMessageQueue = new MessageQueue(null, String.Format("Write Message Queue: {0}", this.GetType().Name));

            _ReadMessageQueue.Owner = this;
            _WriteMessageQueue.Owner = this;

            _ReadMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
            _ReadMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);

            _WriteMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
            _WriteMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
        }
        /// <summary>
        /// Parameterized constructor that creates and assigns MessageQueues to the read and 
        /// write queues allows the message queues to use specialized messages for ReceiveMessage 
        /// and TimeOut.
        /// </summary>
        /// <param name="messageHeader">iMessageHeader to be copied to create ReveiveMessage and TimeOut messages</param>
        public CommunicationChannel(iMessageHeader messageHeader) {
            iMessageHeader read_message_header = null;
            iMessageHeader write_message_header = null;

            if (messageHeader != null) {
                // The copies are new instances of the same runtime type, built with its
                // parameterless constructor, not copies of the header's contents. Each queue gets
                // its own instance, so the read and write queues never share one. If the header is
                // null, both queues are built with a null header, the same as in the default
                // constructor.
                read_message_header = Activator.CreateInstance(messageHeader.GetType()) as iMessageHeader;
                write_message_header = Activator.CreateInstance(messageHeader.GetType()) as iMessageHeader;
            }
            _ReadMessageQueue = new MessageQueue(read_message_header, String.Format("Read Message Queue: {0}", this.GetType().Name));
            _WriteMessageQueue = new MessageQueue(write_message_header, String.Format("Write Message Queue: {0}", this.GetType().Name));

            _ReadMessageQueue.Owner = this;
            _WriteMessageQueue.Owner = this;

            _ReadMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
            _ReadMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);

            _WriteMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
            _WriteMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
        }
        /// <summary>
        /// Parameterized constructor that creates and assigns MessageQueues to the read and 
        /// write queues allows the message queues to use specialized messages for ReceiveMessage 
        /// and TimeOut.
        /// </summary>
        /// <param name="messageHeader">iMessageHeader to be copied to create ReveiveMessage and TimeOut messages</param>
        /// <param name="handle">a string that identifies the instance of the Communication Object</param>
        public CommunicationChannel(iMessageHeader messageHeader, String handle) {
            iMessageHeader read_message_header = null;
            iMessageHeader write_message_header = null;

            if (messageHeader != null) {
                // These are fresh instances of the header's runtime type; the type needs a public
                // parameterless constructor for Activator.CreateInstance to succeed.
                read_message_header = Activator.CreateInstance(messageHeader.GetType()) as iMessageHeader;
                write_message_header = Activator.CreateInstance(messageHeader.GetType()) as iMessageHeader;
            }

            // Name and Handle start out equal, so FindChannel matches this channel by either one
            // until one of them is changed.
            this.Handle = handle;
            this.Name = handle;

            _ReadMessageQueue = new MessageQueue(read_message_header, String.Format("Read message queue: {0}", handle));
            _WriteMessageQueue = new MessageQueue(write_message_header, String.Format("Write message queue: {0}", handle));

            _ReadMessageQueue.Owner = this;
            _WriteMessageQueue.Owner = this;

            _ReadMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
            _ReadMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);

            _WriteMessageQueue.RawMessageEventHandler += new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
            _WriteMessageQueue.MessageEventHandler += new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
        }
        #endregion
        #region Public Methods
        /// <summary>
        /// Method called if there is an exception in the Open function
        /// </summary>
        public event ExceptionErrorHandler OpenError;
        /// <summary>
        /// Method called if there is an exception in the "ThreadReadMessage" function
        /// </summary>
        public event ExceptionErrorHandler ReadError;
        /// <summary>
        /// Method called if there is an exception in the "ThreadWriteMessage" function
        /// </summary>
        public event ExceptionErrorHandler WriteError;
        /// <summary>
        /// Write an iMessage object the write queue
        /// </summary>
        /// <param name="bm">An iBaseMessage that contains an iMessageHeader and an array of fields or field groups, additionally the 
        /// class supports the capability to include the raw bytes required for the binary command in the base command.</param>
        /// <returns>the result of queuing the message bytes</returns>
        public virtual int Write(iBaseMessage bm) {
            // The message is cast to iMessageHeader below, so bm must implement both interfaces or
            // the cast throws InvalidCastException.
            System.IO.MemoryStream ms = new System.IO.MemoryStream();
            // We must send an even number of bytes 
            int bytesLength = bm.MakeMessage(ms);
            //Get the message_body_length to be used in the handling of the odd-numbered bytes
            int message_body_length = bm.MessageBodyLength;
            //Get the write message length

            int write_message_length = ((iMessageHeader)bm).AdjustForOddBytes();

            // AdjustForOddBytes returns 0 when no padding is needed; otherwise it returns the
            // padded length. For example, a body length of 7 and an adjusted length of 8 append
            // one zero byte. If the adjusted length is not larger than the body length, the loop
            // adds nothing.
            if (write_message_length != 0) {
                //If we need to 'pad' the message then do the 'pad'
                int odd_bytes = write_message_length - message_body_length;
                for (int i = 0; i < odd_bytes; i++) {
                    //The added byte will be zero
                    ms.WriteByte((byte)0);
                }
            }
            // The padded bytes go through the virtual byte[] overload, so a subclass that
            // overrides Write(byte[]) also receives messages written this way.
            return Write(ms.ToArray());
        }
        /// <summary>
        /// Write a byte[] object to the write queue
        /// </summary>
        /// <param name="data">A byte array containing the bytes of the message to be written.</param>
        /// <returns>the result of queuing the message bytes, 0 if there is no write queue</returns>
        public virtual int Write(byte[] data) {
            // A null write queue leaves the count at 0.
            int write_count = 0;

            if (_WriteMessageQueue != null) {
                write_count = _WriteMessageQueue.QueueMessage(data);
            }

            return write_count;
        }
        /// <summary>
        /// method called to Open the CommunicationChannel
        /// </summary>
        public virtual bool Open(params object[] openParemeters) {
            _ReadMessageQueue.Reset();
            _WriteMessageQueue.Reset();

            // The Contains check keeps repeated Open calls from registering the same channel
            // twice. Both queues are reset before the channel becomes findable.
            lock (_ChannelList) {
                if (!_ChannelList.Contains(this)) {
                    _ChannelList.Add(this);
                }
            }
            return true;
        }
        /// <summary>
        /// Method called to close the CommunicationChannel instance
        /// </summary>
        /// <returns>true if CommunicationChannell close successfully or close was called a second time, false if not</returns>
        public virtual bool Close() {
            // Remove does nothing when the channel is not in the list, so a second Close still
            // returns true.
            lock (_ChannelList) {
                _ChannelList.Remove(this);
            }
            if (_ReadMessageQueue != null) {
                _ReadMessageQueue.Reset();
            }
            if (_WriteMessageQueue != null) {
                _WriteMessageQueue.Reset();
            }
            return true;
        }
        /// <summary>
        /// Passes the unprocessed bytes received by the channel on to the 
        /// functions watching the ReadRawMessageHandler.
        /// </summary>
        /// <param name="cc">CommunicationChannel object that received the raw data.</param>
        /// <param name="data">A byte array containing the bytes of the message to be read.</param>
        public void CallReadRawMessageHandler(iCommunicationChannel cc, byte[] data) {
            //Check if the ReadRawMessageHandler is assigned
            if (ReadRawMessageHandler != null) {
                // Debug.Print is compiled only into DEBUG builds, so this trace has no effect in
                // release.
                Debug.Print("CallingReadRawMessageHandler(cc, data)");

                // Call the functions that are watching the ReadRawMessageHandler        
                ReadRawMessageHandler(cc, data);
            }
        }
        public void CallWriteRawMessageHandler(iCommunicationChannel cc, byte[] data) {
            //Check if the WriteRawMessageHandler is assigned
            if (WriteRawMessageHandler != null) {
                // Call the functions that are watching the WriteRawMessageHandler        
                WriteRawMessageHandler(cc, data);
            }
        }
        public void CallReadMessageHandler(iCommunicationChannel cc, iBaseMessage bm) {
            //Check if the ReadMessageHandler is assigned
            if (ReadMessageHandler != null) {
                // Call the functions that are watching the ReadMessageHandler        
                ReadMessageHandler(cc, bm);
            }
        }
        public void CallWriteMessageHandler(iCommunicationChannel cc, iBaseMessage bm) {
            //Check if the WriteMessageHandler is assigned
            if (WriteMessageHandler != null) {
                // Call the functions that are watching the WriteMessageHandler        
                WriteMessageHandler(cc, bm);
            }
        }
        #endregion
        #region Message Queue Event Handlers
        public void ReadMessageQueue_RawMessageEventHandler(object sender, byte[] msg) {
            Debug.Print("Calling ReadMessageQueue_RawMessageEventHandler((iCommunicationChannel)this, msg)");
            // The cast makes the call bind to the abstract overload taking iCommunicationChannel,
            // so it runs the derived class's handler instead of this method again. The subclass
            // hook always runs before the public listeners, and the sender the queue passed in is
            // dropped, so listeners always see this channel as the sender.
            ReadMessageQueue_RawMessageEventHandler((iCommunicationChannel)this, msg);
            Debug.Print("Calling CallReadRawMessageHandler(this, msg)");
            CallReadRawMessageHandler(this, msg);
        }
        public void ReadMessageQueue_MessageEventHandler(object sender, iBaseMessage bm) {
            // As with the raw handler, the derived class's hook runs first, then the
            // ReadMessageHandler listeners, with this channel as the sender.
            ReadMessageQueue_MessageEventHandler((iCommunicationChannel)this, bm);
            CallReadMessageHandler(this, bm);
        }
        public void WriteMessageQueue_RawMessageEventHandler(object sender, byte[] msg) {
            // Write-side raw bytes follow the same order: subclass hook first, then
            // WriteRawMessageHandler listeners.
            WriteMessageQueue_RawMessageEventHandler((iCommunicationChannel)this, msg);
            CallWriteRawMessageHandler(this, msg);
        }
        public void WriteMessageQueue_MessageEventHandler(object sender, iBaseMessage bm) {
            WriteMessageQueue_MessageEventHandler((iCommunicationChannel)this, bm);
            CallWriteMessageHandler(this, bm);
        }
        public abstract void ReadMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg);
        public abstract void ReadMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm);
        public abstract void WriteMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg);
        public abstract void WriteMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm);
        #endregion

        #region Event Unification
        /// <summary>
        /// The event that is fired when raw bytes arrive
        /// from the Read MessageQueue 
        /// </summary>
        public event ChannelRawMessageHanderEvent ReadRawMessageHandler;
        /// <summary>
        /// The event that is fired when raw bytes arrive
        /// from the Write MessageQueue 
        /// </summary>
        public event ChannelRawMessageHanderEvent WriteRawMessageHandler;
        /// <summary>
        /// The event that is fired when a message arrives
        /// from the Read MessageQueue 
        /// </summary>
        public event ChannelMessageHanderEvent ReadMessageHandler;
        /// <summary>
        /// The event that is fired when a message arrives
        /// from the Write MessageQueue 
        /// </summary>
        public event ChannelMessageHanderEvent WriteMessageHandler;

        /// <summary>
        /// When obj is null, the channel is reported as the sender; otherwise obj is. With no
        /// listeners attached, the exception is dropped without notice.
        /// </summary>
        public void OpenExceptionError(Exception e, Object obj = null) {
            if (OpenError != null) {
                if (obj == null) {
                    OpenError(this, e);
                } else {
                    OpenError(obj, e);
                }
            }
        }

        /// <summary>
        /// Same sender rule as OpenExceptionError; with no ReadError listeners, the exception is
        /// not reported.
        /// </summary>
        public void ReadExceptionError(Exception e, Object obj = null) {
            if (ReadError != null) {
                if (obj == null) {
                    ReadError(this, e);
                } else {
                    ReadError(obj, e);
                }
            }
        }
        /// <summary>
        /// Same sender rule as OpenExceptionError; with no WriteError listeners, the exception is
        /// not reported.
        /// </summary>
        public void WriteExceptionError(Exception e, Object obj = null) {
            if (WriteError != null) {
                if (obj == null) {
                    WriteError(this, e);
                } else {
                    WriteError(obj, e);
                }
            }
        }

        public static iCommunicationChannel FindChannel(String name) {
            iCommunicationChannel channel = null;
            String lower_name;
            lock (_ChannelList) {
                // The lookup ignores case by lowering both sides, and it returns the first channel
                // in registration order whose Name or Handle matches. It returns null when nothing
                // matches, and a null name throws. The lock keeps Open and Close from changing the
                // list during the scan.
                lower_name = name.ToLower();
                foreach (iCommunicationChannel icc in _ChannelList) {
                    if ((icc.Name != null && icc.Name.ToLower() == lower_name) || (icc.Handle != null && icc.Handle.ToLower() == lower_name)) {
                        channel = icc;
                        break;
                    }
                }
            }
            return channel;
        }


        #endregion

        #region WaitForMessage
        /// <summary>
        /// Wait for a message with an id to arrive 
        /// </summary>
        /// <param name="id">the id to wait for</param>
        /// <param name="timeout">time in ms to wait for, default is 3000ms</param>
        /// <param name="type">the class type of the message to match for.</param>
        /// <param name="queue">0 to wait on the read queue, any other value for the write queue</param>
        /// <returns>the message that arrived before the timeout, returns null if not</returns>
        public iBaseMessage WaitForMessage(uint id, int timeout = 3000, Type type = null, int queue = 0) {
            iBaseMessage bm = null;

            //Wait for the expected message to arrive at the end of the READ message queue or
            //TimeOut
            if (queue == 0 && _ReadMessageQueue != null) {
                bm = _ReadMessageQueue.WaitForMessage(id, type, timeout);
            } else if (_WriteMessageQueue != null) {
                bm = _WriteMessageQueue.WaitForMessage(id, type, timeout);
            }
            return bm;
        }
        #endregion

        #region IDisposable Members

        /// <summary>
        /// Close already resets both queues and unregisters the channel. Removing the handlers
        /// afterwards stops the queues from calling back into this channel. Removal with new
        /// delegate instances works because delegates compare equal by target and method.
        /// </summary>
        public void Dispose() {
            Close();
            if (_ReadMessageQueue != null) {
                _ReadMessageQueue.Reset();
                _ReadMessageQueue.RawMessageEventHandler -= new MessageQueue.RawMessageHanderEvent(ReadMessageQueue_RawMessageEventHandler);
                _ReadMessageQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(ReadMessageQueue_MessageEventHandler);
            }
            if (_WriteMessageQueue != null) {
                _WriteMessageQueue.Reset();
                _WriteMessageQueue.RawMessageEventHandler -= new MessageQueue.RawMessageHanderEvent(WriteMessageQueue_RawMessageEventHandler);
                _WriteMessageQueue.MessageEventHandler -= new MessageQueue.MessageHanderEvent(WriteMessageQueue_MessageEventHandler);
            }
        }

        #endregion
    }

}
