using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Threading;

namespace ApplicationSuiteLibrary
{
  /// <summary>
  /// Queue of raw byte packets from a device link. A background thread joins split packets, cuts
  /// them into whole framed messages and raises events; all queue access and the leftover partial
  /// buffer are guarded by _lock.
  /// </summary>
  public class MessageQueue : Queue<byte[]>, iMessageQueue
  {
    public delegate void MessageHanderEvent(object sender, iBaseMessage msg);
    public event MessageHanderEvent MessageEventHandler;

    public delegate void RawMessageHanderEvent(object sender, byte[] message);
    public event RawMessageHanderEvent RawMessageEventHandler;

    protected AutoResetEvent _messageEvent = new AutoResetEvent(false);
    /// <summary>
    /// Static, so KillQueues stops the handler thread of every queue at once, and once set it stays
    /// set for the life of the process.
    /// </summary>
    protected static ManualResetEvent _abortEvent = new ManualResetEvent(false);
    protected object _lock = new object();
    protected byte[] _incompleteMessage = null;

    private Thread _messageHandler = null;

    protected iMessageHeader _messageHeader;

    private object _owner;

    public MessageQueue()
    {
      _messageHeader = null;
      _messageHandler = new Thread(MessageHandler);
      _messageHandler.IsBackground = true;
      _messageHandler.Name = "MessageQueue Thread";
      _messageHandler.Start();
    }

    public MessageQueue(iMessageHeader mh)
    {
      _messageHeader = mh;
      _messageHandler = new Thread(MessageHandler);
      _messageHandler.IsBackground = true;
      _messageHandler.Name = "MessageQueue Thread";
      _messageHandler.Start();
    }

    public MessageQueue(iMessageHeader mh, string name)
    {
      _messageHeader = mh;
      _messageHandler = new Thread(MessageHandler);
      _messageHandler.Name = name + " Thread";
      _messageHandler.IsBackground = true;
      _messageHandler.Start();
    }

    public void FlushQueue()
    {
      lock (_lock)
      {
        // Resetting the event drops a pending wake-up for packets that are being cleared here.
        _messageEvent.Reset();
        _incompleteMessage = null;
        Clear();
      }
    }

    public string Name
    {
      get
      {
        return _messageHandler.Name;
      }
      set
      {
        // The name can only be set if no constructor gave one, because a thread's name can be set
        // at most once.
        if (_messageHandler.Name == null)
        {
          _messageHandler.Name = value;
        }
      }
    }

    public iMessageHeader MessageHeader
    {
      get
      {
        return _messageHeader;
      }
      set
      {
        _messageHeader = value;
      }
    }

    public object Owner
    {
      get
      {
        return _owner;
      }
      set
      {
        _owner = value;
      }
    }

    public int MessageCount
    {
      get
      {
        int count = 0;
        lock (_lock)
        {
          count = this.Count;
        }
        return count;
      }
    }

    public static void KillQueues()
    {
      _abortEvent.Set();
    }

