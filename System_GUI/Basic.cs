using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using Dynamic_Forms;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using PLC_Application_Suite.Properties;
using User_Messages;

namespace System_GUI
{
    /// <summary>
    /// The main window. It opens the modem's serial port, initialises the modem, shows the panels
    /// of the modem's family, logs the traffic, and opens the message editor and the [MainForm]
    /// windows. Panels and dialogs reach the running window through the statics below and through
    /// BasicForm.
    /// </summary>
    public partial class Basic : ApplicationForm
    {
        #region Statics

        public static TransferStatistics TX_Stats;
        public static TransferStatistics RX_Stats;
        public static bool PHY_TestActive;
        public static bool TX_PHY_TestEnabled;
        public static bool RX_PHY_TestEnabled;
        /// <summary>
        /// Read by the panels when they are built, so a change rebuilds them.
        /// </summary>
        public static GUI_DisplayModes DisplayMode = GUI_DisplayModes.Basic;
#if DEBUG
        public static bool IsDebugBuild = true;
#else
        public static bool IsDebugBuild = false;
#endif
        public const int DefaultTimeout = 5000;

        /// <summary>
        /// The running window, the one BasicForm forwards to.
        /// </summary>
        private static Basic _instance;

        /// <summary>
        /// Set when the window closes; it ends every wait for a message, the scripts' included.
        /// </summary>
        private static EventWaitHandle _shutdownEvent = new EventWaitHandle(false, EventResetMode.ManualReset, "PLC_GUI_Test_Application");

        /// <summary>
        /// The system-information panel for each reply class.
        /// </summary>
        private static Dictionary<Type, Type> _systemInfoPanelTypes = new Dictionary<Type, Type>()
        {
            { typeof(System_Information_G3), typeof(G3_SystemInfoUserControl) },
            { typeof(System_Information_PRIME_LLC), typeof(PRIME_LLC_SystemInfoUserControl) },
            { typeof(System_Information_PRIME_IPv4), typeof(PRIME_IPv4_SystemInfoUserControl) },
            { typeof(System_Information_PRIME_IPv6), typeof(PRIME_IPv6_SystemInfoUserControl) },
            { typeof(System_Information_LITE), typeof(FLEX_LITE_SystemInfoUserControl) },
        };

        #endregion

        #region Members

        /// <summary>
        /// The queues of the serial channel. They stay the same when another port is chosen, so
        /// subscribers attach once.
        /// </summary>
        public MessageQueue _sendQueue;
        public MessageQueue _receiveQueue;
        public StringQueue _logQueue = new StringQueue("Log Queue");
        public SerialPort _currentSerialPort;
        private SerialCommunicationsChannel _channel = new SerialCommunicationsChannel(new PLC_MessageHeader());
        private SystemInfoUserControl _systemInfoPanel;
        private Thread _initializePLCThread;
        private volatile bool _initializedComplete;

        public string SerialPortName
        {
            get { return (_currentSerialPort == null) ? "" : _currentSerialPort.PortName; }
        }

        public bool FileTransferActive { get; set; }

        public bool InitializedComplete
        {
            get { return _initializedComplete; }
        }

        #endregion

        public Basic()
        {
            InitializeComponent();
            _instance = this;
            _sendQueue = _channel.WriteMessageQueue;
            _receiveQueue = _channel.ReadMessageQueue;
            _logQueue.MessageEventHandler += (sender, text) => logControl.Log(text);
            // A frame's send is marked before the channel writes it: the channel's handlers are
            // attached again after the mark's
            _sendQueue.RawMessageEventHandler += (sender, frame) => RecordSent(frame);
            _channel.WriteMessageQueue = _sendQueue;
            _sendQueue.MessageEventHandler += (sender, msg) => LogMessage("Sent: ", msg);
            _receiveQueue.MessageEventHandler += _receiveQueue_MessageEventHandler;
            // The statistics wait on the receive queue from their constructors, so they come after
            // the queues.
            TX_Stats = new TransferStatistics();
            RX_Stats = new TransferStatistics();

            BaseMessage.PLC_Type = (DeviceType)Enum.Parse(typeof(DeviceType), Settings.Default.DefaultDeviceType);
            BaseMessage.FirmwareVersion = Settings.Default.DefaultFirmwareVersion;
            // The scripts (the methods marked [Script]) go in this menu.
            scriptsToolStripMenuItem.Visible = Settings.Default.EnableScripts;
            Text = "PLC Application Suite - Version: " + _Version;
            FillPortMenu();
            FillMessageMenu();
            FillWindowMenu();
            FillScriptMenu();
            InitializePanels();
        }

