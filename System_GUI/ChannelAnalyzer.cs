/*
 * Runs a channel analyzer window that talks to a PLC device only through the send and receive
 * queues of the shared Basic form. On construction it starts a background thread that requests
 * system information, loads a port configuration, then sends analyzer TX or RX settings according
 * to the device mode. Incoming data indications are converted from counts to volts, plotted on the
 * graph, and folded into an RMS value shown every 5120 samples. In continuous mode, each completed
 * transfer triggers a new upload request until the mode is ended. Raw captures can be appended to
 * a binary file, and graph points can be saved to or loaded from text files.
 */
using System;
using System.Drawing;
using System.IO;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using ZedGraph;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;


namespace System_GUI
{
    public partial class ChannelAnalyzer : ApplicationForm
    {
        /// <summary>
        /// Static, so all instances share it. It is overwritten whenever a System_Information
        /// message arrives, and SetMenuMode then uses it to choose which menus are visible.
        /// </summary>
        public static DeviceMode _DeviceMode = DeviceMode.RX_Performace_Test;

        private Basic _BasicForm;
        private bool _InitializedComplete;
        private Thread _intializePLCThread = null;
        private bool _ContinuousMode;

        private ToolStripMenuItem _DisplayRawDataMenuItem;
        private bool _DisplayRawData;

        /// <summary>
        /// X-axis length in samples. It starts at 512 and doubles when plotted data runs past it;
        /// ResetGraphs returns it to 512.
        /// </summary>
        private int _timeScale = 512;
        /// <summary>
        /// X coordinate for the next captured sample. It is reset to 0 only by ResetGraphs. The
        /// save handler treats a value of 0 as meaning the points came from a text file and are
        /// already counts.
        /// </summary>
        private int _time = 0; 
        /// <summary>
        /// Extremes of the raw payload counts, not volts. Each starts at the opposite limit, so the
        /// first sample sets both.
        /// </summary>
        private Int32 _MinValue = Int32.MaxValue;
        private Int32 _MaxValue = Int32.MinValue;
        private string _Filename;
        /// <summary>
        /// Running sum of squared volts. Together with _SampleCounter it carries across messages,
        /// so an RMS window can span several data indications.
        /// </summary>
        public double _RMS_Sum = 0;
        public int _SampleCounter = 0;
        public double _RMS;
        /// <summary>
        /// Point list bound to the graph's single curve in the constructor. Adding to it or
        /// clearing it changes what the next refresh draws.
        /// </summary>
        PointPairList _Data_List = new PointPairList();

        /// <summary>
        /// Set to false when InitializePLC starts. Set to true at the end of any pass that raises
        /// none of the caught exceptions, whether or not the device accepted the configuration.
        /// </summary>
        public bool InitializedComplete
        {
            get { return _InitializedComplete; }
            set
            {
                _InitializedComplete = value;
            }
        }

        /// <summary>
        /// Starts the PLC initialization on a background thread. Any initialization
        /// thread that is still running is aborted first.
        /// </summary>
        public void InitializePort()
        {
            // Only one initialization thread is tracked here. Thread.Abort raises
            // ThreadAbortException inside InitializePLC, where it is caught.
            if (_intializePLCThread != null && _intializePLCThread.IsAlive)
            {
                _intializePLCThread.Abort();
            }
            _intializePLCThread = new Thread(InitializePLC);
            // A background thread does not keep the process alive if the form closes while it is
            // still waiting for a reply.
            _intializePLCThread.IsBackground = true;
            _intializePLCThread.Name = "Channel Analyzer Initialization Thread";
            _intializePLCThread.Start();
        }

