/*
 * Takes byte buffers off a shared queue and hands them on from a worker loop. Each buffer goes to
 * the raw event handler first. It is then cut into separate messages by reading one header after
 * another, and each message the factory builds is passed to the message event handler. The loop
 * runs until the abort event is signalled.
 */
using System;
using System.Threading;

namespace CalraVan {
  public class DC_ManagerQueue : ApplicationSuiteLibrary.MessageQueue {
    public DC_ManagerQueue() {
    }

    public DC_ManagerQueue(ApplicationSuiteLibrary.iMessageHeader mh) : base(mh) {
    }

    public DC_ManagerQueue(ApplicationSuiteLibrary.iMessageHeader mh, string name) : base(mh, name) {
    }

    public override byte[] GetMessage() {
      byte[] m = null;

      // Dequeue runs under the shared _lock so it does not interleave with other code that takes
      // the same lock.
      lock(_lock) {
        m = Dequeue();
      }

      int offset = 0;
      _messageHeader.ReadHeader(m, offset);
      offset += _messageHeader.TotalMessageLength;

      return m;
    }

    protected override void MessageHandler() {
      WaitHandle[] waitHandles = new WaitHandle[] { _messageEvent,
                                                    _abortEvent
                                                  };
      int index = 0;
      // WaitAny returns the index of the signalled handle: 0 for a new message, 1 for abort, which
      // ends the loop.
      while(index == 0) {
        index = WaitHandle.WaitAny(waitHandles);

        if(index == 0) {
          int messageQueueCount = 0;
          byte[] data = null;
          messageQueueCount = MessageCount;

            while(messageQueueCount > 0) {
             try {
              data = GetMessage();

              if(data != null) {
                CallRawEventHandler(this, data);

                if(MessageEventHandlerExists() == true && _messageHeader != null) {
                  int offset = 0;

                  // One buffer may hold several messages back to back, e.g. two 20-byte messages
                  // in a 40-byte buffer are read at offsets 0 and 20.
                  while(offset < data.Length) {
                    _messageHeader.ReadHeader(data, offset);

                    ApplicationSuiteLibrary.iBaseMessage m = ApplicationSuiteLibrary.MessageFactory.Instance.GetMessage(data, offset, _messageHeader.ExtendedId);

                    if(m != null) {
                      offset += ((ApplicationSuiteLibrary.iMessageHeader)m).TotalMessageLength;
                      CallMessageEventHandler(this, m);
                    } else {
                      // When the factory builds no message, the header's own length skips it so
                      // the walk still moves forward.
                      offset += _messageHeader.TotalMessageLength;
                    }
                  }
                }
              }

             } catch(Exception exc) {
              string msg = exc.Message;
              // A failing buffer is logged and dropped, and the count is read again so the rest of
              // the queue still drains.
              System.Diagnostics.Trace.TraceError("DC_ManagerQueue message handling failed: " + exc.ToString());
             }

              messageQueueCount = MessageCount;
            }
        }
      }
    }
  }
}