        #region Menus

        private void FillPortMenu()
        {
            portToolStripMenuItem.DropDownItems.Clear();
            foreach (string portName in SerialPort.GetPortNames().OrderBy(name => name))
            {
                ToolStripMenuItem item = new ToolStripMenuItem(portName, null, portMenuItem_Click);
                item.Checked = (portName == SerialPortName);
                portToolStripMenuItem.DropDownItems.Add(item);
            }
        }

        private void portToolStripMenuItem_DropDownOpening(object sender, EventArgs e)
        {
            FillPortMenu();
        }

        private void portMenuItem_Click(object sender, EventArgs e)
        {
            OpenPort(((ToolStripMenuItem)sender).Text);
        }

        /// <summary>
        /// The message editor: one entry per message class registered in the factory's dictionary,
        /// grouped by the kind its message attribute gives.
        /// </summary>
        private void FillMessageMenu()
        {
            foreach (KeyValuePair<string, iBaseMessage> entry in MessageFactory.Instance.MessageDictionary)
            {
                Type type = entry.Value.GetType();
                PLC_Attributes.MessageAttribute attribute = (PLC_Attributes.MessageAttribute)type.GetCustomAttributes(typeof(PLC_Attributes.MessageAttribute), false).FirstOrDefault();
                string group = Print.FormatCamelCase(((attribute == null || attribute.Type == null) ? "Other" : attribute.Type) + " " +
                    ((attribute == null || attribute.Source == null) ? "" : attribute.Source));
                ToolStripMenuItem groupItem = messagesToolStripMenuItem.DropDownItems[group] as ToolStripMenuItem;
                if (groupItem == null)
                {
                    groupItem = new ToolStripMenuItem(group) { Name = group };
                    messagesToolStripMenuItem.DropDownItems.Add(groupItem);
                }
                groupItem.DropDownItems.Add(new ToolStripMenuItem(entry.Key, null, (sender, e) => OpenMessageEditor(type)) { Name = type.Name });
            }
        }

        /// <summary>
        /// Opens the message editor on a new message of the type; it sends through the send queue.
        /// </summary>
        private void OpenMessageEditor(Type type)
        {
            DynamicForm form = new DynamicForm((iBaseMessage)Activator.CreateInstance(type), _sendQueue, SerialPortName);
            if (form.ShowForm)
            {
                form.Show();
            }
        }

        /// <summary>
        /// Every window class marked [MainForm] gets an entry that opens it.
        /// </summary>
        private void FillWindowMenu()
        {
            foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
            {
                if (typeof(Form).IsAssignableFrom(type) && type.IsDefined(typeof(MainFormAttribute), false))
                {
                    windowsToolStripMenuItem.DropDownItems.Add(new ToolStripMenuItem(Print.FormatCamelCase(type.Name), null,
                        (sender, e) => ((Form)Activator.CreateInstance(type)).Show()) { Name = type.Name });
                }
            }
            windowsToolStripMenuItem.Enabled = windowsToolStripMenuItem.DropDownItems.Count > 0;
        }

        private void displayModeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (ToolStripMenuItem item in displayModeToolStripMenuItem.DropDownItems)
            {
                item.Checked = (item == sender);
            }
            DisplayMode = (GUI_DisplayModes)((ToolStripMenuItem)sender).Tag;
            // The panels are rebuilt for the new mode from the next system information.
            RemoveFamilyPanels();
            if (_currentSerialPort != null)
            {
                _sendQueue.QueueMessage(new Request_System_Information());
            }
        }

        private void exitToolStripMenuItem_Click(object sender, EventArgs e)
        {
            Close();
        }

        #endregion

        #region Serial Port and Initialization

