/*
 * Stand-in PLC modem (not part of the program), its core: one modem on one pty end. It reads the
 * port, frames what arrives with the program's MessageQueue and PLC_MessageHeader, decodes each
 * frame through the program's registered message factories and hands a host frame to the handler
 * of its class. A host frame whose CRC is wrong is refused with a status reply carrying the CRC
 * error; one with no handler gets what its class's Response() builds, if anything.
 *
 * Each area of the modem is a file holding part of this partial class (ModemSystem.cs; later e.g.
 * ModemPib.cs, ModemDataTransfer.cs, ModemFlash.cs) with its state and methods marked:
 *   [Handles(typeof(T))]  iBaseMessage[] M(T request)    a host frame of class T or a subclass (the
 *                                                        handler of the nearest class wins); the
 *                                                        replies returned go out with its sequence
 *   [FromLine(typeof(T))] void M(Modem sender, T frame)  what another modem put on the Line
 *   [Reset] void M()                                     sets the area's state as at power-up; runs
 *                                                        at start and on Reset() (shutdown request)
 * Send() sends unsolicited frames; StartTimer/StopTimer run periodic work such as reports. Frames,
 * line deliveries and timer ticks run one at a time under Modem.Sync, with BaseMessage's device type
 * and firmware version set to this modem's, since the message classes read them.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text;
using System.Threading;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;

namespace PLC_Modem
{
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class HandlesAttribute : Attribute
    {
        public HandlesAttribute(Type type)
        {
            Type = type;
        }

        public Type Type { get; private set; }
    }

    [AttributeUsage(AttributeTargets.Method, AllowMultiple = true)]
    public class FromLineAttribute : HandlesAttribute
    {
        public FromLineAttribute(Type type) : base(type)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Method)]
    public class ResetAttribute : Attribute
    {
    }

    public partial class Modem
    {
        public static readonly object Sync = new object();

        readonly Dictionary<Type, MethodInfo> _handlers = new Dictionary<Type, MethodInfo>();
        readonly Dictionary<Type, MethodInfo> _lineHandlers = new Dictionary<Type, MethodInfo>();
        readonly List<MethodInfo> _resets = new List<MethodInfo>();
        readonly Dictionary<string, Timer> _timers = new Dictionary<string, Timer>();
        readonly MessageQueue _received;
        FileStream _input;
        FileStream _output;

        public Line Line { get; private set; }
        public string PortName { get; private set; }

        public Modem(Line line, string portName, ModemFamily family, string eui, uint firmwareVersion)
        {
            Line = line;
            PortName = portName;
            Family = family;
            EUI = new ByteArray(eui, ':');
            FirmwareVersion = firmwareVersion;
            foreach (MethodInfo method in GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                foreach (HandlesAttribute handles in method.GetCustomAttributes(typeof(HandlesAttribute), false))
                {
                    (handles is FromLineAttribute ? _lineHandlers : _handlers)[handles.Type] = method;
                }
                if (method.IsDefined(typeof(ResetAttribute), false))
                {
                    _resets.Add(method);
                }
            }
            _received = new MessageQueue(new PLC_MessageHeader(), portName);
            _received.RawMessageEventHandler += Received;
            Run(Reset);
        }

        /// <summary>
        /// Opens the port and starts reading it.
        /// </summary>
        public void Start()
        {
            _input = new FileStream(PortName, FileMode.Open, FileAccess.Read, FileShare.ReadWrite, 1);
            _output = new FileStream(PortName, FileMode.Open, FileAccess.Write, FileShare.ReadWrite, 1);
            new Thread(Read) { IsBackground = true, Name = PortName }.Start();
            Console.WriteLine("{0}: {1} modem, EUI {2}, firmware {3}.{4}.{5}.{6}", PortName, Family, BitConverter.ToString(EUI).Replace("-", ":"), Information.Major, Information.Minor, Information.Revision, Information.Build);
        }

        void Read()
        {
            byte[] buffer = new byte[4096];
            int count;
            while ((count = _input.Read(buffer, 0, buffer.Length)) > 0)
            {
                byte[] chunk = new byte[count];
                Buffer.BlockCopy(buffer, 0, chunk, 0, count);
                _received.QueueMessage(chunk);
            }
        }

        /// <summary>
        /// The queue hands on whole frames, several at once at times.
        /// </summary>
        void Received(object sender, byte[] frames)
        {
            PLC_MessageHeader header = new PLC_MessageHeader();
            for (int offset = 0; offset < frames.Length; )
            {
                header.ReadHeader(frames, offset);
                byte[] frame = new byte[Math.Min(header.TotalMessageLength, frames.Length - offset)];
                Buffer.BlockCopy(frames, offset, frame, 0, frame.Length);
                offset += header.TotalMessageLength + (header.TotalMessageLength & 1);
                Run(() => Handle(frame));
            }
        }

        void Handle(byte[] frame)
        {
            PLC_MessageHeader header = new PLC_MessageHeader(frame, 0);
            iBaseMessage request = MessageFactory.Instance.GetMessage(frame, 0, header.ExtendedId);
            Log("in ", request, frame);
            if (request == null || header.Origin != Origin.Host)
            {
                return;
            }
            HostBaseMessage hostRequest = request as HostBaseMessage;
            iBaseMessage[] replies;
            if (hostRequest != null && hostRequest.CRC_Status != StatusCode.Success)
            {
                replies = new iBaseMessage[] { new Status_Reply(request.Id) { Status = hostRequest.CRC_Status } };
            }
            else
            {
                MethodInfo handler = Find(_handlers, request.GetType());
                replies = (handler != null) ? (iBaseMessage[])handler.Invoke(this, new object[] { request }) : request.Response();
            }
            foreach (iBaseMessage reply in replies ?? new iBaseMessage[0])
            {
                ((PLC_MessageHeader)reply).Sequence = header.Sequence;
                Send(reply);
            }
        }

        /// <summary>
        /// Something another modem put on the line.
        /// </summary>
        public void Receive(Modem sender, object frame)
        {
            MethodInfo handler = Find(_lineHandlers, frame.GetType());
            if (handler != null)
            {
                Run(() => handler.Invoke(this, new object[] { sender, frame }));
            }
        }

        static MethodInfo Find(Dictionary<Type, MethodInfo> handlers, Type type)
        {
            MethodInfo handler = null;
            while (type != null && !handlers.TryGetValue(type, out handler))
            {
                type = type.BaseType;
            }
            return handler;
        }

        /// <summary>
        /// Sends a frame to the host.
        /// </summary>
        public void Send(iBaseMessage message)
        {
            MemoryStream ms = new MemoryStream();
            message.MakeMessage(ms);
            byte[] frame = message.MakeSerialMessage(ms);
            _output.Write(frame, 0, frame.Length);
            _output.Flush();
            Log("out", message, frame);
        }

        /// <summary>
        /// Runs tick every period milliseconds until StopTimer(name) or a reset.
        /// </summary>
        public void StartTimer(string name, int period, Action tick)
        {
            StopTimer(name);
            _timers[name] = new Timer(state => Run(tick), null, period, period);
        }

        public void StopTimer(string name)
        {
            Timer timer;
            if (_timers.TryGetValue(name, out timer))
            {
                timer.Dispose();
                _timers.Remove(name);
            }
        }

        /// <summary>
        /// Back to the state at power-up: the timers stop and every area's [Reset] method runs.
        /// </summary>
        public void Reset()
        {
            foreach (Timer timer in _timers.Values)
            {
                timer.Dispose();
            }
            _timers.Clear();
            foreach (MethodInfo reset in _resets)
            {
                reset.Invoke(this, null);
            }
        }

        /// <summary>
        /// Runs work for this modem under Sync, with the message classes' device type and firmware
        /// version set to this modem's (and set back after, for a modem that transmits on the line).
        /// </summary>
        void Run(Action work)
        {
            lock (Sync)
            {
                DeviceType deviceType = BaseMessage.PLC_Type;
                uint firmwareVersion = BaseMessage.FirmwareVersion;
                DataTransferMode dataTransferMode = Data_Transfer.DataTransferMode;
                try
                {
                    if (Information != null)
                    {
                        BaseMessage.PLC_Type = Information.Type;
                        // Data transfers (id 0) decode as the family's push mode
                        Data_Transfer.DataTransferMode = (Information.Type == DeviceType.G3) ? DataTransferMode.G3 : DataTransferMode.PRIME;
                    }
                    BaseMessage.FirmwareVersion = FirmwareVersion;
                    work();
                }
                catch (Exception e)
                {
                    Console.WriteLine("{0:HH:mm:ss.fff} {1} error: {2}", DateTime.Now, PortName, (e is TargetInvocationException) ? e.InnerException : e);
                }
                finally
                {
                    BaseMessage.PLC_Type = deviceType;
                    BaseMessage.FirmwareVersion = firmwareVersion;
                    Data_Transfer.DataTransferMode = dataTransferMode;
                }
            }
        }

        void Log(string direction, iBaseMessage message, byte[] frame)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0:HH:mm:ss.fff} {1} {2} {3}", DateTime.Now, PortName, direction, (message == null) ? "undecoded" : message.GetType().Name);
            HostBaseMessage hostMessage = message as HostBaseMessage;
            if (direction == "in " && hostMessage != null && hostMessage.CRC_Status != StatusCode.Success)
            {
                sb.AppendFormat(" ({0})", hostMessage.CRC_Status);
            }
            Status_Reply status = message as Status_Reply;
            if (status != null)
            {
                sb.AppendFormat(" ({0})", status.Status);
            }
            sb.AppendFormat(" [{0}]", frame.Length);
            for (int i = 0; i < frame.Length && i < 32; i++)
            {
                sb.AppendFormat(" {0:X2}", frame[i]);
            }
            Console.WriteLine((frame.Length > 32) ? sb + " ..." : sb.ToString());
        }
    }
}