        /// <summary>
        /// Runs on a worker thread. Each pass sends its requests in order and blocks in
        /// WaitForResponse for each reply. Timeouts and invalid messages restart the whole sequence
        /// from the system information request. For example, with ConnectionAttempts = 3, the first
        /// two failures log and retry, and the third reports the failure and stops.
        /// </summary>
        public void InitializePLC()
        {
            _InitializedComplete = false;
            int trys = 0;
            while (true)
            {
                try
                {
                    // The System_Information reply supplies si.Mode, which later selects the TX or
                    // RX setup. The receive handler also sees this reply and updates the menus.
                    Request_System_Information rsi = new Request_System_Information();
                    _BasicForm._sendQueue.QueueMessage(rsi);

                    iBaseMessage bm = _BasicForm.WaitForResponse(PLC_Host_Message_Library.HostMessageId.System_Information, typeof(System_Information));
                    System_Information si = bm as System_Information;
                    Load_System_Config lsc = new Load_System_Config();
                    // A single port configuration routes both data and diagnostics through
                    // Message_Port.
                    Load_Port_Configuration lpc = new Load_Port_Configuration() { DataPort = Port.Message_Port, DiagPort = Port.Message_Port };
                    lsc.ConfigurationList.Add(lpc);
                    _BasicForm._sendQueue.QueueMessage(lsc);

                    bm = _BasicForm.WaitForResponse(PLC_Host_Message_Library.HostMessageId.Status_Reply, typeof(PLC_Host_Message_Library.Status_Reply));
                    Status_Reply sr = bm as PLC_Host_Message_Library.Status_Reply;

                    bool configAccepted = false;
                    // The mode-specific steps below run only after a good reply. When
                    // HardwareVersion is 0, Message_Field_Error is also taken as accepted.
                    if ((sr.Status == StatusCode.Status_OK) || ((PLC_Message_Library.BaseMessage.HardwareVersion == 0 && sr.Status == StatusCode.Message_Field_Error)))
                    {
                        configAccepted = true;
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(256);
                        sb.AppendFormat("Load System Configuration Failed.\r\n");
                        sb.AppendFormat("Return status = {0}\r\nHardware Version = {1}", ApplicationSuiteLibrary.Print.Enum(sr.Status), BaseMessage.HardwareVersion);
                        _BasicForm.DisplayStatus(_BasicForm._logStatus, sb.ToString());
                        _BasicForm.BasicMessageBox(sb.ToString());
                    }




                    // In RX_Performace_Test mode the analyzer transmitter is set up: 512 chirp
                    // length, tones 86 to 182, TX level 16. configAccepted stays true only when
                    // the reply is Status_OK.
                    if (configAccepted && si.Mode == DeviceMode.RX_Performace_Test)
                    {
                        Set_Analyzer_TX_Parameters atx = new Set_Analyzer_TX_Parameters();
                        atx.ChirpLength = 512;
                        atx.ToneStart = 86;
                        atx.ToneEnd = 182;
                        atx.TX_Level = 16;
                        _BasicForm._sendQueue.QueueMessage(atx);
                        // wait for reply
                        bm = _BasicForm.WaitForResponse(atx.Id, typeof(PLC_Host_Message_Library.Status_Reply));
                        sr = bm as PLC_Host_Message_Library.Status_Reply;
                        if ( sr.Status == StatusCode.Status_OK)
                        {
                            configAccepted = true;
                        }

                    }

                    // In Channel_Analyzer mode the receiver is set up for a single capture, with
                    // AGC off and a fixed gain of 0. configAccepted is cleared first and set again
                    // only when the reply is Status_OK.
                    if (configAccepted && si.Mode == DeviceMode.Channel_Analyzer)
                    {
                        Set_Analyzer_RX_Parameters arx = new Set_Analyzer_RX_Parameters();
                        arx.AGC = AGC.Disble;
                        arx.GainValue = 0;
                        arx.CaptureMode = Analzer_Capture_Mode.Once;
                        _BasicForm._sendQueue.QueueMessage(arx);
                        // wait for reply
                        bm = _BasicForm.WaitForResponse(arx.Id, typeof(PLC_Host_Message_Library.Status_Reply));
                        configAccepted = false;
                        sr = bm as PLC_Host_Message_Library.Status_Reply;
                        if (sr.Status == StatusCode.Status_OK)
                        {
                            configAccepted = true;
                        }
                    }

                    // Reached after the sequence runs without exception, even if one of the setup
                    // replies was rejected.
                    _InitializedComplete = true;
                }
                catch (MessageTimeOutException er)
                {
                    // The retry count is shared by both exception types, so timeouts and invalid
                    // messages together use up ConnectionAttempts.
                    trys++;
                    if (trys < PLC_Application_Suite.Properties.Settings.Default.ConnectionAttempts)
                    {
                        _BasicForm._logQueue.QueueMessage(er.Message);
                        _BasicForm._logQueue.QueueMessage("Retrying to send the system configuration");
                        // The continue restarts the while loop, so the system information request
                        // is sent again from the start.
                        continue;
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(256);
                        sb.Append(er.Message + "\r\n");
                        sb.AppendFormat("PLC configuration failed.\r\n");
                        // A null current port means there was nothing to connect to, so the
                        // message says so rather than naming a port.
                        if (_BasicForm._currentSerialPort == null)
                        {
                            sb.AppendFormat("There are no available serial ports.");
                        }
                        else
                        {
                            sb.AppendFormat("Please reset and connect the PLC to {0} before continuing.", _BasicForm._currentSerialPort.PortName);
                        }
                        _BasicForm.DisplayStatus(_BasicForm._logStatus, sb.ToString());
                        _BasicForm.BasicMessageBox(sb.ToString(), "Load Configuration Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                }
                catch (InvalidMessageException er)
                {
                    // This branch mirrors the timeout handler: log and retry until the attempt
                    // limit is reached, then show an error box and stop.
                    trys++;
                    if (trys < PLC_Application_Suite.Properties.Settings.Default.ConnectionAttempts)
                    {
                        _BasicForm._logQueue.QueueMessage(er.Message);
                        _BasicForm._logQueue.QueueMessage("Retrying to send the system configuration");
                        continue;
                    }
                    else
                    {
                        StringBuilder sb = new StringBuilder(256);
                        sb.Append(er.Message + "\r\n");
                        sb.AppendFormat("PLC configuration failed.\r\n");
                        if (_BasicForm._currentSerialPort == null)
                        {
                            sb.AppendFormat("There are no available serial ports.");
                        }
                        else
                        {
                            sb.AppendFormat("Please reset and connect the PLC to {0} before continuing.", _BasicForm._currentSerialPort.PortName);
                        }
                        _BasicForm.DisplayStatus(_BasicForm._logStatus, sb.ToString());
                        _BasicForm.BasicMessageBox(sb.ToString(), "Load Configuration Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        break;
                    }
                }
                catch (ApplicationClosingException)
                {

                }
                catch (ThreadAbortException )
                {

                }

                // One full pass ends the loop. The loop repeats only through the continue
                // statements in the retry branches.
                break;
            }
            // Clearing the field lets InitializePort start a new thread without trying to abort
            // this one. After Thread.Abort, the runtime re-raises ThreadAbortException at the end
            // of its catch block, so this line does not run for an aborted thread.
            _intializePLCThread = null;
        }

        public string Filename { get { return _Filename; } set { _Filename = value; } }

        /// <summary>
        /// Wires the form to the shared Basic form's queues, configures the graph, and starts
        /// initialization. The startup thread is not stored in _intializePLCThread, so
        /// InitializePort neither sees nor aborts it.
        /// </summary>
        public ChannelAnalyzer(Basic baseForm)
        {
            CommandLineArguments cla = new CommandLineArguments();

            _BasicForm = baseForm;
            _ContinuousMode = false;
            _DisplayRawData = false;

            InitializeComponent();

            _Version = "1.0.1.0";

            // The separator is inserted at index 0 first. The item is then inserted at index 0, so
            // it sits above the separator at the top of the log's context menu.
            logControl.InsertContextMenuSeperator(0);
            _DisplayRawDataMenuItem = logControl.InsertContextMenuItem(0, "Display Raw Data");
            _DisplayRawDataMenuItem.CheckOnClick = true;
            _DisplayRawDataMenuItem.Checked = false;
            _DisplayRawDataMenuItem.Click += DisplayRawDataMenuItem_Click;

            // The "lograw" command-line switch turns raw frame logging on from startup, and the
            // menu check mark is set to match.
            if (cla.Exists("lograw"))
            {
                _DisplayRawDataMenuItem.Checked = true;
                _DisplayRawData = true;
            }

            this.Text = "Channel Analyzer - Version: " + _Version + "    Connected to: " + Basic.BasicForm.SerialPortName;

            // A static setting that applies to every Data_Transfer message, not only those for
            // this form. It selects 16-bit payload handling.
            PLC_Host_Message_Library.Data_Transfer.DataTransferMode = PLC_Host_Message_Library.DataTransferMode.uint16;

            // These handlers are raised by the queues. Except where they marshal to the UI thread
            // themselves, they run on whatever thread the queue uses.
            _BasicForm._receiveQueue.MessageEventHandler += _receiveQueue_MessageEventHandler;
            _BasicForm._receiveQueue.RawMessageEventHandler += _receiveQueue_RawMessageEventHandler;
            _BasicForm._sendQueue.MessageEventHandler += _sendQueue_MessageEventHandler;
            _BasicForm._sendQueue.RawMessageEventHandler += _sendQueue_RawMessageEventHandler;
            zedGraphControl_Data.ContextMenuBuilder += zedGraphControl_ContextMenuBuilder;


            zedGraphControl_Data.GraphPane.IsFontsScaled = false;
            zedGraphControl_Data.GraphPane.Title.Text = "";
            zedGraphControl_Data.GraphPane.TitleGap = 0;
            // Gradient fill for the chart background, running from a light teal to white at a
            // 45-degree angle.
            zedGraphControl_Data.GraphPane.Chart.Fill = new Fill(Color.FromArgb(189, 217, 217), Color.White, 45F);

            zedGraphControl_Data.GraphPane.XAxis.MajorGrid.IsVisible = false;
            zedGraphControl_Data.GraphPane.XAxis.MinorGrid.IsVisible = false;
            zedGraphControl_Data.GraphPane.XAxis.IsVisible = true;
            zedGraphControl_Data.GraphPane.XAxis.Scale.Min = 0;
            // With _timeScale at 512, integer division gives a minor step of 512/50 = 10 and a
            // major step of 512/10 = 51. ResetGraphs and the receive path use different divisors.
            zedGraphControl_Data.GraphPane.XAxis.Scale.Max = _timeScale;
            zedGraphControl_Data.GraphPane.XAxis.MajorTic.IsInside = true;
            zedGraphControl_Data.GraphPane.XAxis.Title.IsVisible = false;
            zedGraphControl_Data.GraphPane.XAxis.Scale.FontSpec.Size = 12;
            zedGraphControl_Data.GraphPane.XAxis.Scale.MinorStep = _timeScale / 50;
            zedGraphControl_Data.GraphPane.XAxis.Scale.MajorStep = _timeScale / 10;
            zedGraphControl_Data.GraphPane.XAxis.MinorTic.IsAllTics = false;
            zedGraphControl_Data.GraphPane.XAxis.MajorTic.Size = zedGraphControl_Data.GraphPane.XAxis.MajorTic.Size / 2;

            zedGraphControl_Data.GraphPane.YAxis.Title.IsVisible = false;
            zedGraphControl_Data.GraphPane.YAxis.MajorGrid.IsZeroLine = true;
            // A range of ±1.5 matches the volt scaling in the receive handler, where a count of
            // ±2048 maps to ±1.5.
            zedGraphControl_Data.GraphPane.YAxis.Scale.Min = -1.5;
            zedGraphControl_Data.GraphPane.YAxis.Scale.Max = 1.5;
            zedGraphControl_Data.GraphPane.YAxis.MajorGrid.IsVisible = true;
            zedGraphControl_Data.GraphPane.YAxis.MajorGrid.Color = Color.LightGray;
            zedGraphControl_Data.GraphPane.YAxis.MajorGrid.DashOff = 0;

            zedGraphControl_Data.GraphPane.YAxis.MinorGrid.IsVisible = false;

            zedGraphControl_Data.GraphPane.YAxis.ScaleFormatEvent += YAxis_ScaleFormatEvent;
            zedGraphControl_Data.GraphPane.YAxis.Scale.FontSpec.Size = 12;
            zedGraphControl_Data.GraphPane.YAxis.MinorTic.IsAllTics = false;
            zedGraphControl_Data.GraphPane.YAxis.MajorTic.Size = zedGraphControl_Data.GraphPane.YAxis.MajorTic.Size / 2;

            // The curve holds _Data_List, so samples added to that list appear on the next
            // RefreshGrid. ResetGraphs relies on this curve being at index 0.
            LineItem myCurve = zedGraphControl_Data.GraphPane.AddCurve("Data", _Data_List, Color.BlueViolet, SymbolType.None);

            zedGraphControl_Data.GraphPane.Legend.Position = LegendPos.Right;
            zedGraphControl_Data.GraphPane.Legend.Border.IsVisible = false;


            myCurve.Line.Width = 2;
            zedGraphControl_Data.AxisChange();

            // Initialization runs off the UI thread because WaitForResponse blocks until each
            // reply arrives.
            Thread startUpThread = new Thread(InitializePLC);
            startUpThread.Name = "Channel Analyzer Init Thread";
            startUpThread.IsBackground = true;
            startUpThread.Start();
        }

        /// <summary>
        /// Logs every queued outgoing message in blue-violet, whatever the raw-data setting.
        /// </summary>
        private void _sendQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            logControl.Log(Color.BlueViolet, "Sending msg: {0}", msg.ToString());
        }

        /// <summary>
        /// CheckOnClick has already toggled Checked by the time this runs, so the flag copies the
        /// new state.
        /// </summary>
        void DisplayRawDataMenuItem_Click(object sender, EventArgs e)
        {
            _DisplayRawData = _DisplayRawDataMenuItem.Checked;
        }

        /// <summary>
        /// Y-axis labels are plain ToString values, with no fixed decimal format.
        /// </summary>
        private string YAxis_ScaleFormatEvent(GraphPane pane, Axis axis, double val, int index)
        {
            return val.ToString();
        }

        /// <summary>
        /// ZedGraph calls this while building its context menu. The analyzer commands are appended
        /// after ZedGraph's own items.
        /// </summary>
        private void zedGraphControl_ContextMenuBuilder(ZedGraphControl sender, ContextMenuStrip menuStrip, Point mousePt, ZedGraphControl.ContextMenuObjectState objState)
        {
            int count = menuStrip.Items.Count;
            menuStrip.Items.Add(new ToolStripSeparator());
            menuStrip.Items.Add(new ToolStripMenuItem("Reset Graphs", null, this.ResetGraphs_Click));
            menuStrip.Items.Add(new ToolStripSeparator());
            menuStrip.Items.Add(new ToolStripMenuItem("Start Channel Analyzer", null, this.toolStripMenuItem_Start_Click));
            menuStrip.Items.Add(new ToolStripMenuItem("Run Analyzer Continuously", null, this.toolStripMenuItem_Continuously_Click));
            menuStrip.Items.Add(new ToolStripMenuItem("End Analyzer Continuous Mode", null, this.toolStripMenuItem_EndContinuousMode_Click));
            menuStrip.Items.Add(new ToolStripSeparator());
            menuStrip.Items.Add(new ToolStripMenuItem("Save Graph Data", null, this.saveGraphDataToolStripMenuItem_Click));
            menuStrip.Items.Add(new ToolStripMenuItem("Display Graph Data", null, this.displayGraphDataToolStripMenuItem_Click));
            menuStrip.Items.Add(new ToolStripSeparator());
        }

        /// <summary>
        /// Returns the axes and the point list to their startup ranges. The RMS sum and sample
        /// counter are not reset, so a partial RMS window carries over. The minor step is 512/64 =
        /// 8 and the major step is 512/512 = 1.
        /// </summary>
        private void ResetGraphs_Click(object sender, EventArgs  e)
        {
            _MaxValue = Int32.MinValue;
            _MinValue = Int32.MaxValue;

            _timeScale = 512;
            _time = 0;

            zedGraphControl_Data.GraphPane.XAxis.Scale.Max = _timeScale;
            zedGraphControl_Data.GraphPane.XAxis.Scale.MinorStep = _timeScale / 64;
            zedGraphControl_Data.GraphPane.XAxis.Scale.MajorStep = _timeScale / 512;

            zedGraphControl_Data.GraphPane.YAxis.Scale.Min = -1.5;
            zedGraphControl_Data.GraphPane.YAxis.Scale.Max = 1.5;

            _Data_List.Clear();
            zedGraphControl_Data.GraphPane.CurveList[0].Clear();

            // Goes through RefreshGrid because this method is also called from data-loading paths.
            RefreshGrid(zedGraphControl_Data);
        }

        private void _sendQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            // (not the empty frames the main window's waits queue behind their requests)
            if (_DisplayRawData && message.Length > 0)
            {
                ByteArray ba = new ByteArray(message);
                logControl.Log(Color.Brown, string.Format("Sending: Raw Msg Data:\r\n{0}\r\n", ba.ToString()));
            }
        }

        /// <summary>
        /// Frames longer than 10 bytes whose first byte is 0 are appended as-is to Filename. The
        /// file is opened in append mode and closed again for each frame, so its contents are
        /// back-to-back frames.
        /// </summary>
        private void _receiveQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            if (_DisplayRawData)
            {
                ByteArray ba = new ByteArray(message);
                logControl.Log(Color.DarkGreen, string.Format("Receive: Raw Msg Data:\r\n{0}\r\n",ba.ToString()));
            }
            if ( message.Length > 10 && message[0] == 0 )
            {
                if (Filename != null && Filename.Length > 0)
                {
                    using( FileStream fs = new FileStream(Filename, FileMode.Append, FileAccess.Write))
                    {
                        fs.Write(message, 0, message.Length);
                        fs.Close();
                    }
                }
            }
        }

        delegate void RefreshGraphDelegate(Control control);

        delegate void SetMenuModeDelegate(DeviceMode dm);
        /// <summary>
        /// BeginInvoke queues the call on the UI thread and returns at once. RX_Performace_Test
        /// hides the Start menu and the graph's extra commands. Channel_Analyzer removes the
        /// builder before adding it so it is never attached twice. Custom waveform mode shows only
        /// the waveform start and stop items. Any other mode leaves the menus unchanged.
        /// </summary>
        private void SetMenuMode(DeviceMode dm)
        {
            if (this.InvokeRequired)
            {
                BeginInvoke(new SetMenuModeDelegate( SetMenuMode), new object[] { dm }); return;
            }
            else
            {
                if (dm == DeviceMode.RX_Performace_Test)
                {
                    this .startToolStripMenuItem.Visible = false;
                   zedGraphControl_Data.ContextMenuBuilder -= zedGraphControl_ContextMenuBuilder;

                }
                else if (dm == DeviceMode.Channel_Analyzer)
                {
                    zedGraphControl_Data.ContextMenuBuilder -= zedGraphControl_ContextMenuBuilder;
                    zedGraphControl_Data.ContextMenuBuilder += zedGraphControl_ContextMenuBuilder;
                    this.startToolStripMenuItem.Visible = true;
                    startAnalyzerToolStripMenuItem.Visible = true;
                    runContinuouslyToolStripMenuItem.Visible = true;
                    endContinuousModToolStripMenuItem.Visible = true;
                    startWaveformToolStripMenuItem.Visible = false;
                    stopWaveformTXToolStripMenuItem.Visible = false;
                }
                else if (dm == DeviceMode.Channel_Analyzer_Custom_Waveform)
                {
                    zedGraphControl_Data.ContextMenuBuilder -= zedGraphControl_ContextMenuBuilder;
                    this.startToolStripMenuItem.Visible = true;
                    startAnalyzerToolStripMenuItem.Visible = false;
                    runContinuouslyToolStripMenuItem.Visible = false;
                    endContinuousModToolStripMenuItem.Visible = false;
                    startWaveformToolStripMenuItem.Visible = true;
                    stopWaveformTXToolStripMenuItem.Visible = true;
                }
            }
        }

        /// <summary>
        /// Only data indications are marshaled to the UI thread, using Invoke, which blocks the
        /// queue thread until the UI finishes. Other messages are logged and handled on the
        /// caller's thread. LoadData calls this directly with a null sender.
        /// </summary>
        private void _receiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            if (this.InvokeRequired && msg is PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer)
            {
                Invoke(new MethodInvoker(delegate { _receiveQueue_MessageEventHandler(sender, msg); })); return;
            }
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("Received Msg: {0}", msg.ToString());
            logControl.Log(msg.MessageTime, sb.ToString(), Color.Blue);
            
            if (msg is System_Information)
            {
                System_Information si = msg as System_Information;
                _DeviceMode = si.Mode;
                SetMenuMode(_DeviceMode);
            }
            else if (msg is PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer)
            {
                PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer dt = msg as PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer;

                Status_Reply sr = new Status_Reply(default(HostMessageId));
                sr.Origin = PLC_Message_Library.Origin.Host;
                sr.Status = StatusCode.Status_OK;

                for(int i = 0; i < dt.DataPayload.Length; i++)
                {
                    // Converts a count to volts as count × 3 / 4096. For example, 1024 gives 3072
                    // / 4096 = 0.75, and 2048 gives 1.5. The multiplication happens in the
                    // payload's own element type before the cast.
                    double y = (double)(dt.DataPayload[i] * 3 ) / 4096.0;

                    //Calculate the RMS Value
                    _RMS_Sum = _RMS_Sum + (Math.Pow(y, 2)); //generates RMS value
                    _SampleCounter = _SampleCounter + 1; //count the number of samples

                    // Every 5120 samples the RMS is shown and the window restarts. For example,
                    // 5120 samples of 0.75 sum to 2880. Dividing gives a mean of 0.5625, whose
                    // square root is 0.75, displayed as "0.7500".
                    if(_SampleCounter==5120)
                    {
                        double RMS_Calc = _RMS_Sum / _SampleCounter;
                        _RMS = Math.Sqrt(RMS_Calc);
                        SetText(textBox_RMS, string.Format("{0:0.0000}", _RMS));
                        _RMS = 0;
                        _RMS_Sum = 0;
                        _SampleCounter = 0;
                    }

                    // Points use the running sample count as X, so successive messages continue
                    // the trace rather than overwriting it.
                    _Data_List.Add(_time, y);
                    _time = _time + 1;
                    if (dt.DataPayload[i] > _MaxValue)
                    {
                        _MaxValue = dt.DataPayload[i];
                    }

                    if (dt.DataPayload[i] < _MinValue)
                    {
                        _MinValue = dt.DataPayload[i];
                    }
                }

                // The axis doubles at most once per message. For example, with a scale of 512 and
                // _time at 600, the scale becomes 1024, with a minor step of 16 and a major step
                // of 2.
                if (_time > _timeScale)
                {
                    _timeScale = _timeScale + _timeScale;
                    zedGraphControl_Data.GraphPane.XAxis.Scale.Max = _timeScale;
                    zedGraphControl_Data.GraphPane.XAxis.Scale.MinorStep = _timeScale / 64;
                    zedGraphControl_Data.GraphPane.XAxis.Scale.MajorStep = _timeScale / 512;
                }

                RefreshGrid(zedGraphControl_Data);
                if (_ContinuousMode)
                {
                    // A new upload is requested only after the last symbol of a transfer, when
                    // SymbolNumber equals TotalSymbols - 1. This keeps captures back-to-back until
                    // continuous mode is cleared.
                    if ((dt.TotalSymbols - 1) == dt.SymbolNumber)
                    {
                        Diagnositc_Data_Upload dup = new Diagnositc_Data_Upload();
                        _BasicForm._sendQueue.QueueMessage(dup);
                    }
                }


            }
        }

