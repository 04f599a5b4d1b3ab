#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using ApplicationSuiteLibrary;

using PLC_Message_Library;
using PLC_Host_Message_Library;
using PLC_Application_Suite.Properties;
using AutomatedTestMiddleware.Messages;
using AutomatedTestMiddleware.Messages.ConformanceCommands;
using AutomatedTestMiddleware.Messages.ConformanceResponses;

#endregion

namespace AutomatedTestMiddleware
{
    /// <summary>
    /// The middleware between an automated test system and several modems. It opens the modem
    /// channels (the MiddlewareComPorts setting, or comports= on the command line), shows them in
    /// the VCom Control window, logs their traffic (Log > Exclude List hides channels), and listens
    /// on 127.0.0.1 (the MiddlewarePort setting, or middlewareport=) for the test system's XML
    /// control messages, each a 4-byte big-endian length and the text, answered the same way.
    /// Sockets and channels run on their own threads; what they do to a window is posted to it.
    /// </summary>
    [MainForm]
    public class AutomatedTestMiddleware : ApplicationForm
    {
        #region Fields

        private List<iCommunicationChannel> _Channels = new List<iCommunicationChannel>();
        private LogControl _LogControl;
        private LogTable _LogTable = new LogTable();
        private VComForm _VComForm;
        private SocketServerCommunicationChannel _ServerChannel;
        private SocketClientCommunicationChannel _ConformanceChannel;
        // Each channel's modem, from its system information
        private Dictionary<iCommunicationChannel, System_Information> _Modems = new Dictionary<iCommunicationChannel, System_Information>();

        // The Wireshark log: the channel sniffed, its pcap file, and whether its frames are written
        private object _SnifferLock = new object();
        private iCommunicationChannel _SnifferChannel;
        private FileStream _SnifferFile;
        private bool _SnifferLogging;

        #endregion

        #region Constructor

        public AutomatedTestMiddleware()
        {
            CommandLineArguments arguments = new CommandLineArguments();
            _Version = "1.0.0.0";
            ClientSize = new Size(640, 400);
            _LogControl = new LogControl() { Name = "logControl", Dock = DockStyle.Fill };
            MenuStrip menuStrip = new MenuStrip() { Name = "menuStrip" };
            ToolStripMenuItem logMenu = new ToolStripMenuItem("Log") { Name = "logToolStripMenuItem" };
            logMenu.DropDownItems.Add(new ToolStripMenuItem("Exclude List", null, excludeListToolStripMenuItem_Click) { Name = "excludeListToolStripMenuItem" });
            menuStrip.Items.Add(logMenu);
            Controls.Add(_LogControl);
            Controls.Add(menuStrip);
            MainMenuStrip = menuStrip;

            foreach (string port in arguments.GetString("comports", Settings.Default.MiddlewareComPorts).Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                OpenChannel(port.Trim(), arguments);
            }

            int serverPort = arguments.GetInt("middlewareport", Settings.Default.MiddlewarePort);
            _ServerChannel = new SocketServerCommunicationChannel("127.0.0.1", serverPort);
            _ServerChannel.Socket.SocketErrorEvent += (error) => _LogControl.Log(error, Color.Red);
            _ServerChannel.ReadRawMessageHandler += ServerChannel_ReadRawMessageHandler;
            _ServerChannel.Open();
            Text = string.Format("Automated Test Middleware - Version: {0} - Test System Port 127.0.0.1:{1}", _Version, serverPort);

            Shown += AutomatedTestMiddleware_Shown;
            FormClosed += AutomatedTestMiddleware_FormClosed;
        }

        /// <summary>
        /// Opens a modem's serial port with the command line's settings, as the main window does. The
        /// channel is named so that the VCom Control's discovery keeps it (the name contains "com").
        /// </summary>
        private void OpenChannel(string portName, CommandLineArguments arguments)
        {
            SerialCommunicationsChannel cc = new SerialCommunicationsChannel(new PLC_MessageHeader());
            cc.OpenError += (sender, e) => _LogControl.Log(string.Format("Unable to open {0}: {1}", portName, e.Message), Color.Red);
            if (cc.OpenSerialPort(portName, arguments.GetInt("baudrate", 57600), arguments.GetInt("databits", 8),
                (System.IO.Ports.StopBits)arguments.GetInt("stopbits", 1), (System.IO.Ports.Parity)arguments.GetInt("parity", 0),
                (System.IO.Ports.Handshake)arguments.GetInt("handshake", 0), !arguments.Exists("rtsdisable")))
            {
                cc.Name = portName.ToLower().Contains("com") ? portName : "COM " + Path.GetFileName(portName);
                cc.ReadRawMessageHandler += (channel, data) => ModemContext(channel);
                cc.WriteRawMessageHandler += (channel, data) => ModemContext(channel);
                cc.ReadMessageHandler += (channel, m) => ChannelTraffic(channel, m, "Received", Color.Blue);
                cc.WriteMessageHandler += (channel, m) => ChannelTraffic(channel, m, "Sent", Color.Black);
                _LogTable.AddChannel(cc, true);
                _Channels.Add(cc);
            }
        }

