/*
 * Stand-in PLC modem (not part of the program), framing area: bytes that do not make a whole frame.
 * The queue keeps the start of a frame until the rest comes; when nothing more comes for
 * FrameTimeout milliseconds the modem drops what it kept and is in step again for the next frame.
 * A host frame whose header came whole (its header CRC checks) but whose body is short is refused
 * with a status reply (Invalid Message Length) for its id; other bytes (junk, or bytes after a
 * frame) are dropped without an answer. A frame with a bad CRC is refused in Modem.cs.
 */
using System;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    /// <summary>
    /// The modem's input queue, which hands over the start of a frame it keeps.
    /// </summary>
    public class FrameQueue : MessageQueue
    {
        public FrameQueue(iMessageHeader header, string name) : base(header, name)
        {
        }

        /// <summary>
        /// The bytes kept for a frame not yet whole (none while input waits to be framed).
        /// </summary>
        public byte[] TakePartial()
        {
            lock (_lock)
            {
                byte[] partial = (Count == 0) ? _incompleteMessage : null;
                _incompleteMessage = (Count == 0) ? null : _incompleteMessage;
                return partial;
            }
        }
    }

    public partial class Modem
    {
        const int FrameTimeout = 200;

        Timer _frameTimer;

        /// <summary>
        /// Input came: the frame it starts has FrameTimeout milliseconds to be whole.
        /// </summary>
        void FrameReceived()
        {
            if (_frameTimer == null)
            {
                _frameTimer = new Timer(state => Run(DropPartialFrame));
            }
            _frameTimer.Change(FrameTimeout, Timeout.Infinite);
        }

        void DropPartialFrame()
        {
            byte[] partial = ((FrameQueue)_received).TakePartial();
            if (partial == null)
            {
                return;
            }
            Console.WriteLine("{0:HH:mm:ss.fff} {1} in  dropped [{2}] {3}", DateTime.Now, PortName, partial.Length, BitConverter.ToString(partial, 0, Math.Min(partial.Length, 32)).Replace("-", " "));
            PLC_MessageHeader header = new PLC_MessageHeader();
            if (partial.Length >= header.HeaderLength + 2)
            {
                header.ReadHeader(partial, 0);
                if (header.Origin == Origin.Host && BitConverter.ToUInt16(partial, header.HeaderLength) == HostBaseMessage.CRC16(partial, 0, header.HeaderLength))
                {
                    Send(new Status_Reply(header.Id) { Status = StatusCode.Invalid_Message_Length, Sequence = header.Sequence });
                }
            }
        }
    }
}