    /// <summary>
    /// Returns the leading run of whole messages from the next packet, with any earlier leftover
    /// prepended. A trailing partial message is kept in _incompleteMessage for the next call.
    /// Returns null if no whole message is available yet. The caller must ensure the queue is not
    /// empty.
    /// </summary>
    public virtual byte[] GetMessage()
    {
      byte[] msgSrc = null;

      lock (_lock)
      {
        msgSrc = this.Dequeue();

        // Most often we will have a _incompleteMessage because
        // PEIL messages (the assumption of this implementation) can be of variable lengths.
        // We can get partial messages and full messages. So we want
        // to ensure we are working with the whole message otherwise we
        // could run into array references that are out of bounds.
        if (_incompleteMessage != null)
        {
          byte[] src = new byte[_incompleteMessage.Length + msgSrc.Length];
          Buffer.BlockCopy(_incompleteMessage, 0, src, 0, _incompleteMessage.Length);
          Buffer.BlockCopy(msgSrc, 0, src, _incompleteMessage.Length, msgSrc.Length);
          msgSrc = src;
        }

      // We now have a src that passses our check. Now we
      // want to allocate a new array for the exact length of the message(s)
      int dataPtr = 0;
      // The leftover was consumed above, so it is cleared before the scan may store a new tail.
      _incompleteMessage = null;
      if (_messageHeader == null)
        return msgSrc;
      while (dataPtr < msgSrc.Length)
      {
        // Too few bytes to read a header. For example, 3 bytes left with a 4-byte header are kept
        // until the next packet arrives.
        if ((msgSrc.Length - dataPtr) < _messageHeader.HeaderLength)
        {
          // Create a byte array subarray with what is left
          _incompleteMessage = new byte[(msgSrc.Length - dataPtr)];
          Buffer.BlockCopy(msgSrc, dataPtr, _incompleteMessage, 0, (msgSrc.Length - dataPtr));
          break;
        }
        _messageHeader.ReadHeader(msgSrc, dataPtr);
        _messageHeader.AdjustForOddBytes();
        int messageLength = _messageHeader.TotalMessageLength;
        // A zero or negative length would stop the pointer from advancing and loop forever.
        if (messageLength <= 0)
        {
          // A header without a usable length cannot be framed, so the rest is dropped
          break;
        }
        // A header says 20 bytes but only 12 remain, so the 12 bytes are held back until more data
        // comes.
        if (messageLength > (msgSrc.Length - dataPtr))
        {
          // Create a byte array subarray with what is left
          _incompleteMessage = new byte[(msgSrc.Length - dataPtr)];
          Buffer.BlockCopy(msgSrc, dataPtr, _incompleteMessage, 0, (msgSrc.Length - dataPtr));
          break;
        }
        dataPtr = dataPtr + messageLength;
      }

      // Now create a byte stream with just the bytes needed to contain the message(s)
      if (dataPtr < msgSrc.Length)
      {
        // A zero dataPtr means not even one message was complete, so the caller gets null instead
        // of an empty array.
        if (dataPtr != 0)
        {
          // Create a byte array subarray
          byte[] finalSrc = new byte[dataPtr];
          Buffer.BlockCopy(msgSrc, 0, finalSrc, 0, dataPtr);
          msgSrc = finalSrc;
        }
        else
          msgSrc = null;
      }
      }

      return msgSrc;
    }

    public void Reset()
    {
      lock (_lock)
      {
        _incompleteMessage = null;
        Clear();
      }
    }

    public int QueueMessage(iBaseMessage msg)
    {
      byte[] dst = new byte[0];

      if (msg != null)
      {
        MemoryStream procStream = new MemoryStream();
        msg.MakeMessage(procStream);
        dst = msg.MakeSerialMessage(procStream);
        QueueMessage(dst);
      }

      return dst.Length;
    }

    public int QueueMessage(iBaseMessage[] msg)
    {
      byte[] msgSrc = new byte[0];

      if (msg != null)
      {
        int total = 0;
        foreach(iBaseMessage m in msg)
        {
          if (m != null)
          {
            // Each message is padded to an even length, so the buffer size matches the offsets
            // used below. For example, lengths 5 and 4 give 6 and then 10.
            total += ((iMessageHeader)m).TotalMessageLength;
            if ((total & 0x01) == 0x01)
              total++;
          }
        }
        msgSrc = new byte[total];

        int ptr = 0;
        foreach (iBaseMessage m in msg)
        {
          if (m != null)
          {
            MemoryStream procStream = new MemoryStream();
            int len = m.MakeMessage(procStream);
            byte[] dst = m.MakeSerialMessage(procStream);
            Buffer.BlockCopy(dst, 0, msgSrc, ptr, dst.Length);
            // ptr advances by the length MakeMessage reports, rounded up to even, matching the
            // size computed above.
            ptr += len;
            if ((len & 0x01) == 0x01)
              ptr++;
          }
        }
        if (msgSrc.Length > 0)
          QueueMessage(msgSrc);
      }
      return msgSrc.Length;
    }

    public int QueueMessage(byte[] message)
    {
      int count = 0;

      if (message != null)
      {
        lock (_lock)
        {
          Enqueue(message);
          count = this.Count;
        }

        // The event is set outside the lock, so the handler thread can take the lock at once when
        // it wakes.
        _messageEvent.Set();
      }
      return count;
    }