        #endregion

        #region Window Event Handlers

        /// <summary>
        /// The VCom Control opens once this window has opened (posted), beside it.
        /// </summary>
        private void AutomatedTestMiddleware_Shown(object sender, EventArgs e)
        {
            BeginInvoke(new MethodInvoker(() =>
            {
                if (!IsDisposed)
                {
                    // The VCom Control gets its own list: its rescan replaces the channels in it
                    _VComForm = new VComForm(new List<iCommunicationChannel>(_Channels), _LogControl);
                    _VComForm.StartPosition = FormStartPosition.Manual;
                    _VComForm.Location = new Point(Right, Top);
                    _VComForm.Show(this);
                }
            }));
        }

        private void AutomatedTestMiddleware_FormClosed(object sender, FormClosedEventArgs e)
        {
            if (_VComForm != null)
            {
                _VComForm.Close();
            }
            lock (_SnifferLock)
            {
                CloseSniffer();
            }
            foreach (iCommunicationChannel cc in _Channels)
            {
                cc.Close();
            }
            _ServerChannel.Close();
            if (_ConformanceChannel != null)
            {
                _ConformanceChannel.Close();
            }
        }

        private void excludeListToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Include_Exclude_Lists lists = new Include_Exclude_Lists(_LogTable, false);
            lists.StartPosition = FormStartPosition.CenterParent;
            lists.ShowDialog(this);
        }

        #endregion

        #region Channel Traffic

        /// <summary>
        /// Logs a modem channel's message unless the log table hides the channel, and writes it to the
        /// pcap file while that channel is sniffed.
        /// </summary>
        private void ChannelTraffic(iCommunicationChannel cc, iBaseMessage m, string direction, Color color)
        {
            if (m is System_Information && direction == "Received")
            {
                lock (_Modems)
                {
                    _Modems[cc] = m as System_Information;
                }
                ModemContext(cc);
            }
            if (_LogTable.Display(cc))
            {
                _LogControl.Log(string.Format("{0} {1}: {2}", cc.Name, direction, m), color);
            }
            lock (_SnifferLock)
            {
                if (_SnifferLogging && cc == _SnifferChannel)
                {
                    byte[] frame = new WireShark().FormatData(m);
                    _SnifferFile.Write(frame, 0, frame.Length);
                    _SnifferFile.Flush();
                }
            }
        }

        /// <summary>
        /// The program reads and builds the messages that differ by family and firmware (PIBs, PHY
        /// parameters) by BaseMessage.PLC_Type and FirmwareVersion, which the main window sets from
        /// its modem's system information. A channel's frames are taken, before they are decoded,
        /// as its own modem's.
        /// </summary>
        private void ModemContext(iCommunicationChannel cc)
        {
            System_Information si;
            lock (_Modems)
            {
                if (_Modems.TryGetValue(cc, out si))
                {
                    BaseMessage.PLC_Type = si.Type;
                    BaseMessage.FirmwareVersion = BitConverter.ToUInt32(si.Firmware_Version, 0);
                }
            }
        }

        private void CloseSniffer()
        {
            _SnifferLogging = false;
            _SnifferChannel = null;
            if (_SnifferFile != null)
            {
                _SnifferFile.Close();
                _SnifferFile = null;
            }
        }

        private iCommunicationChannel FindChannel(string name)
        {
            return _Channels.FirstOrDefault(cc => string.Equals(cc.Name, name, StringComparison.OrdinalIgnoreCase) ||
                string.Equals(cc.Handle, name, StringComparison.OrdinalIgnoreCase));
        }

        #endregion

        #region Test System Messages

        /// <summary>
        /// The XML of a message for the test system, naming the channel it concerns.
        /// </summary>
        public static string Generate_XML_Format(CommunicationChannel ch, iBaseMessage msg, string channelName)
        {
            return XmlBaseMessage.ToXML(msg, channelName ?? (ch == null ? null : ch.Name));
        }