        /// <summary>
        /// Invoke runs the refresh synchronously on the control's UI thread when called from a
        /// worker thread.
        /// </summary>
        private void RefreshGrid(Control control)
        {
            if (control.InvokeRequired)
            {
                Invoke(new RefreshGraphDelegate(RefreshGrid), new object[] { control }); return;
            }
            else
            {
                control.Refresh();
            }
        }


        /// <summary>
        /// Reads the whole file and parses concatenated messages, using ReadMessage's return value
        /// as the next offset. One message object is reused for every record, and each is replayed
        /// through the receive handler as if it had just arrived.
        /// </summary>
        private void LoadData(string filename)
        {
            byte[] data = new byte[0];

            using (FileStream fs = new FileStream(filename, FileMode.Open, FileAccess.Read))
            {
                data = new byte[fs.Length];
                fs.Read(data, 0, data.Length);
                fs.Close();
            }

            PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer dt = new PLC_Host_Message_Library.Data_Transfer_Indication_Channel_Analyzer();
            int offset = 0;
            while (offset < data.Length)
            {
                offset = dt.ReadMessage(data, offset);
                _receiveQueue_MessageEventHandler(null, dt);
            }

        }

        
        private void toolStripMenuItem_Configure_Click(object sender, System.EventArgs e)
        {
            Configure_RX_Parameters cc = new Configure_RX_Parameters();
            // Sets the static Filename on the dialog class before showing it, without waiting. The
            // dialog is non-modal.
            Configure_RX_Parameters.Filename = Filename;
            cc.Show(this);
        }