        /// <summary>
        /// Opens the port with the command-line settings (baudrate, databits, stopbits, parity,
        /// handshake, rtsdisable) and initialises the modem on it.
        /// </summary>
        public void OpenPort(string portName)
        {
            CommandLineArguments arguments = new CommandLineArguments();
            if (_currentSerialPort != null)
            {
                RunScriptHooks(ScriptType.Disconnect, true);
            }
            _channel.Close();
            _currentSerialPort = null;
            _initializedComplete = false;
            if (!_channel.OpenSerialPort(portName, arguments.GetInt("baudrate", 57600), arguments.GetInt("databits", 8),
                (StopBits)arguments.GetInt("stopbits", 1), (Parity)arguments.GetInt("parity", 0),
                (Handshake)arguments.GetInt("handshake", 0), !arguments.Exists("rtsdisable")))
            {
                DisplayStatus(_logStatus, "Unable to open " + portName);
                BasicMessageBox("Unable to open " + portName, "Serial Port", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
            _currentSerialPort = _channel.SerialPort;
            Text = "PLC Application Suite - Version: " + _Version + "    Connected to: " + portName;
            _logQueue.QueueMessage(_channel.ToString());
            if (_initializePLCThread != null && _initializePLCThread.IsAlive)
            {
                _initializePLCThread.Abort();
            }
            _initializePLCThread = new Thread(InitializePLC) { IsBackground = true, Name = "PLC Initialization Thread" };
            _initializePLCThread.Start();
        }

        /// <summary>
        /// Asks the modem for its system information and loads the port configuration of the
        /// settings, trying Settings.ConnectionAttempts times. The reply itself is handled by the
        /// receive queue's handler, which learns the family and shows its panels.
        /// </summary>
        public void InitializePLC()
        {
            _initializedComplete = false;
            for (int trys = 1; ; trys++)
            {
                try
                {
                    DisplayStatus(_logStatus, "Initializing the PLC on " + SerialPortName);
                    Request_System_Information rsi = new Request_System_Information();
                    _sendQueue.QueueMessage(rsi);
                    System_Information si = (System_Information)WaitForResponse(rsi.Id, typeof(System_Information));

                    Port port = (Port)Enum.Parse(typeof(Port), Settings.Default.DefaultSCIPort);
                    Load_System_Config lsc = new Load_System_Config();
                    lsc.ConfigurationList.Add(new Load_Port_Configuration() { DataPort = port, DiagPort = port });
                    _sendQueue.QueueMessage(lsc);
                    Status_Reply sr = (Status_Reply)WaitForResponse(lsc.Id, typeof(Status_Reply));
                    if (sr.Status != StatusCode.Success)
                    {
                        string text = "Load System Configuration Failed. Return status = " + Print.Enum(sr.Status);
                        DisplayStatus(_logStatus, text);
                        BasicMessageBox(text, "Load Configuration Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        return;
                    }
                    _initializedComplete = true;
                    RunScriptHooks(ScriptType.Connect);
                    DisplayStatus(_logStatus, Print.Enum(si.Type) + " PLC initialized on " + SerialPortName);
                    return;
                }
                catch (MessageTimeOutException er)
                {
                    if (trys < Settings.Default.ConnectionAttempts)
                    {
                        _logQueue.QueueMessage(er.Message);
                        _logQueue.QueueMessage("Retrying to send the system configuration");
                        continue;
                    }
                    string text = er.Message + "\r\nPLC configuration failed.\r\nPlease reset and connect the PLC to " + SerialPortName + " before continuing.";
                    DisplayStatus(_logStatus, text);
                    BasicMessageBox(text, "Load Configuration Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    return;
                }
                catch (ApplicationClosingException)
                {
                    return;
                }
            }
        }

        public void InitializePrime(int modulation)
        {
            InitializePLC(modulation);
        }

        public void InitializeP1901(int modulation)
        {
            InitializePLC(modulation);
        }

        public void Initialize_PLC_LITE(int modulation)
        {
            InitializePLC(modulation);
        }

        /// <summary>
        /// After a PHY test resets the modem: initialises it again and sets back the modulation
        /// (a ModulationType) the test read before it started, keeping the other TX settings.
        /// </summary>
        private void InitializePLC(int modulation)
        {
            InitializePLC();
            if (_initializedComplete)
            {
                Request_PHY_Parameters request = new Request_PHY_Parameters();
                _sendQueue.QueueMessage(request);
                PHY_Parameters parameters = (PHY_Parameters)WaitForResponse(request.Id, typeof(PHY_Parameters));
                Set_PHY_TX_Parameters set = new Set_PHY_TX_Parameters();
                set.Flags = (PHY_TX_Flags)parameters.Flags & (PHY_TX_Flags.FEC_ON | PHY_TX_Flags.TX_ROBO_Mode | PHY_TX_Flags.PRM_OR_TMR);
                set.Modulation = (ModulationType)modulation;
                set.TransmitLevel = parameters.TransmitLevel;
                set.ToneMask = parameters.TX_ToneMask;
                set.Subbands = parameters.Subbands;
                _sendQueue.QueueMessage(set);
            }
        }

        #endregion

        #region Received Messages and Panels

        /// <summary>
        /// Runs on the receive queue's thread for every message, before the waits see it.
        /// </summary>
        private void _receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            RecordReceived(msg);
            LogMessage("Received: ", msg);
            System_Information si = msg as System_Information;
            if (si != null)
            {
                // The family decides how later frames decode and which panels show.
                BaseMessage.PLC_Type = si.Type;
                BaseMessage.FirmwareVersion = BitConverter.ToUInt32(si.Firmware_Version, 0);
                BaseMessage.HardwareVersion = si.HardwareRevision;
                if (_initializedComplete)
                {
                    RunScriptHooks(ScriptType.Ping);
                }
                BeginInvoke(new Action<System_Information>(ShowSystemInformation), si);
            }
            RoutePanelMessage(msg);
        }

        /// <summary>
        /// Shows the reply in the panel of its class, building the family's panels when the
        /// family (or the display mode) changed.
        /// </summary>
        private void ShowSystemInformation(System_Information si)
        {
            Type panelType = _systemInfoPanelTypes[si.GetType()];
            if (_systemInfoPanel == null || _systemInfoPanel.GetType() != panelType)
            {
                CreateFamilyPanels(panelType);
            }
            _systemInfoPanel.SetInformationPanel(si);
            if (si.Type == DeviceType.CHANNEL_ANALYZER && !Application.OpenForms.OfType<ChannelAnalyzer>().Any())
            {
                new ChannelAnalyzer(this).Show();
            }
        }

        /// <summary>
        /// The panels of the family (BaseMessage.PLC_Type) for the display mode go here, each on a
        /// tab of tabControlPanels. Showing the information panel asks for a fresh reply, except
        /// in Zero Configuration mode.
        /// </summary>
        private void CreateFamilyPanels(Type systemInfoPanelType)
        {
            RemoveFamilyPanels();
            _systemInfoPanel = (SystemInfoUserControl)Activator.CreateInstance(systemInfoPanelType);
            tabPageSystemInformation.Controls.Add(_systemInfoPanel);
            _systemInfoPanel.Visible = true;
            AddFamilyPanels();
        }

        private void RemoveFamilyPanels()
        {
            RemovePanelPages();
            if (_systemInfoPanel != null)
            {
                tabPageSystemInformation.Controls.Remove(_systemInfoPanel);
                _systemInfoPanel.Dispose();
                _systemInfoPanel = null;
            }
        }

        #endregion

        #region Waiting for Messages

        /// <summary>
        /// The last messages received, numbered as they came, and for each message id the number
        /// of messages received when a frame of that id (its first byte) was last sent: a wait
        /// also takes a reply that came after its request was sent but before the wait began. A
        /// message a wait returns is taken out, so the next wait gets the one after it. A wait
        /// first queues an empty frame behind its request; once the send queue has passed it, the
        /// request's send is marked.
        /// </summary>
        private const int ReceivedHistoryLength = 64;
        private const int SendQueuePassTimeout = 1000;
        private List<KeyValuePair<long, iBaseMessage>> _receivedHistory = new List<KeyValuePair<long, iBaseMessage>>();
        private Dictionary<uint, long> _sentAt = new Dictionary<uint, long>();
        private long _receivedCount;
        private long _emptyFramesQueued;
        private long _emptyFramesSent;

        private void RecordSent(byte[] frame)
        {
            lock (_receivedHistory)
            {
                if (frame.Length == 0)
                {
                    _emptyFramesSent++;
                    Monitor.PulseAll(_receivedHistory);
                }
                else
                {
                    _sentAt[frame[0]] = _receivedCount;
                }
            }
        }

        private void RecordReceived(iBaseMessage msg)
        {
            lock (_receivedHistory)
            {
                _receivedHistory.Add(new KeyValuePair<long, iBaseMessage>(++_receivedCount, msg));
                if (_receivedHistory.Count > ReceivedHistoryLength)
                {
                    _receivedHistory.RemoveAt(0);
                }
            }
        }

        /// <summary>
        /// Offers the monitor the messages of the history that came after the last send of their
        /// id, up to the first it takes.
        /// </summary>
        private void OfferReceived(System_GUI_MessageMonitor mm)
        {
            long emptyFrame;
            lock (_receivedHistory)
            {
                emptyFrame = ++_emptyFramesQueued;
            }
            _sendQueue.QueueMessage(new byte[0]);
            lock (_receivedHistory)
            {
                while (_emptyFramesSent < emptyFrame)
                {
                    if (!Monitor.Wait(_receivedHistory, SendQueuePassTimeout))
                    {
                        return;
                    }
                }
                long sentAt;
                foreach (KeyValuePair<long, iBaseMessage> entry in _receivedHistory)
                {
                    if (_sentAt.TryGetValue(entry.Value.Id, out sentAt) && entry.Key > sentAt)
                    {
                        mm.Offer(entry.Value);
                        if (mm.Message != null)
                        {
                            return;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Waits for a message with the id (of the type or a subclass, from the origin) on the
        /// receive queue. A timeout of -1 waits with no limit. Throws MessageTimeOutException on
        /// timeout and ApplicationClosingException when the window closes.
        /// </summary>
        public iBaseMessage WaitForResponse(uint id, Type type = null, Origin origin = Origin.ANY, int timeout = DefaultTimeout)
        {
            using (System_GUI_MessageMonitor mm = new System_GUI_MessageMonitor(id, type, origin, _receiveQueue))
            {
                return WaitForMonitor(mm, timeout, "Timeout waiting for Message Id = " + Print.Enum(id) +
                    ((type == null) ? "" : "  Type = " + type.Name));
            }
        }

        public iBaseMessage WaitForResponse(uint id, int timeout)
        {
            return WaitForResponse(id, null, Origin.ANY, timeout);
        }

        /// <summary>
        /// The same wait with the id given as a member of a message-id enum.
        /// </summary>
        public iBaseMessage WaitForResponse(Enum id, Type type, Origin origin = Origin.ANY, int timeout = DefaultTimeout)
        {
            return WaitForResponse(Convert.ToUInt32(id), type, origin, timeout);
        }

        /// <summary>
        /// Waits for a message with any of the ids.
        /// </summary>
        public iBaseMessage WaitForResponse(List<uint> idList, Origin origin, int timeout)
        {
            using (System_GUI_MessageMonitor mm = new System_GUI_MessageMonitor(idList, origin, _receiveQueue))
            {
                return WaitForMonitor(mm, timeout, "Timeout waiting for Message Ids = " + string.Join(", ", idList));
            }
        }

        private iBaseMessage WaitForMonitor(System_GUI_MessageMonitor mm, int timeout, string timeoutText)
        {
            OfferReceived(mm);
            int rc = WaitHandle.WaitAny(new WaitHandle[] { mm.MessageEvent, _shutdownEvent }, timeout);
            if (rc == WaitHandle.WaitTimeout)
            {
                throw new MessageTimeOutException(timeoutText);
            }
            if (rc != 0)
            {
                throw new ApplicationClosingException("Application is closing");
            }
            iBaseMessage msg = mm.Message;
            lock (_receivedHistory)
            {
                _receivedHistory.RemoveAll(entry => entry.Value == msg);
            }
            return msg;
        }

        /// <summary>
        /// Waits for the other end's acknowledgement of a file-transfer message: a data-transfer
        /// indication from the PLC (id 0) carrying a file-transfer ACK, skipping the local confirms
        /// and other traffic. Throws MessageCanceledException when the other end cancels and
        /// InvalidMessageException on another file-transfer step.
        /// </summary>
        public void WaitForACK()
        {
            while (true)
            {
                iDataTransfer dt = FileTransferMessage(WaitForDataTransfer(false));
                if (dt != null && dt.MessageType == User_Messages.MessageType.File_Transfer)
                {
                    if (dt.MessageSubtype == MessageSubtype.ACK)
                    {
                        return;
                    }
                    if (dt.MessageSubtype == MessageSubtype.CANCEL)
                    {
                        throw new MessageCanceledException("File transfer canceled by the other end", null);
                    }
                    throw new InvalidMessageException("File transfer ACK expected, received " + Print.Enum(dt.MessageSubtype));
                }
            }
        }

        /// <summary>
        /// Waits for the local PLC's confirm of a data transfer, skipping indications.
        /// </summary>
        public void WaitForConfirm()
        {
            WaitForDataTransfer(true);
        }

        private iBaseMessage WaitForDataTransfer(bool confirm)
        {
            while (true)
            {
                iBaseMessage msg = WaitForResponse(0u, null, Origin.Device);
                if ((msg is Data_Transfer_Confirm_G3 || msg is Data_Transfer_Confirm_LITE) == confirm)
                {
                    return msg;
                }
            }
        }

        #endregion

        #region Link Quality Report

        /// <summary>
        /// Asks the PLC for link-quality reports (the LinkQualityControlMask bits) every 5 seconds.
        /// </summary>
        public void StartLinkQualityReport(ushort mask)
        {
            Link_Quality_Control linkQualityControl = new Link_Quality_Control();
            linkQualityControl.ControlMask = (LinkQualityControlMask)mask;
            linkQualityControl.ReportInterval = 5;
            _sendQueue.QueueMessage(linkQualityControl);
        }

        public void StopLinkQualityReport()
        {
            Link_Quality_Control linkQualityControl = new Link_Quality_Control();
            linkQualityControl.ControlMask = LinkQualityControlMask.Disable_All;
            linkQualityControl.ReportInterval = 0;
            _sendQueue.QueueMessage(linkQualityControl);
        }

        #endregion

        #region Status and Message Boxes

        /// <summary>
        /// Shows the text in the status bar; callable from any thread.
        /// </summary>
        public void DisplayStatus(ToolStripStatusLabel status, string text)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new Action<ToolStripStatusLabel, string>(DisplayStatus), status, text);
            }
            else
            {
                status.Text = text.Replace("\r\n", " ");
            }
        }

        /// <summary>
        /// Shows the text in the status bar and the log.
        /// </summary>
        public void DisplayMessage(string text)
        {
            DisplayStatus(_logStatus, text);
            _logQueue.QueueMessage(text);
        }

        /// <summary>
        /// A message box over the window; callable from any thread (it does not wait there).
        /// </summary>
        public void BasicMessageBox(string text, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK,
            MessageBoxIcon icon = MessageBoxIcon.Information)
        {
            ShowMessage(text, caption, buttons, icon);
        }

        /// <summary>
        /// The same box with { text, caption, buttons, icon } in an array.
        /// </summary>
        public void BasicMessageBox(object[] parameters)
        {
            BasicMessageBox((string)parameters[0], (string)parameters[1], (MessageBoxButtons)parameters[2], (MessageBoxIcon)parameters[3]);
        }

        #endregion

        /// <summary>
        /// Ends every wait, queue and logger thread.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (_currentSerialPort != null)
            {
                RunScriptHooks(ScriptType.Disconnect, true);
            }
            StopScripts();
            _shutdownEvent.Set();
            _channel.Close();
            MessageQueue.KillQueues();
            StringQueue.KillQueues();
            LogControl._KillLoggerEvent.Set();
            base.OnFormClosed(e);
        }
    }

    public enum GUI_DisplayModes { Basic, Intermediate, ZeroConfiguration };

    public enum ScriptType { All, MenuItem, Button, Form, Modem, Settings, System, Commands, Prime_Commands, _PLC, _Test,
        Valiant_Only, Connect, Disconnect, Ping };

    public enum ScriptTarget { Host, PLC };
}