        private void SendToTestSystem(iBaseMessage msg, string channelName)
        {
            string xml = Generate_XML_Format(null, msg, channelName);
            _LogControl.Log("To the test system: " + xml, Color.DarkGreen);
            _ServerChannel.Write(xml);
        }

        /// <summary>
        /// Runs on the socket's thread: one control message (after its 4-byte length) is carried out
        /// and answered; the answers to a firmware upgrade and to conformance commands come later.
        /// </summary>
        private void ServerChannel_ReadRawMessageHandler(iCommunicationChannel cc, byte[] data)
        {
            string text = Encoding.ASCII.GetString(data, 4, data.Length - 4);
            _LogControl.Log("From the test system: " + text, Color.DarkGreen);
            try
            {
                iBaseMessage message = XmlBaseMessage.FromXML(text);
                iBaseMessage reply = Dispatch(message);
                if (reply != null)
                {
                    SendToTestSystem(reply, null);
                }
            }
            catch (Exception ex)
            {
                _LogControl.Log("Test system message refused: " + ex.Message, Color.Red);
            }
        }

        private iBaseMessage Dispatch(iBaseMessage message)
        {
            if (message is AutomatedTestMiniDC_Initialization)
            {
                return MiniDC_Initialization(message as AutomatedTestMiniDC_Initialization);
            }
            else if (message is AutomatedTestDC_Initialization)
            {
                return DC_Initialization(message as AutomatedTestDC_Initialization);
            }
            else if (message is InitializeWireShark || message is StartWireSharkLogging || message is EndWireSharkLogging)
            {
                return WireSharkLogging(message);
            }
            else if (message is FirmwareUpgradeRequest)
            {
                // Each checked modem's FirmwareFlash answers with a FirmwareUpgradeStatus when done
                string filename = (message as FirmwareUpgradeRequest).Filename;
                _VComForm.BeginInvoke(new MethodInvoker(() => _VComForm.FirmwareUpgradeRequest(filename, _ServerChannel)));
            }
            else if (message is Set_PHY_RX_Test_Parameters)
            {
                return Set_PHY_RX_Test_Parameters(message as Set_PHY_RX_Test_Parameters);
            }
            else if (message is ConformanceCommandBaseMessage)
            {
                // The DC's response is passed on when it comes
                if (_ConformanceChannel == null || _ConformanceChannel.Connection == null)
                {
                    throw new InvalidOperationException("No DC conformance port: the DC initialisation comes first");
                }
                _ConformanceChannel.Write(message);
            }
            else
            {
                throw new InvalidMessageException("Not a request: " + message.GetType().Name);
            }
            return null;
        }

        /// <summary>
        /// The mini DC is the G3 modem on ComPort: it must be one of the channels and answer with G3
        /// system information.
        /// </summary>
        private iBaseMessage MiniDC_Initialization(AutomatedTestMiniDC_Initialization init)
        {
            AutomatedTestMiniDC_InitializationResponse reply = new AutomatedTestMiniDC_InitializationResponse();
            reply.ComPort = init.ComPort;
            reply.Status = (ushort)StatusCode.Invalid_Parameter;
            iCommunicationChannel cc = FindChannel(init.ComPort);
            if (cc != null)
            {
                Request_System_Information rsi = new Request_System_Information();
                cc.Write(rsi);
                try
                {
                    bool g3 = cc.WaitForMessage(rsi.Id, 3000) is System_Information_G3;
                    reply.Status = (ushort)(g3 ? StatusCode.Success : StatusCode.Feature_Unsupported);
                }
                catch (MessageTimeOutException)
                {
                    reply.Status = (ushort)StatusCode.Error_Timeout;
                }
            }
            return reply;
        }

        /// <summary>
        /// Connects to the DC's conformance port, where the PRIME conformance commands go.
        /// </summary>
        private iBaseMessage DC_Initialization(AutomatedTestDC_Initialization init)
        {
            AutomatedTestDC_InitializationResponse reply = new AutomatedTestDC_InitializationResponse();
            reply.IPv4_Address = init.IPv4_Address;
            reply.Data_Port = init.Data_Port;
            reply.Management_Port = init.Management_Port;
            reply.Conformance_Port = init.Conformance_Port;
            reply.Status = (ushort)StatusCode.General_Failure;
            if (_ConformanceChannel != null)
            {
                _ConformanceChannel.Close();
            }
            _ConformanceChannel = new SocketClientCommunicationChannel(new ConformanceResponseHeader(), init.IPv4_Address, init.Conformance_Port);
            _ConformanceChannel.ReadMessageHandler += (cc, m) => SendToTestSystem(m, cc.Name);
            _ConformanceChannel.Open();
            if (_ConformanceChannel.Connection != null)
            {
                reply.Status = (ushort)StatusCode.Success;
            }
            return reply;
        }

