/*
 * Frames messages over a pipe stream for the communication channel base class. A read loop takes a
 * four-byte length prefix and then that many bytes, and queues each body on _ReadMessageQueue. The
 * loop stops on an ended stream, a negative length or a stream error. Outgoing raw messages are
 * written straight to the stream while it is connected. Close clears _PipeStream before closing
 * it, and the read loop checks that field to tell a deliberate close from a dropped connection.
 */
using System;
using System.Text;
using System.IO.Pipes;
using System.Diagnostics;

namespace ApplicationSuiteLibrary
{
    #region Pipe Channels
    public class PipeCommunicationsChannel : CommunicationChannel
    {
        /// <summary>
        /// The read loop, the write handler and Close all use this field, and it is null once Close
        /// has run.
        /// </summary>
        protected PipeStream _PipeStream = null;

        public PipeCommunicationsChannel() : base() { }
        public PipeCommunicationsChannel(string name) : base(null, name) { }
        public PipeCommunicationsChannel(iMessageHeader mh) : base(mh) { }
        public PipeCommunicationsChannel(iMessageHeader mh, string handle) : base(mh, handle) { }

        public override bool Close()
        {
            // The field is cleared before the stream is closed, so that when the read loop fails
            // it finds null and does not reopen.
            PipeStream ps = _PipeStream;
            _PipeStream = null;
            if (ps != null)
            {
                ps.Close();
                ps.Dispose();
            }

            bool ok = base.Close();

            return ok;
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();

            s.Append("Named Pipe: " + this.Handle);

            return s.ToString();
        }

        /// <summary>
        /// Each pass decodes one length-prefixed frame, and the loop runs until a read or decode
        /// fails.
        /// </summary>
        protected void ReadThread()
        {
            while (true)
            {
                try
                {
                    byte[] buffer = new byte[4];

                    // Get the length.
                    buffer = ReadMessageBody(4);
                    if (buffer == null)
                    {
                        Debug.WriteLine("Bad Read");
                        break;
                    }

                    // The prefix is decoded in this machine's byte order, so the writer must use
                    // the same order; bytes 10 00 00 00 give 16 on a little-endian machine.
                    Int32 len = BitConverter.ToInt32(buffer, 0);
                    Debug.WriteLine(String.Format("Read 4 bytes, msg lenght = {0}", len));

                    // A zero length is accepted and queues an empty message.
                    if (len < 0)
                    {
                        Debug.WriteLine("Bad Length");
                        break;
                    }

                    // Get the rest of the message.
                    buffer = ReadMessageBody(len);
                    if (buffer == null)
                    {
                        Debug.WriteLine("Bad Read");
                        break;
                    }
                    len = buffer.Length;
                    ByteArray bb = new ByteArray(buffer);
                    Debug.WriteLine(String.Format("Read the rest of the msg = {0} - {1}", len, bb.ToString()));
                    _ReadMessageQueue.QueueMessage(buffer);
                }
                catch (System.IO.IOException e)
                {
                    Debug.WriteLine("Write exception: " + e.Message);
                    break;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }
                catch (NullReferenceException)
                {
                    break;
                }
            }

            // This is reached only after the loop breaks, and a non-null field means Close did not
            // cause the stop, so Open is called again.
            if (_PipeStream != null)
            {
                Open();
            }
        }

        /// <summary>
        /// Gathers exactly len bytes over as many reads as needed, because one pipe read may return
        /// fewer. For len 10000 the chunk is 4096, and the reads request 4096, 4096, then 1808. A
        /// len of 0 returns an empty array, and a read returning zero ends the stream and returns
        /// null.
        /// </summary>
        private byte[] ReadMessageBody(int len)
        {
            using (System.IO.MemoryStream body = new System.IO.MemoryStream())
            {
                byte[] chunk = new byte[Math.Min(len, 4096)];
                while (body.Length < len)
                {
                    int n = _PipeStream.Read(chunk, 0, (int)Math.Min(chunk.Length, len - body.Length));
                    if (n == 0)
                    {
                        return null;
                    }
                    body.Write(chunk, 0, n);
                }
                return body.ToArray();
            }
        }

        public override void ReadMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg)
        {

        }

        public override void ReadMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm)
        {
        }

        public override void WriteMessageQueue_RawMessageEventHandler(iCommunicationChannel sender, byte[] msg)
        {
            // Messages are dropped without notice while the stream is missing or disconnected, and
            // an IO error is only logged, so the caller never sees a failure.
            if (_PipeStream != null && _PipeStream.IsConnected == true)
            {
                try
                {
                    _PipeStream.Write(msg, 0, msg.Length);
                }
                catch (System.IO.IOException e)
                {
                    Debug.WriteLine("Write exception: " + e.Message);
                }
            }
        }

        public override void WriteMessageQueue_MessageEventHandler(iCommunicationChannel sender, iBaseMessage bm)
        {
        }
    }
    #endregion
}