        /// <summary>
        /// Requests one upload. Clearing the flag stops the receive handler from requesting another
        /// when the transfer finishes.
        /// </summary>
        private void toolStripMenuItem_Start_Click(object sender, System.EventArgs e)
        {
            _ContinuousMode = false;
            Diagnositc_Data_Upload dup = new Diagnositc_Data_Upload();
            _BasicForm._sendQueue.QueueMessage(dup);

        }

        private void toolStripMenuItem_EndContinuousMode_Click(object sender, System.EventArgs e)
        {
            // Only clears the flag. A transfer already in progress is still plotted, but no
            // further upload is requested after its last symbol.
            _ContinuousMode = false;
        }

        /// <summary>
        /// Setting the flag before the first request ensures the last symbol of this transfer
        /// triggers the next upload.
        /// </summary>
        private void toolStripMenuItem_Continuously_Click(object sender, System.EventArgs e)
        {
            _ContinuousMode = true;
            Diagnositc_Data_Upload dup = new Diagnositc_Data_Upload();
            _BasicForm._sendQueue.QueueMessage(dup);
        }

        /// <summary>
        /// Handler for the "Start" menu item. Requests a data upload from the device.
        /// </summary>
        private void startToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Queues the same upload request without changing _ContinuousMode.
            Diagnositc_Data_Upload dup = new Diagnositc_Data_Upload();
            _BasicForm._sendQueue.QueueMessage(dup);
        }