        /// <summary>
        /// InitializeWireShark opens the pcap file for the channel on ComPort; the channel's frames
        /// are written to it from StartWireSharkLogging until EndWireSharkLogging closes it.
        /// </summary>
        private iBaseMessage WireSharkLogging(iBaseMessage message)
        {
            WireSharkReply reply = new WireSharkReply();
            reply.Status = StatusCode.Success;
            lock (_SnifferLock)
            {
                InitializeWireShark init = message as InitializeWireShark;
                if (init != null)
                {
                    CloseSniffer();
                    iCommunicationChannel cc = FindChannel(init.ComPort);
                    if (cc == null)
                    {
                        reply.Status = StatusCode.Invalid_Parameter;
                    }
                    else
                    {
                        try
                        {
                            _SnifferFile = new FileStream(init.Path_Name, FileMode.Create, FileAccess.Write);
                            byte[] header = WireShark.GlobalHeader();
                            _SnifferFile.Write(header, 0, header.Length);
                            _SnifferFile.Flush();
                            _SnifferChannel = cc;
                            _LogControl.Log(string.Format("Sniffer {0}: {1} to {2}", init.Sniffer_Name, cc.Name, init.Path_Name));
                        }
                        catch (Exception ex)
                        {
                            _LogControl.Log(string.Format("Sniffer {0}: {1}", init.Sniffer_Name, ex.Message), Color.Red);
                            reply.Status = StatusCode.General_Failure;
                        }
                    }
                }
                else if (_SnifferFile == null)
                {
                    reply.Status = StatusCode.Invalid_Request;
                }
                else if (message is StartWireSharkLogging)
                {
                    _SnifferLogging = true;
                }
                else
                {
                    CloseSniffer();
                }
            }
            return reply;
        }

        /// <summary>
        /// Sets the G3 RX and RX test parameters of the message on each checked modem of its device
        /// type.
        /// </summary>
        private iBaseMessage Set_PHY_RX_Test_Parameters(Set_PHY_RX_Test_Parameters request)
        {
            Set_PHY_RX_Test_Parameters_Status reply = new Set_PHY_RX_Test_Parameters_Status();
            reply.Status = StatusCode.Success;

            Set_G3_PHY_RX_Test_Parameters rxtp = new Set_G3_PHY_RX_Test_Parameters();
            rxtp.TestMode = request.TestMode;
            rxtp.DataPattern = (byte)request.DataPattern;
            rxtp.StaticPattern = request.StaticPattern;

            List<VComControl> rows = (List<VComControl>)_VComForm.Invoke(new Func<List<VComControl>>(() =>
                _VComForm.Controls.OfType<VComControl>().Where(vcc => vcc.Checked && vcc.DeviceType == request.DeviceType).ToList()));
            int set = 0;
            foreach (VComControl vcc in rows)
            {
                // Built as this row's modem (its family and firmware: the tone mask's length), as
                // its frames are read
                Set_G3_PHY_RX_Parameters rxp;
                lock (_Modems)
                {
                    ModemContext(vcc.CommunicationChannel);
                    rxp = new Set_G3_PHY_RX_Parameters();
                }
                rxp.AGC = request.AGC;
                rxp.ROBO = request.ROBO;
                rxp.BLI = request.BLI;
                rxp.COH = request.COH;
                rxp.BandSelection = request.BandSelection;
                rxp.Gain = request.Gain;
                rxp.ToneMask = request.ToneMask;
                StatusCode status = StatusCode.Success;
                foreach (iBaseMessage parameters in new iBaseMessage[] { rxp, rxtp })
                {
                    vcc.CommunicationChannel.Write(parameters);
                    try
                    {
                        status = ((Status_Reply)vcc.CommunicationChannel.WaitForMessage(parameters.Id, 3000, typeof(Status_Reply))).Status;
                    }
                    catch (MessageTimeOutException)
                    {
                        status = StatusCode.Error_Timeout;
                    }
                    if (status != StatusCode.Success)
                    {
                        reply.Status = status;
                        break;
                    }
                }
                set += (status == StatusCode.Success) ? 1 : 0;
            }
            reply.StatusDetails = string.Format("RX test parameters set on {0} of {1} {2} modems", set, rows.Count, Print.Enum(request.DeviceType));
            return reply;
        }

        #endregion
    }
}