    /// <summary>
    /// Waits for either new data (index 0) or the shared abort (index 1). Any other index ends the
    /// loop and the thread.
    /// </summary>
    protected virtual void MessageHandler()
    {
      WaitHandle[] wHandles = new WaitHandle[] { _messageEvent, _abortEvent };

      int signalledIndex = 0;

      while (signalledIndex == 0)
      {
        signalledIndex = WaitHandle.WaitAny(wHandles);
        if (signalledIndex == 0)
        {
          int cnt = 0;
          cnt = MessageCount;
          try
          {
            // Pending packets are drained in a loop, because one AutoResetEvent signal can stand
            // for several enqueues.
            for (; cnt > 0; cnt = MessageCount)
            {
              byte[] msgSrc = null;
              msgSrc = GetMessage();

              if (msgSrc != null)
              {

                // If there is a raw event handler then lets not spend any time
                // parsing things and just drop it through.
                if (RawMessageEventHandler != null)
                {
                  RawMessageEventHandler(this, msgSrc);
                } // if (this.RawMessageEventHandler != null)

                if ((MessageEventHandler != null) && (_messageHeader != null))
                {
                  int msgPtr = 0;

                  // While we have a messages in the message source
                  while (msgPtr < msgSrc.Length)
                  {
                    _messageHeader.ReadHeader(msgSrc, msgPtr);
                    iBaseMessage bm = MessageFactory.Instance.GetMessage(msgSrc, msgPtr, _messageHeader.ExtendedId);
                    // The factory's own length is preferred. The header length is used only when
                    // no message object was built, so unknown messages are still skipped.
                    int messageLength = (bm != null) ? ((iMessageHeader)bm).TotalMessageLength : _messageHeader.TotalMessageLength;
                    if (bm != null)
                    {
                      MessageEventHandler(this, bm);
                    }
                    if (messageLength <= 0)
                    {
                      break;
                    }
                    msgPtr = msgPtr + messageLength;

                    // Messages are at least two byte aligned
                    if ((msgPtr & 0x01) == 0x01)
                    {
                      msgPtr++;
                    }
                  } // while (msgPtr < msgSrc.Length)
                } // if ((this.MessageEventHandler != null) && (_messageHeader != null))
              } // if (msgSrc != null)
            } // while count > 0
          }
          catch (Exception iEx)
          {
            string strVal = iEx.Message;
            System.Diagnostics.Trace.WriteLine(strVal);
            // Packets still queued are handled on the next pass instead of waiting for a new enqueue.
            if (MessageCount > 0)
              _messageEvent.Set();
          }
        }
      }
    }

    public void CallRawEventHandler(MessageQueue sender, byte[] message)
    {
      if (RawMessageEventHandler != null)
      {
        RawMessageEventHandler(sender, message);
      }
    }

    public void CallMessageEventHandler(MessageQueue sender, iBaseMessage bm)
    {
      if (MessageEventHandler != null)
      {
        MessageEventHandler(sender, bm);
      }
    }

    public bool MessageEventHandlerExists()
    {
      return (MessageEventHandler != null);
    }

    /// <summary>
    /// Blocks until a message with the given id arrives or the timeout in milliseconds runs out. On
    /// timeout it throws MessageTimeOutException instead of returning null.
    /// </summary>
    public iBaseMessage WaitForMessage(UInt32 id, Type type = null, int timeout = 3000)
    {
      iBaseMessage bm = null;

      // The monitor must exist before the reply can arrive. Disposing it ends the watch.
      using (MessageMonitor monitor = new MessageMonitor(id, type, this))
      {
        bool rc = monitor.MessageEvent.WaitOne(timeout);
        if (rc)
        {
          bm = monitor.Message;
        }
        else
        {
          // Lets through an exception to inform the user they may want to adjust the udp behavior
          StringBuilder iStr = new StringBuilder();
          iStr.AppendFormat("Timeout waiting for Message Id = {0}", id);
          throw new MessageTimeOutException(iStr.ToString());
        }
      }

      return bm;
    }

  }
}