        /// <summary>
        /// Resets the graph, then plots one Int16 count per line with the line number as X. Because
        /// the reset sets _time to 0 and this method never changes it, the save handler later
        /// treats these points as counts. A line that is not an integer in Int16 range makes
        /// Convert.ToInt16 throw, and the points read before it remain in the list.
        /// </summary>
        private void displayGraphDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (openFileDialog_Text.ShowDialog(this) == DialogResult.OK)
            {
                ResetGraphs_Click(null, null);

                int index = 0;
                // The maximum starts at 0, not Int16.MinValue. For a file of values from -200 to
                // -10, maxValue stays 0, so the Y axis tops out at 50.
                int minValue = 32767;
                int maxValue = 0;

                using (StreamReader sr = new StreamReader(openFileDialog_Text.FileName))
                {
                    string line;
                    while ((line = sr.ReadLine()) != null)
                    {
                        Int16 value = Convert.ToInt16(line);
                        _Data_List.Add(index++, value);
                        if (value > maxValue)
                            maxValue = value;

                        if (value < minValue)
                            minValue = value;

                        if (index > _timeScale)
                        {
                            _timeScale = _timeScale + _timeScale;
                            zedGraphControl_Data.GraphPane.XAxis.Scale.Max = _timeScale;
                            zedGraphControl_Data.GraphPane.XAxis.Scale.MinorStep = _timeScale / 64;
                            zedGraphControl_Data.GraphPane.XAxis.Scale.MajorStep = _timeScale / 512;
                        }
                    }
                    // The final X range fits the data plus 128. For example, 3000 lines double the
                    // scale during the loop to 4096, then set _timeScale to 3000 and the axis
                    // maximum to 3128. The Y range gets 50 counts of margin on each side.
                    _timeScale = index;
                    zedGraphControl_Data.GraphPane.XAxis.Scale.Max = _timeScale + 128;
                    zedGraphControl_Data.GraphPane.YAxis.Scale.Min = minValue - 50;
                    zedGraphControl_Data.GraphPane.YAxis.Scale.Max = maxValue + 50;

                    RefreshGrid(zedGraphControl_Data);
                }
            }
        }


        /// <summary>
        /// Writes the graph's points one a line in raw counts, the form displayGraphData reads.
        /// Points of a capture are in volts (counted by _time); points loaded from a file are
        /// counts already and are written as they are.
        /// </summary>
        private void saveGraphDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (saveFileDialog_Text.ShowDialog(this) == DialogResult.OK)
            {
                // Volts are turned back into counts with the inverse of the receive scaling. For
                // example, 0.75 × 4096 / 3 = 1024, and -0.5 becomes -682.67, which rounds to -683.
                double scale = (_time == 0) ? 1.0 : 4096.0 / 3.0;
                using (StreamWriter sw = new StreamWriter(saveFileDialog_Text.FileName))
                {
                    foreach (PointPair point in _Data_List)
                    {
                        sw.WriteLine((Int16)Math.Round(point.Y * scale));
                    }
                }
            }
        }

        private void ChannelAnalyzer_FormClosed(object sender, FormClosedEventArgs e)
        {
            // Closing this window ends the whole application, not just this form.
            Application.Exit();
        }

        private void signalCaptureParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Unlike the context-menu Configure item, this one passes the form as _Parent and does
            // not set the static Filename.
            Configure_RX_Parameters cc = new Configure_RX_Parameters();
            cc._Parent = this;
            cc.Show(this);

        }

        private void chirpToolStripMenuItem_Click(object sender, EventArgs a)
        {
            // Opens the chirp settings window non-modally, so the analyzer stays usable while it
            // is open.
            ConfigureChripParameters crp = new ConfigureChripParameters();
            crp.Show(this);
        }

        private void impedanceMeasurementsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Opens the impedance settings modally, blocking this form until the dialog closes.
            ConfigureImpedanceParameters imp = new ConfigureImpedanceParameters();
            imp.ShowDialog(this);

        }

        private void customWaveformToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The waveform dialog gets this form's log control so its activity appears in the same
            // Log tab.
            WaveFormFlashDialog waveformDialog = new WaveFormFlashDialog(this.logControl);
            waveformDialog.ShowDialog(this);
        }

        private void startWaveformToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Queues the start command. These waveform items are visible only in
            // Channel_Analyzer_Custom_Waveform mode.
            Diagnositc_Start_Waveform startWaveform = new Diagnositc_Start_Waveform();
            _BasicForm._sendQueue.QueueMessage(startWaveform);
        }
        private void stopWaveformTXToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Queues the stop command. No reply is awaited, and any reply appears only in the log.
            Diagnositc_Stop_Waveform stopWaveform = new Diagnositc_Stop_Waveform();
            _BasicForm._sendQueue.QueueMessage(stopWaveform);

        }


    }
}
