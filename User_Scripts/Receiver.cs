/*
 * Runs a receive-side test on a modem attached over a serial port. The user opens a port from the
 * menu, picks PHY settings and tone masks, and starts a run. The run applies each checked mask for
 * a fixed cycle time and turns link quality reports into CSV rows. Outgoing messages go through
 * _SendQueue, whose raw handler writes bytes to the port. Bytes read in SerialPort_DataReceived go
 * to _ReceiveQueue, whose message handler keeps the newest Link_Quality_Report and, on each
 * Channel_Synchronization_Status, wakes CompileReport. Worker threads coordinate through three
 * events: _EndTestEvent ends a run and pauses the progress bar, _ReportLineReady triggers one CSV
 * row, and _TimerEvent drives the optional heartbeat.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.Threading;
using System.Text;
using System.IO.Ports;
using System.Xml;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System.Reflection;
using PLC_Attributes;
using System.IO;
using System.Diagnostics;



namespace User_Scripts
{
    /// <summary>
    /// Form that owns the open serial port, both message queues and every worker thread; worker
    /// threads update the UI only through the BeginInvoke wrappers below.
    /// </summary>
    public class Receiver : ApplicationForm
    {
        /// <summary>
        /// Starts signalled, so the progress bar thread idles until a run resets it; setting it
        /// ends PerformTest's wait on the current mask and stops the run.
        /// </summary>
        private ManualResetEvent _EndTestEvent = new ManualResetEvent(true);
        /// <summary>
        /// Auto-reset, so each Set wakes CompileReport for exactly one CSV row.
        /// </summary>
        private AutoResetEvent _ReportLineReady = new AutoResetEvent(false);
        /// <summary>
        /// True unless the command line has "nochgtx"; when true, PerformTest also sends TX PHY
        /// parameters for every mask.
        /// </summary>
        private bool _Set_TX_Parameters;
        bool _EnableRawDataDisplay = false;
        /// <summary>
        /// Declared with new, so these queues hide any same-named base members, and every send and
        /// receive in this form goes through them.
        /// </summary>
        public new MessageQueue _ReceiveQueue = new MessageQueue(new PLC_MessageHeader(), "Serial Port Receive Queue");
        public new MessageQueue _SendQueue = new MessageQueue(new PLC_MessageHeader(), "Serial Port Send Queue");
        /// <summary>
        /// True only while the band combo is at index 1; while false, SetToneMaskList skips masks
        /// whose name contains "fcc".
        /// </summary>
        bool Cenelec_FCC_Band = false;

        //DATA
        private int _ProgressBarTime = 0;
        SerialPort _SerialPort;
        List<LocalToneMask> _SelectedToneMasksList;
        /// <summary>
        /// Cycle length per tone mask in milliseconds, taken from the seconds text box times 1000.
        /// </summary>
        int _CycleTime = 0;

        /// <summary>
        /// Newest report of each type, replaced on every arrival; CompileReport combines the two
        /// into one row.
        /// </summary>
        Link_Quality_Report _LQR = null;
        Channel_Synchronization_Status _CSS = null;
        string _LogFilename;
        string _DataFilename;
        /// <summary>
        /// Opened on first use in CompileReport in append mode, and reopened there when
        /// _DataFilename changes.
        /// </summary>
        StreamWriter _DataFile;
        System_Information_G3 _G3_SystemInfo;
        /// <summary>
        /// Gates CompileReport: set after link quality reports are enabled for a mask, cleared when
        /// PerformTest finishes.
        /// </summary>
        bool _CompileData = false;
        /// <summary>
        /// Mask applied in the current cycle; CompileReport looks up its display name in
        /// _ToneMaskDictionary.
        /// </summary>
        ToneMask _CurrentToneMask;
        /// <summary>
        /// Link quality report interval from the text box; 0 makes LinkQualityOn send DISABLE
        /// instead.
        /// </summary>
        int _ReportInterval;
        ToolStripMenuItem _DisplayRawDataMenuItem;
        /// <summary>
        /// Heartbeat timer interval taken from the "heartbeat" argument; 0 means no heartbeat
        /// thread is started.
        /// </summary>
        int _HeatbeatInterval = 0;
        bool _EndHeartBeat = false;
        private System.Timers.Timer _HeartBeatTimer;
        private AutoResetEvent _TimerEvent = new AutoResetEvent(false);
        /// <summary>
        /// Keyed by the mask's ByteArray.ToString() and rebuilt on every SetToneMaskList call.
        /// </summary>
        private Dictionary<string, LocalToneMask> _ToneMaskDictionary;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox_ReceiveParameters;
        private System.Windows.Forms.ComboBox comboBox_RX_Band;
        private System.Windows.Forms.Label label_RX_BAND;
        private System.Windows.Forms.CheckBox checkBox_RX_CoherentModulation;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_GainValue;
        private System.Windows.Forms.Label label_GainValue;
        private System.Windows.Forms.CheckBox checkBox_AGC;
        private System.Windows.Forms.GroupBox groupBox_ReceiveTest;
        private System.Windows.Forms.TextBox textBox_ReceiveByte;
        private System.Windows.Forms.Label label_ReceiveByte;
        private System.Windows.Forms.Label label_Reveice_DataPattern;
        public System.Windows.Forms.ComboBox comboBox_Receive_Data_Pattern;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.CheckedListBox checkedListBox_ToneMasks;
        private System.Windows.Forms.TextBox textBox_CycleTime;
        private System.Windows.Forms.Label label_CycleTime;
        private System.Windows.Forms.GroupBox groupBox_Port;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIA;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIA;
        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.Label label_LogFile;
        private System.Windows.Forms.TextBox textBox_LogFile;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.MenuStrip menuStrip_SerialPorts;
        private System.Windows.Forms.ToolStripMenuItem serialPortConnectionsToolStripMenuItem;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.Button button_BrowseDataFile;
        private System.Windows.Forms.Label label_DataFile;
        private System.Windows.Forms.TextBox textBox_DataFileName;
        private System.Windows.Forms.SaveFileDialog saveFileDialog_DataFile;
        private System.Windows.Forms.TextBox textBox_ReportInterval;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_ToneMask;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Modulation;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_BitsRead;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_PacketsRead;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.Button button_ToneMasks;
        private System.Windows.Forms.Label label_ToneMasks;
        private System.Windows.Forms.TextBox textBox_ToneMasks;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private ApplicationSuiteLibrary.LogControl logControl;

        /// <summary>
        /// The static firmware version and device type are set first because SetToneMaskList
        /// compares tone mask version ranges against BaseMessage.FirmwareVersion.
        /// </summary>
        public Receiver()
        {
            _HeatbeatInterval=0;
            BaseMessage.FirmwareVersion = 0x05000000;
            BaseMessage.PLC_Type = DeviceType._G3;

            InitializeComponent();
            _Version = "1.2.0.5";

            Text += " - Version: " + _Version;
            CommandLineArguments cmdParams = new CommandLineArguments();
            // A missing "heartbeat" argument yields 0, which disables the heartbeat.
            _HeatbeatInterval = cmdParams.GetInt("heartbeat", 0);
            // True means no heartbeat loop is running; HeartBeatThread clears it when it starts.
            _EndHeartBeat = true;
            _Set_TX_Parameters = !cmdParams.Exists("nochgtx");

            // Both inserts use index 0, so the raw data item ends up above the separator at the
            // top of the log's context menu.
            logControl.InsertContextMenuSeperator(0);

            _DisplayRawDataMenuItem = logControl.InsertContextMenuItem(0, "Display Raw Data");
            _DisplayRawDataMenuItem.CheckOnClick = true;
            _DisplayRawDataMenuItem.Checked = false;
            _DisplayRawDataMenuItem.Click += new System.EventHandler(enableRawDataToolStripMenuItem_Click);

            logControl.ToolStripMenuItem_EnableFile.Checked = true;
            String exeDir = Path.GetDirectoryName(Application.ExecutablePath);
            // Log and data files default to a folder under the user's documents directory, which
            // is created if missing.
            String appData = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Subband_Testing";

            if (!Directory.Exists(appData))
            {
                Directory.CreateDirectory(appData);
            }

            // Defaults to Receive.log and Receive.csv in that folder.
            textBox_LogFile.Text = appData + "\\Receive.log";
            saveFileDialog.FileName = textBox_LogFile.Text;

            _LogFilename = textBox_LogFile.Text;
            logControl.LogFilename = _LogFilename;

            textBox_DataFileName.Text = appData + "\\Receive.csv";
            _DataFilename = textBox_DataFileName.Text;
            saveFileDialog_DataFile.FileName = _DataFilename;

            textBox_ToneMasks.Text = exeDir + "\\AvailableToneMask.xml";
            openFileDialog.FileName = textBox_ToneMasks.Text;

            // Loads the CENELEC list once; setting comboBox_RX_Band.SelectedIndex below raises
            // SelectedIndexChanged, and that reloads the list through
            // comboBox_Band_SelectedIndexChanged.
            SetToneMaskList("cenelec");

            // Queue handlers must be attached before any port opens, so that no incoming or
            // outgoing message goes unlogged.
            _ReceiveQueue.RawMessageEventHandler += ReceiveQueue_RawMessageEventHandler;
            _ReceiveQueue.MessageEventHandler += _ReceiveQueue_MessageEventHandler;

            _SendQueue.RawMessageEventHandler += SendQueue_RawMessageEventHandler;
            _SendQueue.MessageEventHandler += _SendQueue_MessageEventHandler;

            EnumerateSerialPortConnections();
            // Checking the SCI-B boxes fires their CheckedChanged handlers, which uncheck the
            // matching SCI-A boxes.
            checkBox_Diag_SCIB.Checked = true;
            checkBox_Host_SCIB.Checked = true;
            // Checking AGC fires checkBox_AGC_CheckedChanged, which keeps the gain combo disabled.
            checkBox_AGC.Checked = true;
            comboBox_GainValue.SelectedIndex = 0;
            comboBox_RX_Band.SelectedIndex = 0;
            checkBox_RX_CoherentModulation.Checked = false;
            // Index 1 (Ramp Data) becomes DataPattern 2 when a run starts.
            comboBox_Receive_Data_Pattern.SelectedIndex = 1;
            textBox_CycleTime.Text = "30";
            textBox_ReceiveByte.Text = "0";
            textBox_ReportInterval.Text = "5";

            // Both background threads run for the life of the form: one advances the progress bar
            // while a run is active, the other writes a CSV row each time _ReportLineReady is set.
            Thread thread2 = new Thread(()=>UpdateProgressBar()){Name="Update Progress Bar Thread", IsBackground=true};
            thread2.Start();
            Thread thread3 = new Thread(() => CompileReport()){Name="Compile Report Thread", IsBackground=true};
            thread3.Start();

            // Logs the version line after a 100 ms pause on its own thread; it is not a background
            // thread but ends after that single log call.
            Thread thread5 = new Thread(()=>DisplayVersion());
            thread5.Start();
        }
		private void DisplayVersion()
        {
            Thread.Sleep(100);
            logControl.Log(String.Format("Subband Testing Receiver: Version {0}",_Version));
        }

        /// <summary>
        /// Closes the open port before exiting the application; Application.Exit also ends the
        /// background worker loops.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            base.OnClosing(e);

            if (_SerialPort != null && _SerialPort.IsOpen)
            {
                _SerialPort.Close();
            }

            Application.Exit();
        }


        #region Event Handlers

        /// <summary>
        /// Restarts the heartbeat countdown on every message sent or received, so HeartBeatThread
        /// only probes the device after an idle interval. Exceptions are swallowed, for example if
        /// HeartBeatThread disposes the timer between the null check and Stop.
        /// </summary>
        private void ResetHeatBeatTimer()
        {
            try
            {
                if (_HeartBeatTimer != null)
                {
                    _HeartBeatTimer.Stop();
                    _HeartBeatTimer.Interval = _HeatbeatInterval;
                    _HeartBeatTimer.Start();
                }
            }
            catch (Exception) { }
        }


        /// <summary>
        /// Any outgoing message counts as traffic for the heartbeat; it is logged in blue with its
        /// own timestamp.
        /// </summary>
        private void _SendQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            ResetHeatBeatTimer();
            StringBuilder display = new StringBuilder();
            display.AppendFormat("Sending: {0}", msg.ToString());
            logControl.Log(msg.MessageTime, display.ToString(), Color.Blue);
        }




        /// <summary>
        /// Only a Channel_Synchronization_Status triggers a CSV row. That row uses whatever
        /// Link_Quality_Report arrived last, so each row pairs the newest report of each kind.
        /// </summary>
        private void _ReceiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            ResetHeatBeatTimer();

            if (msg as Link_Quality_Report != null)
            {
                _LQR = msg as Link_Quality_Report;
            }
            else if (msg as Channel_Synchronization_Status != null)
            {
                _CSS = msg as Channel_Synchronization_Status;
                _ReportLineReady.Set();
            }

            StringBuilder display = new StringBuilder();
            display.AppendFormat("Rcv: {0}", msg.ToString());
            logControl.Log(msg.MessageTime, display.ToString(), Color.DarkRed);
        }

        /// <summary>
        /// Writes the header row to a new or empty data file: 33 named columns followed by 24
        /// subband SNR columns numbered 0 to 23. The order matches the row built in CompileReport:
        /// BE columns take the _LQR.BER values and BER columns take the ratio CalcError derives
        /// from them.
        /// </summary>
        void SaveColumnHeadings()
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("Time Tag,");
            sb.Append("Rpt Period,");
            sb.Append("Tone Mask, ");
            sb.Append("Tone Mask Value,");
            sb.Append("On Time Rate,");
            sb.Append("Actual Rate,");
            sb.Append("RSSI,");
            sb.Append("SNR,");
            sb.Append("FCH Errors,");

            sb.Append("ROBO Total Bits,");
            sb.Append("BPSK Total Bits,");
            sb.Append("QPSK Total Bits,");
            sb.Append("D8PSK Total Bits,");

            sb.Append("ROBO BE,");
            sb.Append("BPSK BE,");
            sb.Append("QPSK BE,");
            sb.Append("D8PSK BE,");

            sb.Append("ROBO BER,");
            sb.Append("BPSK BER,");
            sb.Append("QPSK BER,");
            sb.Append("D8PSK BER,");

            sb.Append("ROBO Total Packets,");
            sb.Append("BPSK Total Packets,");
            sb.Append("QPSK Total Packets,");
            sb.Append("D8PSK Total Packets,");

            sb.Append("ROBO PE,");
            sb.Append("BPSK PE,");
            sb.Append("QPSK PE,");
            sb.Append("D8PSK PE,");

            sb.Append("ROBO PER,");
            sb.Append("BPSK PER,");
            sb.Append("QPSK PER,");
            sb.Append("D8PSK PER,");

            for (int i = 0; i < 23; i++)
            {
                sb.AppendFormat("Subband SNR {0},", i);
            }
            sb.AppendFormat("Subband SNR {0}", 23);


            _DataFile.WriteLine(sb.ToString());
        }


        /// <summary>
        /// WaitOne with no timeout only returns true, so this loop runs for the life of its thread.
        /// Signals that arrive while _CompileData is false are consumed without writing a row.
        /// </summary>
        private void CompileReport()
        {
            bool wait;
            do
            {
                wait = _ReportLineReady.WaitOne();
                if (wait && _CompileData)
                {
                    // Compares the open stream's full path with the current setting, so choosing a
                    // new data file between reports closes the old writer and the next row goes to
                    // the new file.
                    if (_DataFile != null && ((FileStream)_DataFile.BaseStream).Name != Path.GetFullPath(_DataFilename))
                    {
                        _DataFile.Close();
                        _DataFile = null;
                    }

                    if (_DataFile == null)
                    {
                        // The file is opened for appending, and AutoFlush puts every row on disk
                        // as soon as it is written.
                        _DataFile = new StreamWriter(_DataFilename, true);
                        _DataFile.AutoFlush = true;

                        FileInfo fi = new FileInfo(_DataFilename);

                        // Headings are written only when the file is empty, so repeated runs
                        // appending to the same file do not repeat the header.
                        if (fi.Length == 0)
                        {
                            SaveColumnHeadings();
                        }
                    }

                    StringBuilder sb = new StringBuilder();
                    // Rows are stamped with the report's own message time rather than the time the
                    // row is written.
                    sb.AppendFormat("{0:yyyy.MM.dd HH:mm:ss.ffff}, ", _LQR.MessageTime);
                    sb.AppendFormat("{0}, ", _LQR.ReportPeriod);

                    if (_CurrentToneMask == null)
                    {
                        sb.Append("null, ");
                        sb.Append("null, ");

                    }
                    else
                    {
                        LocalToneMask ltm;
                        string name = "null";
                        // If the current mask is not in the loaded list, the name column reads
                        // "null" while the value column still shows the mask.
                        if (_ToneMaskDictionary.TryGetValue(_CurrentToneMask.ToneMaskArray.ToString(), out ltm))
                        {
                            name = ltm.Name;
                        }

                        sb.AppendFormat("{0}, ", name);
                        sb.AppendFormat("{0}, ", _CurrentToneMask.ToString());
                    }

                    sb.AppendFormat("{0}, ", _LQR.PhyOntimeDataRate);
                    // Actual rate is scaled per second of report period, e.g. PhyActualDataRxRate
                    // 500 with ReportPeriod 5 gives 100.
                    sb.AppendFormat("{0}, ", _LQR.PhyActualDataRxRate * 1000 / _LQR.ReportPeriod);
                    // The cast applies to RSSI before the arithmetic, so a raw value of 10 is
                    // written as 10 * 2 + 70 = 90.
                    sb.AppendFormat("{0}, ", (int)_LQR.RSSI * 2 + 70);
                    // Raw SNR is multiplied by 3, e.g. 4 is written as 12; subband values below
                    // use the same scale.
                    sb.AppendFormat("{0}, ", (int)_LQR.SNR * 3);
                    sb.AppendFormat("{0}, ", _CSS.NumberOfPPDUCrcErrors);

                    // Indexes 0 to 3 are ROBO, BPSK, QPSK and D8PSK in every group, matching the
                    // heading order.
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberBits[0]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberBits[1]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberBits[2]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberBits[3]);

                    sb.AppendFormat("{0}, ", _LQR.BER[0]);
                    sb.AppendFormat("{0}, ", _LQR.BER[1]);
                    sb.AppendFormat("{0}, ", _LQR.BER[2]);
                    sb.AppendFormat("{0}, ", _LQR.BER[3]);

                    // CalcError divides the error value by the total and writes 0 when the total
                    // is 0.
                    sb.AppendFormat("{0}, ", CalcError(_LQR.BER[0], _LQR.TotalNumberBits[0]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.BER[1], _LQR.TotalNumberBits[1]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.BER[2], _LQR.TotalNumberBits[2]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.BER[3], _LQR.TotalNumberBits[3]));

                    sb.AppendFormat("{0}, ", _LQR.TotalNumberOfPackets[0]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberOfPackets[1]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberOfPackets[2]);
                    sb.AppendFormat("{0}, ", _LQR.TotalNumberOfPackets[3]);

                    sb.AppendFormat("{0}, ", _LQR.PER[0]);
                    sb.AppendFormat("{0}, ", _LQR.PER[1]);
                    sb.AppendFormat("{0}, ", _LQR.PER[2]);
                    sb.AppendFormat("{0}, ", _LQR.PER[3]);

                    sb.AppendFormat("{0}, ", CalcError(_LQR.PER[0], _LQR.TotalNumberOfPackets[0]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.PER[1], _LQR.TotalNumberOfPackets[1]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.PER[2], _LQR.TotalNumberOfPackets[2]));
                    sb.AppendFormat("{0}, ", CalcError(_LQR.PER[3], _LQR.TotalNumberOfPackets[3]));


                    // Each subband SNR is cast and multiplied by 3; the last element is written by
                    // the line after the loop.
                    for (int i = 0; i < _LQR.SubbandSNR.Length - 1; i++)
                    {
                        sb.AppendFormat("{0},", (int)_LQR.SubbandSNR[i] * 3);
                    }

                    sb.AppendFormat("{0},", (int)_LQR.SubbandSNR[_LQR.SubbandSNR.Length - 1] * 3);



                    _DataFile.WriteLine(sb.ToString());
                    // Called from this background thread; the method re-posts itself to the UI
                    // thread.
                    UpdateStatusStrip(_LQR);
                }


            } while (wait);
        }

        private delegate void UpdateStatusStripDelegate(Link_Quality_Report lqr);

        /// <summary>
        /// Marshals to the UI thread and then reports the first modulation with a nonzero bit
        /// count, checked in the order ROBO, BPSK, QPSK, D8PSK. For example, bits {0, 1200, 0, 0}
        /// show BPSK with 1200 bits and that slot's packet count. If all four are zero, it shows
        /// Unknown with zero counts.
        /// </summary>
        private void UpdateStatusStrip(Link_Quality_Report lqr)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateStatusStripDelegate(UpdateStatusStrip), new object[] { lqr });
                return;
            }

            if(lqr.TotalNumberBits[0]!=0)
            {
                toolStripStatusLabel_Modulation.Text="Modulation: ROBO";
                toolStripStatusLabel_BitsRead.Text=String.Format("Bits Read: {0}",  lqr.TotalNumberBits[0]);
                toolStripStatusLabel_PacketsRead.Text=String.Format("Packets Read: {0}",  lqr.TotalNumberOfPackets[0]);
            }
            else if(lqr.TotalNumberBits[1]!=0)
            {
                toolStripStatusLabel_Modulation.Text="Modulation: BPSK";
                toolStripStatusLabel_BitsRead.Text=String.Format("Bits Read: {0}",  lqr.TotalNumberBits[1]);
                toolStripStatusLabel_PacketsRead.Text=String.Format("Packets Read: {0}",  lqr.TotalNumberOfPackets[1]);
            }
            else if(lqr.TotalNumberBits[2]!=0)
            {
                toolStripStatusLabel_Modulation.Text="Modulation: QPSK";
                toolStripStatusLabel_BitsRead.Text=String.Format("Bits Read: {0}",  lqr.TotalNumberBits[2]);
                toolStripStatusLabel_PacketsRead.Text=String.Format("Packets Read: {0}",  lqr.TotalNumberOfPackets[2]);
            }
            else if(lqr.TotalNumberBits[3]!=0)
            {
                toolStripStatusLabel_Modulation.Text="Modulation: 8QPSK";
                toolStripStatusLabel_BitsRead.Text=String.Format("Bits Read: {0}",  lqr.TotalNumberBits[3]);
                toolStripStatusLabel_PacketsRead.Text=String.Format("Packets Read: {0}",  lqr.TotalNumberOfPackets[3]);
            }
            else
            {
                 toolStripStatusLabel_Modulation.Text="Modulation: Unknown";
                 toolStripStatusLabel_BitsRead.Text=String.Format("Bits Read: {0}",  0);
                 toolStripStatusLabel_PacketsRead.Text=String.Format("Packets Read: {0}",  0);
            }           
        }


        private delegate void UpdateProgressBarDelegate(int time);

        /// <summary>
        /// Marshals to the UI thread and clamps the value, because a Value above Maximum would
        /// throw ArgumentOutOfRangeException; with Maximum 30, a time of 32 shows 30.
        /// </summary>
        private void UpdateProgressBar(int time)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateProgressBarDelegate(UpdateProgressBar), new object[] { time });
                return;
            }

            if (time > toolStripProgressBar.Maximum)
            {
                time = toolStripProgressBar.Maximum;
            }

            toolStripProgressBar.Value = time;
        }

        /// <summary>
        /// While _EndTestEvent is reset, each 2-second WaitOne timeout adds 2 seconds to the bar.
        /// Once the event is set, the loop only sleeps in 100 ms steps until the next run resets
        /// it.
        /// </summary>
        private void UpdateProgressBar()
        {
            while (true)
            {
                if (!_EndTestEvent.WaitOne(2000))
                {
                    _ProgressBarTime += 2;
                    UpdateProgressBar(_ProgressBarTime);
                }
                else
                {
                    Thread.Sleep(100);
                }
            }
        }





        #endregion


        #region Serial Port Handling
        /// <summary>
        /// Error ratio used for the BER and PER columns, e.g. 3 errors out of 1000 gives 0.003; a
        /// zero total returns 0 instead of dividing.
        /// </summary>
        private double CalcError(uint errors, uint total)
        {
            double ret = 0;
            if (total != 0)
            {
                ret = (double)errors / (double)total;
            }
            return ret;
        }
        /// <summary>
        /// Finds the serial ports on the PC and creates a list for connection.
        /// </summary>
        void EnumerateSerialPortConnections()
        {
            // Clearing first lets this method rebuild the menu from scratch.
            serialPortConnectionsToolStripMenuItem.DropDownItems.Clear();
            string[] portNames = SerialPort.GetPortNames();

            // Ports are keyed by the name before their number and the number, so the menu lists
            // COM2 before COM10 (and /dev/ttyS0 before /dev/ttyUSB10 here). Names without a
            // numeric suffix are dropped by the empty catch.
            SortedDictionary<string, string> sortedList = new SortedDictionary<string, string>();
            foreach (string s in portNames)
            {
                string text = s;
                try
                {
                    //strip off the name and convert the number to int for sorting
                    string name = text.TrimEnd("0123456789".ToCharArray());
                    int port = 0;
                    port = Convert.ToInt32(text.Substring(name.Length));
                    // COM10 is keyed as "COM000000010", padded to nine digits, so string order
                    // matches numeric order.
                    sortedList.Add(name + port.ToString("D9"), text);
                }
                catch (Exception)
                {
                }
            }

            foreach (KeyValuePair<string, string> pair in sortedList)
            {
                string text = pair.Value;
                ToolStripMenuItem menuItem = new ToolStripMenuItem(text);
                // The item ends up unchecked. CheckOnClick flips it to Checked before Click is
                // raised, so a click on an unchecked item reaches portMenuItem_Click as Checked
                // and opens that port.
                menuItem.Checked = true;
                menuItem.CheckOnClick = true;
                menuItem.CheckState = CheckState.Unchecked;
                // Each item carries its own SerialPort object, which is opened, closed and reused
                // for every later click on that item.
                menuItem.Tag = new SerialPort(text);
                menuItem.Click += portMenuItem_Click;

                serialPortConnectionsToolStripMenuItem.DropDownItems.Add(menuItem);
            }
        }

        private delegate void MessageDelegate(object sender, EventArgs e);

        /// <summary>
        /// Handles click events for all dynamically created serial port connection menu items.
        /// Opens or closes the selected port.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">MessageData associated with the event.</param>
        void portMenuItem_Click(object sender, EventArgs e)
        {
            // Marshals to the UI thread because it touches menu items and the form title.
            if (InvokeRequired)
            {
                BeginInvoke(new MessageDelegate(portMenuItem_Click), new object[] { sender, e });
                return;
            }

            ToolStripMenuItem clickedMenuItem = sender as ToolStripMenuItem;

            if (clickedMenuItem != null)
            {
                // A click that unchecks an item arrives here as Unchecked and changes nothing.
                if (clickedMenuItem.CheckState == CheckState.Checked)
                {
                    // Only one port is kept open: the previous port's menu item is unchecked, its
                    // handler detached and the port closed before the new one opens.
                    if (_SerialPort != null)
                    {
                        try
                        {
                            foreach (ToolStripMenuItem menuItem in serialPortConnectionsToolStripMenuItem.DropDownItems)
                            {
                                if (_SerialPort.PortName.CompareTo(menuItem.Text) == 0)
                                {
                                    menuItem.CheckState = CheckState.Unchecked;
                                    break;
                                }
                            }

                            _SerialPort.DataReceived -= SerialPort_DataReceived;
                            _SerialPort.Close();
                        }
                        catch (Exception)
                        {
                            // If closing throws, this line is logged and the new port is still
                            // opened.
                            logControl.Log(_SerialPort.PortName + " Closed", Color.Red);
                        }
                    }

                    SerialPort newPort = clickedMenuItem.Tag as SerialPort;
                    try
                    {
                        newPort.Open();
                    }
                    catch (Exception ex)
                    {
                        // A failed open reverts the check mark and leaves _SerialPort pointing at
                        // the previous port object.
                        clickedMenuItem.CheckState = CheckState.Unchecked;
                        logControl.Log("Unable to open " + newPort.PortName + ": " + ex.Message, Color.Red);
                        return;
                    }
                    _SerialPort = newPort;
                    // Stops the garbage collector from running the finalizer of the port's base
                    // stream.
                    GC.SuppressFinalize(_SerialPort.BaseStream);

                    // Line settings come from the command line, defaulting to 57600 baud, 8 data
                    // bits, 1 stop bit, no parity and no handshake, with RTS on unless
                    // "rtsdisable" is given. ResetComPort repeats the same settings.
                    CommandLineArguments cmdLine = new CommandLineArguments();
                    _SerialPort.BaudRate = cmdLine.GetInt("baudrate", 57600);
                    _SerialPort.DataBits = cmdLine.GetInt("databits", 8);
                    _SerialPort.StopBits = (StopBits)cmdLine.GetInt("stopbits", 1);
                    _SerialPort.Parity = (Parity)cmdLine.GetInt("parity", 0);
                    _SerialPort.Handshake = (Handshake)cmdLine.GetInt("handshake", 0);
                    _SerialPort.RtsEnable = !cmdLine.Exists("rtsdisable");

                    StringBuilder sb = new StringBuilder(256);
                    sb.AppendFormat("Comm port " + _SerialPort.PortName + " opened.\r\n");
                    sb.AppendFormat("          : Baud Rate = {0}\r\n", _SerialPort.BaudRate);
                    sb.AppendFormat("          : MessageData Bits = {0}\r\n", _SerialPort.DataBits);
                    sb.AppendFormat("          : Stop Bits = {0}\r\n", _SerialPort.StopBits);
                    sb.AppendFormat("          : Parity    = {0}\r\n", _SerialPort.Parity);
                    sb.AppendFormat("          : Handshake = {0}\r\n", _SerialPort.Handshake);
                    sb.AppendFormat("          : RTS Enable= {0}\r\n", _SerialPort.RtsEnable);

                    _SerialPort.DataReceived += SerialPort_DataReceived;
                    SerialCommunicationsChannel.ReadOnMono(_SerialPort, SerialPort_DataReceived);

                    this.Text = string.Format("Subband Receiver - Version: {0} - Port: {1} ", _Version, _SerialPort.PortName);
                    logControl.Log(sb.ToString());

                    // Runs on its own thread because GetSystemInfo blocks for up to 3 seconds
                    // waiting for the reply.
                    Thread thread4 = new Thread(()=> GetSystemInfo()){Name="Get System Info Thread", IsBackground=true};
                    thread4.Start();
                }
            }
        }


        /// <summary>
        /// Method which sends a System Information request to the PLC and waits for
        /// a reply within a certain timeframe.  
        /// </summary>
        void GetSystemInfo()
        {
            // Sends a system information request and waits up to 3000 ms for the reply matching
            // its Id. The device's diag and data port choices are copied into the checkboxes, and
            // link quality reports are then turned off. A timeout is logged and shown, and
            // _G3_SystemInfo keeps its previous value.
            Request_System_Information reqSysInfo = new Request_System_Information();
            _SendQueue.QueueMessage(reqSysInfo);

            try
            {
                System_Information_G3 sysInfo = _ReceiveQueue.WaitForMessage(reqSysInfo.Id, null, 3000) as System_Information_G3;
                _G3_SystemInfo = sysInfo;

                // Any port other than SCI_A is shown as SCI-B.
                if (sysInfo.DiagPort == Port.SCI_A)
                {
                    SetCheck(checkBox_Diag_SCIA, true);
                    SetCheck(checkBox_Diag_SCIB, false);
                }
                else
                {
                    SetCheck(checkBox_Diag_SCIA, false);
                    SetCheck(checkBox_Diag_SCIB, true);
                }

                if (sysInfo.DataPort == Port.SCI_A)
                {
                    SetCheck(checkBox_Host_SCIA, true);
                    SetCheck(checkBox_Host_SCIB, false);
                }
                else
                {
                    SetCheck(checkBox_Host_SCIA, false);
                    SetCheck(checkBox_Host_SCIB, true);
                }

                LinkQualityOff();
            }
            catch (MessageTimeOutException)
            {
                logControl.Log("Unable to retrieve the system infomation", Color.DarkMagenta);
                ShowMessage("Unable to retrieve the system infomation", "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Handles SerialPort DataReceived events.
        /// Parses information returned from the PNDevice.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">MessageData associated with the event.</param>
        private void SerialPort_DataReceived(Object sender, SerialDataReceivedEventArgs e)
        {
            // Reads exactly the count reported by BytesToRead and trims the buffer if fewer bytes
            // arrive, e.g. 12 reported and 10 read gives a 10-byte array.
            SerialPort sp = sender as SerialPort;
            int bytesRead = sp.BytesToRead;
            byte[] data = new byte[bytesRead];

            try
            {
                int received = sp.Read(data, 0, bytesRead);
                if (received < bytesRead)
                {
                    Array.Resize(ref data, received);
                }
            }
            catch (Exception ex)
            {
                // A read failure shows a message box and then throws ApplicationClosingException
                // out of the handler.
                DisplayMessageBox("Error reading " + _SerialPort.PortName + ": " + ex.Message + "\r\nExiting application.", "Serial Read Error", MessageBoxButtons.OK, MessageBoxIcon.Hand);
                throw new ApplicationClosingException();
            }

            // The raw chunk is handed to _ReceiveQueue, which raises the raw and message handlers
            // attached in the constructor.
            _ReceiveQueue.QueueMessage(data);
        }

        /// <summary>
        /// Hex dumps of incoming data are logged only while Display Raw Data is checked.
        /// </summary>
        void ReceiveQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            if (_EnableRawDataDisplay)
            {
                ByteArray ba = new ByteArray(message);
                logControl.Log(String.Format("Receiving Msg:\r\n{0}\r\n", ba.ToString()), Color.ForestGreen);
            }
        }

        /// <summary>
        /// Method which performs the actual send of serial port data.
        /// </summary>
        /// <param name="message">The message to send</param>
        void SendQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            // Bytes are written only when a port is open; otherwise the message is dropped but
            // still dumped when raw display is on.
            if (_SerialPort != null && _SerialPort.IsOpen)
            {
                try
                {
                    _SerialPort.Write(message, 0, message.Length);
                }
                catch (Exception ex)
                {
                    ShowMessage("Serial Port Write Error: " + ex.Message, "Serial Port Write Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (_EnableRawDataDisplay)
            {
                ByteArray ba = new ByteArray(message);
                logControl.Log(String.Format("Sending Msg:\r\n{0}\r\n", ba.ToString()), Color.DarkTurquoise);
            }

        }
        #endregion Serial Port Handling


        /// <summary>
        /// Index 1 selects FCC: it sets Cenelec_FCC_Band and reloads the mask list for "fcc". Any
        /// other index reloads the list for "cenelec".
        /// </summary>
        private void comboBox_Band_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;

            comboBox_RX_Band.SelectedIndex = cb.SelectedIndex;
            Cenelec_FCC_Band = false;
            string band = "cenelec";
            if (cb.SelectedIndex == 1)
            {
                Cenelec_FCC_Band = true;
                band = "fcc";
            }

            SetToneMaskList(band);
        }


       /// <summary>
       /// Starts an auto-reset timer whose Elapsed event sets _TimerEvent. Because all traffic
       /// restarts that timer, a PAN Id MAC PIB request is sent only after one idle interval, and
       /// its reply is awaited for up to twice the interval. With an interval of 5000 ms, a probe
       /// follows 5 s of silence and waits up to 10 s. Any failure stops the test through
       /// button1_Click.
       /// </summary>
       private void HeartBeatThread(int interval)
        {
            _EndHeartBeat = false;
            if (_HeartBeatTimer!=null)
            {
                _HeartBeatTimer.Dispose();
                _HeartBeatTimer = null;
            }
            _HeartBeatTimer = new System.Timers.Timer(interval);
            _HeartBeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(_HeartBeatTimer_Elapsed);
            _HeartBeatTimer.AutoReset = true;
            _HeartBeatTimer.Start();
            while (!_EndHeartBeat)
            {
                // A false result means the timer did not fire within two intervals, usually
                // because traffic kept restarting it, so no probe is sent.
                bool timed = _TimerEvent.WaitOne(interval * 2);
                if (_EndHeartBeat)
                {
                    break;
                }

                if (timed)
                {
                    try
                    {
                        Request_G3_MAC_PIB req_mac_pib = new Request_G3_MAC_PIB();
                        req_mac_pib.PIB_ID = G3_MAC_PIB.PAN_Id.ID;
                        _SendQueue.QueueMessage(req_mac_pib);
                        _ReceiveQueue.WaitForMessage(req_mac_pib.Id, typeof(G3_MAC_PIB_Reply), 2 * interval);
                    }
                    catch (Exception ex)
                    {
                        logControl.Log(Color.Red, "Heartbeat failed - Ending Test: {0}", ex.Message);
                        // button1 is red during a run, so this call takes the stop branch, or the
                        // port-closed branch if the port is gone.
                        button1_Click(button1, null);
                        break;
                    }
                }
            }
            // Runs on every exit from the loop, so the timer is disposed whether the run ended
            // normally or through a failure.
            _HeartBeatTimer.Stop();
            _HeartBeatTimer.Dispose();
            _HeartBeatTimer = null;
        }

        private void _HeartBeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
        {
            _TimerEvent.Set();
        }


        private delegate void buttonClickedDelegate(object sender, EventArgs e);
        /// <summary>
        /// Start and stop share this handler and tell the states apart by the button's colour. A
        /// closed or missing port always resets the UI and stops everything. A green button
        /// validates the inputs and starts a run. Any other colour stops the run. The sender must
        /// be a Button, because the handler marshals through btn.BeginInvoke; this lets worker
        /// threads call it.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            Button btn = sender as Button;

            if (btn.InvokeRequired)
            {
                btn.BeginInvoke(new buttonClickedDelegate(button1_Click), new object[] { sender, e });
                return;
            }


            if (_SerialPort == null || _SerialPort.IsOpen == false)
            {
                logControl.Log("Invalid Serial Port =-Serial Port not choosen or open", Color.Red);
                groupBox_ReceiveParameters.Enabled = true;
                groupBox_ReceiveTest.Enabled = true;
                groupBox_Port.Enabled = true;
                textBox_LogFile.Enabled = true;
                button_Browse.Enabled = true;
                label_LogFile.Enabled = true;
                label_DataFile.Enabled = true;
                textBox_DataFileName.Enabled = true;
                button_BrowseDataFile.Enabled = true;
                textBox_ToneMasks.Enabled = true;
                label_ToneMasks.Enabled = true;
                button_ToneMasks.Enabled = true;

                button1.BackColor = Color.LimeGreen;
                button1.Text = "Start Receiving";
                _EndHeartBeat = true;
                try
                {
                    if (_HeartBeatTimer != null)
                    {
                        _HeartBeatTimer.Stop();
                        // Setting _TimerEvent wakes HeartBeatThread so it sees _EndHeartBeat and
                        // exits.
                        _TimerEvent.Set();
                    }
                }
                catch (Exception) { }
                // Setting _EndTestEvent ends PerformTest's wait and parks the progress bar thread.
                _EndTestEvent.Set();
                toolStripProgressBar.Value = 0;
            }
            else if (button1.BackColor == Color.LimeGreen)
            {
                // Nothing is changed unless log file, data file and at least one checked mask are
                // all present.
                if (_LogFilename == null || _LogFilename.Length == 0)
                {
                    DisplayMessageBox("Invalid Log file name", "Invalid log file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (_DataFilename == null || _DataFilename.Length == 0)
                {
                    DisplayMessageBox("Invalid data file name", "Invalid data file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (checkedListBox_ToneMasks.CheckedItems.Count == 0)
                {
                    DisplayMessageBox("No tone mask selected", "Invalid tone mask", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    // Resetting _EndTestEvent lets the progress bar thread start counting, and a
                    // stale _TimerEvent signal cannot trigger an immediate heartbeat.
                    _EndTestEvent.Reset();
                    _TimerEvent.Reset();
                    button1.Text = "Stop Receiving";
                    button1.BackColor = Color.Red;
                    groupBox_ReceiveParameters.Enabled = false;
                    groupBox_ReceiveTest.Enabled = false;
                    groupBox_Port.Enabled = false;
                    textBox_LogFile.Enabled = false;
                    button_Browse.Enabled = false;
                    label_LogFile.Enabled = false;
                    label_DataFile.Enabled = false;
                    textBox_DataFileName.Enabled = false;
                    button_BrowseDataFile.Enabled = false;
                    textBox_ToneMasks.Enabled = false;
                    label_ToneMasks.Enabled = false;
                    button_ToneMasks.Enabled = false;


                    // A cycle time of "30" gives 30000 ms; the report interval is passed on
                    // unscaled.
                    _CycleTime = (int)ParseTextBox(textBox_CycleTime)*1000;
                    _ReportInterval = (int)ParseTextBox(textBox_ReportInterval);

                    Set_G3_PHY_RX_Test_Parameters rtp = new Set_G3_PHY_RX_Test_Parameters();

                    rtp.TestMode = TestMode.ATTENUATION_TEST;
                    // Combo index 0 (Static Byte) maps to DataPattern 1 and index 1 (Ramp Data) to
                    // 2.
                    rtp.DataPattern = (byte)(comboBox_Receive_Data_Pattern.SelectedIndex + 1);
                    rtp.StaticPattern = (byte)ParseTextBox(textBox_ReceiveByte);


                    Set_G3_PHY_RX_Parameters prp = new Set_G3_PHY_RX_Parameters();
                    // This band is replaced below by the first selected mask's band, and each mask
                    // later applies its own band.
                    prp.BandSelection = (BandSelection)comboBox_RX_Band.SelectedIndex;
                    // Coherent modulation uses APSK_SCHEME; otherwise the receiver is set to
                    // TONE_MAP_REQUEST.
                    prp.COH = CoherentModulation.TONE_MAP_REQUEST;
                    if (checkBox_RX_CoherentModulation.Checked)
                    {
                        prp.COH = CoherentModulation.APSK_SCHEME;
                    }

                    
                    prp.AGC = AGC.AGC_ON;
                    if (!checkBox_AGC.Checked)
                    {
                        prp.AGC = AGC.AGC_OFF;
                    }

                    prp.BLI = BlockLevelInterLeaver.BLI_PROCESSING_ON;
                    // Gain combo index 0 to 7 is cast directly to RX_GAIN.
                    prp.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;

                    prp.ROBO = ROBO.ROBO_PROCESSING_ON;


                    // A snapshot of the checked masks; PerformTest cycles through this list, so
                    // later check changes do not affect a running test.
                    _SelectedToneMasksList = new List<LocalToneMask>();
                    CheckedListBox.CheckedItemCollection selectedMasks = checkedListBox_ToneMasks.CheckedItems;
                    foreach (object obj in selectedMasks)
                    {
                        _SelectedToneMasksList.Add((LocalToneMask)obj);
                    }

                    // At least one tone mask must be checked; an empty selection is refused
                    // before the test starts.
                    prp.ToneMask = _SelectedToneMasksList[0].Mask;
                    prp.BandSelection = _SelectedToneMasksList[0].Band;                  

                    // Progress bar maximum is in seconds, matching the 2-second increments of the
                    // progress thread.
                    toolStripProgressBar.Maximum = _CycleTime / 1000;
                    _ProgressBarTime = 0;
                    toolStripProgressBar.Value = 0;

                    // prp and rtp are handed to the worker thread, which keeps modifying them for
                    // every mask.
                    Thread testThread = new Thread(()=>TestThread(prp, rtp));
                    testThread.IsBackground = true;
                    testThread.Name = "Reviever Test Thread";                    
                    testThread.Start();

                    // The heartbeat thread is started only when a nonzero interval was given on
                    // the command line.
                    if (_HeatbeatInterval != 0)
                    {
                        Thread heatBeatThread = new Thread(()=>HeartBeatThread(_HeatbeatInterval)){Name="Heart Beat Thread", IsBackground=true};
                        heatBeatThread.Start();
                    }
                }
            }
            else
            {
                groupBox_ReceiveParameters.Enabled = true;
                groupBox_ReceiveTest.Enabled = true;
                groupBox_Port.Enabled = true;
                textBox_LogFile.Enabled = true;
                button_Browse.Enabled = true;
                label_LogFile.Enabled = true;
                label_DataFile.Enabled = true;
                textBox_DataFileName.Enabled = true;
                button_BrowseDataFile.Enabled = true;
                textBox_ToneMasks.Enabled = true;
                label_ToneMasks.Enabled = true;
                button_ToneMasks.Enabled = true;


                button1.BackColor = Color.LimeGreen;
                button1.Text = "Start Receiving";
                try
                {
                    if (_HeartBeatTimer != null)
                    {
                        _HeartBeatTimer.Stop();
                        _TimerEvent.Set();
                    }
                    _EndHeartBeat = true;
                }
                catch (Exception) { }
                _EndTestEvent.Set();
                toolStripProgressBar.Value = 0;
            }

        }


        private delegate void UpdateStatusStrip_LTM_Delegate(LocalToneMask ltm);

        /// <summary>
        /// Overload that shows the name of the mask being applied, marshalled to the UI thread.
        /// </summary>
        private void UpdateStatusStrip(LocalToneMask ltm)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateStatusStrip_LTM_Delegate(UpdateStatusStrip), new object[] { ltm });
                return;
            }

            toolStripStatusLabel_ToneMask.Text = string.Format("Tone Mask: {0}", ltm.Name);
        }

        /// <summary>
        /// Stops link quality reports with interval 0; used before each mask change, after system
        /// info and when a run ends.
        /// </summary>
        private void LinkQualityOff()
        {
            Link_Quality_Control lqc = new Link_Quality_Control();
            lqc.ControlMask = LinkQualityControlMask.DISABLE;
            lqc.ReportInterval = 0;
            _SendQueue.QueueMessage(lqc);
        }

        /// <summary>
        /// Enables reports and resets the device's counters, so each mask's rows start from zero
        /// counts. An interval of 0 sends DISABLE instead.
        /// </summary>
        private void LinkQualityOn()
        {
            Link_Quality_Control lqc = new Link_Quality_Control();
            lqc.ControlMask = LinkQualityControlMask.ENABLE_REPORTS | LinkQualityControlMask.RESET_COUNTERS;

            if (_ReportInterval == 0)
            {
                lqc.ControlMask = LinkQualityControlMask.DISABLE;
            }
            lqc.ReportInterval = (ushort)_ReportInterval;

            _SendQueue.QueueMessage(lqc);
        }

        /// <summary>
        /// Repeats the whole selected mask list until endTest is set. For each mask it disables
        /// reports, leaves test mode, optionally sets TX parameters, applies the RX parameters, and
        /// re-enters attenuation test mode. It then clears PHY PIBs, enables reports and waits one
        /// cycle. After the loop it leaves test mode and stops data collection.
        /// </summary>
        void PerformTest(Set_G3_PHY_RX_Parameters prp, Set_G3_PHY_RX_Test_Parameters rtp)
        {
            int numberOfErrors = 0;
            bool endTest = false;
            string message;
            rtp.TestMode = TestMode.ATTENUATION_TEST;

            try
            {
                do
                {
                    _EndTestEvent.Reset();

                    for (int i = 0; !endTest && i < _SelectedToneMasksList.Count; i++)
                    {
                        try
                        {
                            // Resetting at every mask restarts the progress count. A stop pressed
                            // while a mask is being configured still leaves the event set, so the
                            // following WaitOne returns at once.
                            _EndTestEvent.Reset();

                            logControl.Log("===============================================================", Color.Red);
                            logControl.Log(string.Format("Setting Tone Mask: {0}", _SelectedToneMasksList[i].Mask.ToString()), Color.Red);

                            LinkQualityOff();

                            // Leaves test mode before the PHY parameters change; this reply's
                            // status is not checked.
                            rtp.TestMode = TestMode.NON_ATTENUATION_TEST;
                            _SendQueue.QueueMessage(rtp);
                            Status_Reply statusReply = _ReceiveQueue.WaitForMessage(rtp.Id, typeof(Status_Reply), 3000) as Status_Reply;


                            UpdateStatusStrip(_SelectedToneMasksList[i]);
                            _ProgressBarTime = 0;
                            toolStripProgressBar.Maximum = _CycleTime / 1000;

                            UpdateProgressBar(0);
                            prp.ToneMask = _SelectedToneMasksList[i].Mask;
                            prp.BandSelection = _SelectedToneMasksList[i].Band;


                            if (_Set_TX_Parameters)
                            {
                                Set_G3_PHY_TX_Parameters txPHYParameters = new Set_G3_PHY_TX_Parameters();
                                txPHYParameters.BandSelection = prp.BandSelection;
                                txPHYParameters.COH = prp.COH;
                                txPHYParameters.Modulation = G3_Modulation.ROBO;
                                txPHYParameters.TMR = ToneMapRequestMode.STANDARD;
                                txPHYParameters.ToneMask = prp.ToneMask;
                                txPHYParameters.TransmitLevel = 32;

                                _SendQueue.QueueMessage(txPHYParameters);
                                statusReply = _ReceiveQueue.WaitForMessage(txPHYParameters.Id, typeof(Status_Reply), 2000) as Status_Reply;
                                // Only SUCCESS and NO_CHANGE are accepted. Any other status is
                                // thrown as MessageTimeOutException, so it takes the same retry
                                // path as a timeout.
                                if (statusReply.Status != StatusCode.STATUS_SUCCESS && statusReply.Status != StatusCode.STATUS_NO_CHANGE)
                                {
                                    throw new MessageTimeOutException("Unable to set TX parameters");
                                }
                            }

                            _SendQueue.QueueMessage(prp);
                            statusReply = _ReceiveQueue.WaitForMessage(prp.Id, typeof(Status_Reply), 2000) as Status_Reply;
                            if (statusReply.Status != StatusCode.STATUS_SUCCESS && statusReply.Status != StatusCode.STATUS_NO_CHANGE)
                            {
                                throw new MessageTimeOutException("Unable to to change modulation");
                            }


                            // A fully configured mask clears the error count, so the retry limit
                            // applies to consecutive failures only.
                            numberOfErrors = 0;
                            _CurrentToneMask = prp.ToneMask;
                           

                            logControl.Log("Enabling test mode", Color.Red);
                            rtp.TestMode = TestMode.ATTENUATION_TEST;
                            _SendQueue.QueueMessage(rtp);
                            statusReply = _ReceiveQueue.WaitForMessage(rtp.Id, typeof(Status_Reply), 3000) as Status_Reply;

                            ClearPHY_PIBS();


                            LinkQualityOn();                            
                            _CompileData = true;
                            // True only when stop was requested; a timeout after _CycleTime moves
                            // on to the next mask.
                            endTest = _EndTestEvent.WaitOne(_CycleTime);
                            logControl.Log(string.Format("EndTestEvent = {0} - Timeout= {1}", endTest, _CycleTime));
                        }
                        catch (Exception ex)
                        {
                            // After a failure, the same mask is retried (i-- offsets the loop's
                            // i++) and the port is reset. Failures 1 to 3 retry; the fourth, with
                            // numberOfErrors already 3, stops the test and logs "4 times".
                            if (numberOfErrors > 2)
                            {
                                message = string.Format("Message Timed out {1} times- Ending Test: {0}", ex.Message, numberOfErrors + 1);
                                logControl.Log(message, Color.Red);

                                // Triggers the stop branch on the UI thread; break with endTest
                                // set leaves both loops.
                                button1_Click(button1, null);
                                endTest = true;
                                break;
                            }
                            numberOfErrors++;
                            if (numberOfErrors == 1)
                            {
                                logControl.Log(Color.Red, "Message timed out 1 time: {0}", ex.Message);
                            }
                            else
                            {
                                logControl.Log(Color.Red, "Message timed out {0} times: {1}", numberOfErrors, ex.Message);
                            }

                            i--;
                            ResetComPort();
                        }

                    }

                }
                while (!endTest);
            }
            catch (MessageTimeOutException tex)
            {
                logControl.Log(tex.Message, Color.Red);
            }

            // Test mode is left after every run; a bad status is thrown out to TestThread's catch.
            rtp.TestMode = TestMode.NON_ATTENUATION_TEST;
            _SendQueue.QueueMessage(rtp);
            Status_Reply endStatusReply = _ReceiveQueue.WaitForMessage(rtp.Id, typeof(Status_Reply), 3000) as Status_Reply;
            if (endStatusReply.Status != StatusCode.STATUS_SUCCESS && endStatusReply.Status != StatusCode.STATUS_NO_CHANGE)
            {
                throw new MessageTimeOutException("Unable to end test");
            }

            _CompileData = false;
            LinkQualityOff();
        }


        /// <summary>
        /// Closes and reopens the same port object with the command-line settings, then flushes
        /// _ReceiveQueue so bytes from before the reset are discarded. It then re-runs
        /// GetSystemInfo, which also turns link quality reports off. Any failure is only logged.
        /// </summary>
        private void ResetComPort()
        {
            try
            {
                if (_SerialPort.IsOpen)
                {

                    Debug.Print("Closing Port");
                    _SerialPort.DataReceived -= SerialPort_DataReceived;
                    _SerialPort.Close();
                }
                Debug.Print("Opening Port");
                _SerialPort.Open();
                GC.SuppressFinalize(_SerialPort.BaseStream);
                Debug.Print("Port Opened");

                CommandLineArguments cmdLine = new CommandLineArguments();
                _SerialPort.BaudRate = cmdLine.GetInt("baudrate", 57600);
                _SerialPort.DataBits = cmdLine.GetInt("databits", 8);
                _SerialPort.StopBits = (StopBits)cmdLine.GetInt("stopbits", 1);
                _SerialPort.Parity = (Parity)cmdLine.GetInt("parity", 0);
                _SerialPort.Handshake = (Handshake)cmdLine.GetInt("handshake", 0);
                _SerialPort.RtsEnable = !cmdLine.Exists("rtsdisable");

                StringBuilder sb = new StringBuilder(256);
                sb.AppendFormat("Comm port " + _SerialPort.PortName + " opened.\r\n");
                sb.AppendFormat("          : Baud Rate = {0}\r\n", _SerialPort.BaudRate);
                sb.AppendFormat("          : MessageData Bits = {0}\r\n", _SerialPort.DataBits);
                sb.AppendFormat("          : Stop Bits = {0}\r\n", _SerialPort.StopBits);
                sb.AppendFormat("          : Parity    = {0}\r\n", _SerialPort.Parity);
                sb.AppendFormat("          : Handshake = {0}\r\n", _SerialPort.Handshake);
                sb.AppendFormat("          : RTS Enable= {0}\r\n", _SerialPort.RtsEnable);

                _SerialPort.DataReceived += SerialPort_DataReceived;
                SerialCommunicationsChannel.ReadOnMono(_SerialPort, SerialPort_DataReceived);

                // The queue size is logged before the flush so the amount discarded is visible.
                logControl.Log(string.Format("Com Port reset: {0} - Queue Size= {1}", _SerialPort.PortName, _ReceiveQueue.Count));
                _ReceiveQueue.FlushQueue();
                Thread thread4 = new Thread(()=> GetSystemInfo()) {Name="Get System Info Thread", IsBackground=true};
                thread4.Start();
            }
            catch
            {
                logControl.Log(Color.Red, "Unable to reopen serial port.");
            }
        }

        /// <summary>
        /// Uses reflection on PHY_PIB's public fields and sends one Clear_PHY_PIB for each field
        /// whose PIB_DataAttribute is marked Clearable. Each message carries that single attribute
        /// and waits up to 3000 ms for its reply. A timeout is logged, and the loop moves on to the
        /// next attribute.
        /// </summary>
        private void ClearPHY_PIBS()
        {
            logControl.Log("Clearing PHY PIBs");
            Clear_PHY_PIB clearPib = new Clear_PHY_PIB();
            Type pibType = typeof(PHY_PIB);
            FieldInfo[] fields = pibType.GetFields();

            foreach (FieldInfo field in fields)
            {
                PIB_DataAttribute[] attributes = (PIB_DataAttribute[])field.GetCustomAttributes(typeof(PIB_DataAttribute), false);
                foreach (PIB_DataAttribute attribute in attributes)
                {
                    if (attribute.Clearable)
                    {
                        PHY_PIB pib = (PHY_PIB)field.GetValue(field);
                        clearPib.AttributeIds.Add(pib);
                        _SendQueue.QueueMessage(clearPib);
                        try
                        {
                            _ReceiveQueue.WaitForMessage(clearPib.Id, typeof(Status_Reply), 3000);
                        }
                        catch (Exception)
                        {
                            logControl.Log(Color.Red, "Clear PIB response timed out - {0}", clearPib.Id);
                        }
                        // The same message object is reused, so its attribute list is emptied
                        // before the next field.
                        clearPib.AttributeIds.Clear();
                    }
                }
            }
        }

        /// <summary>
        /// Prepares the device in stages, each gated by success. First it ensures point-to-point
        /// mode, then loads the port configuration from the checkboxes. It then leaves RX test
        /// mode, applies TX parameters for the first mask and disables TX test mode before handing
        /// over to PerformTest. A failure at any stage shows a message, and the thread returns
        /// without running the test.
        /// </summary>
        private void TestThread(Set_G3_PHY_RX_Parameters prp, Set_G3_PHY_RX_Test_Parameters rtp)
        {
            bool success = false;
            string message;
            Status_Reply statusReply;

            // _G3_SystemInfo stays null if GetSystemInfo timed out, and then a mode change is
            // always attempted.
            if (_G3_SystemInfo != null && _G3_SystemInfo.Mode == DeviceMode.POINT_TO_POINT)
            {
                success = true;
            }
            else
            {
                logControl.Log("Changing device mode to Point to Point");
                Load_Configuration loadConfig = new Load_Configuration();
                loadConfig.DeviceMode = DeviceMode.POINT_TO_POINT;
                try
                {
                    _SendQueue.QueueMessage(loadConfig);
                    statusReply = _ReceiveQueue.WaitForMessage(loadConfig.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    success = statusReply.Status == StatusCode.STATUS_SUCCESS || statusReply.Status == StatusCode.STATUS_NO_CHANGE;
                    if (!success)
                    {
                        message = string.Format("Unable to change the device mode: Status= {0}", Print.Enum(statusReply.Status));
                        logControl.Log(message);
                        ShowMessage(message, "Mode change failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // After a successful mode change, the device is sent Request_Shut_Down; a
                        // bad status is reported as a reset failure.
                        Request_Shut_Down shutDown = new Request_Shut_Down();
                        _SendQueue.QueueMessage(shutDown);
                        statusReply = _ReceiveQueue.WaitForMessage(shutDown.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        success = statusReply.Status == StatusCode.STATUS_SUCCESS || statusReply.Status == StatusCode.STATUS_NO_CHANGE;
                        if (!success)
                        {
                            message = string.Format("Unable to reset the device: Status= {0}", Print.Enum(statusReply.Status));
                            logControl.Log(message, Color.Red);
                            ShowMessage(message, "Reset failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }
                }
                catch
                {
                    message = "Unable to change the device mode";
                    logControl.Log(message, Color.Red);
                    ShowMessage(message, "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (success)
            {
                logControl.Log("Set port values");
                success = false;
                Load_Port_Configuration portConfig = new Load_Port_Configuration();
                // Each port defaults to SCI_A and becomes SCI_B only when its SCI-B box is
                // checked.
                portConfig.DataPort = Port.SCI_A;
                if (checkBox_Host_SCIB.Checked)
                {
                    portConfig.DataPort = Port.SCI_B;
                }
                portConfig.DiagPort = Port.SCI_A;
                if (checkBox_Diag_SCIB.Checked)
                {
                    portConfig.DiagPort = Port.SCI_B;
                }
                try
                {
                    _SendQueue.QueueMessage(portConfig);
                    // Only the arrival of a reply within 3 seconds is required; its status is not
                    // examined.
                    _ReceiveQueue.WaitForMessage(portConfig.Id, typeof(Status_Reply), 3000);
                    success = true;
                }
                catch (Exception ex)
                {
                    message = string.Format("Unable to set ports: Data= {0} Diag={1}\r\n{2}", Print.Enum(portConfig.DataPort), Print.Enum(portConfig.DiagPort), ex.Message);
                    logControl.Log(message, Color.Red);
                    ShowMessage(message, "Message Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            if (success)
            {
                try
                {
                    rtp.TestMode = TestMode.NON_ATTENUATION_TEST;
                    _SendQueue.QueueMessage(rtp);
                    statusReply = _ReceiveQueue.WaitForMessage(rtp.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if (statusReply.Status != StatusCode.STATUS_SUCCESS && statusReply.Status != StatusCode.STATUS_NO_CHANGE)
                    {
                        throw new MessageTimeOutException("Unable to end test");
                    }

                    Set_G3_PHY_TX_Parameters txPHYParameters = new Set_G3_PHY_TX_Parameters();
                    txPHYParameters.BandSelection = prp.BandSelection;
                    txPHYParameters.COH = prp.COH;
                    txPHYParameters.Modulation = G3_Modulation.ROBO;
                    txPHYParameters.TMR = ToneMapRequestMode.STANDARD;
                    txPHYParameters.ToneMask = prp.ToneMask;
                    txPHYParameters.TransmitLevel = 32;
                    _SendQueue.QueueMessage(txPHYParameters);
                    statusReply = _ReceiveQueue.WaitForMessage(txPHYParameters.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if (statusReply.Status != StatusCode.STATUS_SUCCESS && statusReply.Status != StatusCode.STATUS_NO_CHANGE)
                    {
                        throw new MessageTimeOutException("Unable to set TX parameters");
                    }

                    Set_G3_PHY_TX_Test_Parameters txTestParameters = new Set_G3_PHY_TX_Test_Parameters();
                    txTestParameters.TestMode = TestMode.NON_ATTENUATION_TEST;
                    _SendQueue.QueueMessage(txTestParameters);
                    statusReply = _ReceiveQueue.WaitForMessage(txTestParameters.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if (statusReply.Status != StatusCode.STATUS_SUCCESS && statusReply.Status != StatusCode.STATUS_NO_CHANGE)
                    {
                        throw new MessageTimeOutException("Unable to disable the TX test mode");
                    }

                    // Exceptions escaping PerformTest, such as a failed end of test, also land in
                    // the catch below.
                    PerformTest(prp, rtp);
                }
                catch (Exception ex)
                {
                    message = string.Format("Message Timed out: {0}", ex.Message);
                    logControl.Log(message, Color.Red);
                    ShowMessage(message, "Message Timed Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        /// <summary>
        /// Builds the mask list from the XML file named in textBox_ToneMasks. Each tonemask node
        /// must pass a version filter and a band filter and have a name, a map and exactly 14
        /// comma-separated mask bytes. Accepted masks fill both the checked list and
        /// _ToneMaskDictionary, and every listed mask starts checked. Malformed entries raise
        /// XmlException, which shows a message and exits the application.
        /// </summary>
        private void SetToneMaskList(string band)
        {
            LocalToneMask[] toneMasks = null;
            _ToneMaskDictionary = new Dictionary<string, LocalToneMask>();
            List<LocalToneMask> toneMaskList = new List<LocalToneMask>();
            XmlDocument doc = new XmlDocument();

            try
            {
                doc.Load(textBox_ToneMasks.Text);
                XmlNodeList nodes = doc.SelectNodes("//tonemask");

                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlNode node = nodes[i];
                    bool include = false;
                    XmlNode startNode = node.SelectSingleNode("start_version");
                    XmlNode endNode = node.SelectSingleNode("end_version");

                    // A node missing either version bound is always included.
                    if (startNode == null || endNode == null)
                    {
                        include = true;
                    }
                    else
                    {
                        uint startVersion = ParseString(startNode.InnerText);
                        uint endVersion = ParseString(endNode.InnerText);

                        // For G3, the firmware version must lie within the bounds, e.g. 0x05000000
                        // passes a 0x04000000 to 0x05FFFFFF range. For G3_Hybrid, only a start of
                        // at least 0x05000000 is required.
                        if (System_Information.DeviceType == DeviceType._G3 && (BaseMessage.FirmwareVersion >= startVersion && BaseMessage.FirmwareVersion <= endVersion))
                        {
                            include = true;
                        }
                        else if (System_Information.DeviceType == DeviceType._G3_Hybrid && startVersion >= 0x05000000)
                        {
                            include = true;
                        }
                    }

                    // A missing band element, or any text other than "fcc" (case-insensitive),
                    // gives the mask the CENELEC band.
                    BandSelection maskBand = BandSelection.CENELEC;
                    XmlNode bandNode = node.SelectSingleNode("band");
                    if (bandNode != null && bandNode.InnerText.ToLower() == "fcc")
                    {
                        maskBand = BandSelection.FCC;
                    }

                    if (include)
                    {
                        include = false;
                        string maskBandName = "cenelec";
                        if (bandNode != null)
                        {
                            maskBandName = bandNode.InnerText.ToLower();
                        }

                        // Requesting "fcc" keeps every version-qualified mask. Requesting
                        // "cenelec" keeps only masks whose band element is cenelec or missing.
                        if (band.ToLower().CompareTo("fcc") == 0 || band.ToLower().CompareTo(maskBandName) == 0)
                        {
                            include = true;
                        }
                    }

                    if (include)
                    {
                        string name = node.SelectSingleNode("name").InnerText;
                        if (name == null || name.Length == 0)
                        {
                            throw new XmlException(string.Format("Bad tone mask name in {0}", textBox_ToneMasks.Text));
                        }

                        // While the combo is not on FCC, a mask is also skipped if its name
                        // contains "fcc", whatever its band element says.
                        if (!Cenelec_FCC_Band && name.ToLower().Contains("fcc"))
                        {
                            continue;
                        }

                        ByteArray mask = new ByteArray(14);
                        string maskText = node.SelectSingleNode("mask").InnerText;
                        string[] maskValues = maskText.Split(new char[] { ',' });
                        if (maskValues.Length != 14)
                        {
                            throw new XmlException(string.Format("Bad tone mask in {0}: {1}", textBox_ToneMasks.Text, name));
                        }

                        string map = node.SelectSingleNode("map").InnerText;
                        if (map == null || map.Length == 0)
                        {
                            throw new XmlException(string.Format("Bad tone mask Map in {0}: {1}", textBox_ToneMasks.Text, name));
                        }

                        for (int j = 0; j < maskValues.Length; j++)
                        {
                            // Each of the 14 comma-separated values becomes one mask byte through
                            // ParseString.
                            mask.Data[j] = (byte)ParseString(maskValues[j]);
                        }

                        toneMaskList.Add(new LocalToneMask(name, mask, map, maskBand));
                        // Two entries with the same mask bytes make Add throw ArgumentException,
                        // which the XmlException handler does not catch.
                        _ToneMaskDictionary.Add(mask.ToString(), new LocalToneMask(name, mask, map, maskBand));
                    }
                }

                toneMasks = toneMaskList.ToArray();
            }
            catch (XmlException ex)
            {
                DisplayMessageBox("Invalid Tonemask xml was found: " + ex.Message, "Invalid Tonemask XML", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                Application.Exit();
            }

            // The list is cleared even when loading failed, and every loaded mask starts checked.
            checkedListBox_ToneMasks.Items.Clear();
            if (toneMasks != null)
            {
                checkedListBox_ToneMasks.Items.AddRange(toneMasks);
            }
            for (int i = 0; i < checkedListBox_ToneMasks.Items.Count; i++)
            {
                checkedListBox_ToneMasks.SetItemChecked(i, true);
            }
        }

        private void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            // Gain is editable only while AGC is off, since a run sends the gain index either way.
            comboBox_GainValue.Enabled = !checkBox_AGC.Checked;
            label_GainValue.Enabled = !checkBox_AGC.Checked;
        }

        private void button_Browse_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBox_LogFile.Text = saveFileDialog.FileName;
                // The log control switches to the new log file immediately.
                _LogFilename = saveFileDialog.FileName;
                logControl.LogFilename = _LogFilename;
            }
        }

        private void button_BrowseDataFile_Click(object sender, EventArgs e)
        {
            if (saveFileDialog_DataFile.ShowDialog(this) == DialogResult.OK)
            {
                textBox_DataFileName.Text = saveFileDialog_DataFile.FileName;
                // CompileReport notices the changed path on its next row and reopens the data file
                // there.
                _DataFilename = saveFileDialog_DataFile.FileName;
            }
        }

        /// <summary>
        /// Each SCI-A/SCI-B pair stays mutually exclusive, with one box always checked. The
        /// partner's handler then sets this box to the state it already has, so the chain stops
        /// there.
        /// </summary>
        private void checkBox_Host_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Host_SCIA.Checked)
            {
                checkBox_Host_SCIB.Checked = false;
            }
            else
            {
                checkBox_Host_SCIB.Checked = true;
            }
        }

        private void checkBox_Host_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Host_SCIB.Checked)
            {
                checkBox_Host_SCIA.Checked = false;
            }
            else
            {
                checkBox_Host_SCIA.Checked = true;
            }
        }

        private void checkBox_Diag_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Diag_SCIA.Checked)
            {
                checkBox_Diag_SCIB.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIB.Checked = true;
            }
        }

        private void checkBox_Diag_SCIB_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Diag_SCIB.Checked)
            {
                checkBox_Diag_SCIA.Checked = false;
            }
            else
            {
                checkBox_Diag_SCIA.Checked = true;
            }
        }

        private void button_ToneMasks_Click(object sender, EventArgs e)
        {
            // A newly chosen mask file is loaded for the band currently selected in the combo.
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBox_ToneMasks.Text = openFileDialog.FileName;
                string band = "cenelec";
                if (comboBox_RX_Band.SelectedIndex == 1)
                {
                    band = "fcc";
                }
                SetToneMaskList(band);
            }
        }

        private void enableRawDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // Read by both raw message handlers on their own threads.
            _EnableRawDataDisplay = _DisplayRawDataMenuItem.Checked;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Designer layout: creates the controls and hooks up the band, AGC, port checkbox,
        /// start/stop and browse handlers. button1 starts LimeGreen, the colour button1_Click
        /// treats as idle.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Receiver));
            this.groupBox_ReceiveParameters = new System.Windows.Forms.GroupBox();
            this.textBox_ReportInterval = new System.Windows.Forms.TextBox();
            this.label2 = new System.Windows.Forms.Label();
            this.textBox_CycleTime = new System.Windows.Forms.TextBox();
            this.label_CycleTime = new System.Windows.Forms.Label();
            this.checkedListBox_ToneMasks = new System.Windows.Forms.CheckedListBox();
            this.comboBox_RX_Band = new System.Windows.Forms.ComboBox();
            this.label_RX_BAND = new System.Windows.Forms.Label();
            this.checkBox_RX_CoherentModulation = new System.Windows.Forms.CheckBox();
            this.label1 = new System.Windows.Forms.Label();
            this.comboBox_GainValue = new System.Windows.Forms.ComboBox();
            this.label_GainValue = new System.Windows.Forms.Label();
            this.checkBox_AGC = new System.Windows.Forms.CheckBox();
            this.groupBox_ReceiveTest = new System.Windows.Forms.GroupBox();
            this.textBox_ReceiveByte = new System.Windows.Forms.TextBox();
            this.label_ReceiveByte = new System.Windows.Forms.Label();
            this.label_Reveice_DataPattern = new System.Windows.Forms.Label();
            this.comboBox_Receive_Data_Pattern = new System.Windows.Forms.ComboBox();
            this.button1 = new System.Windows.Forms.Button();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.button_Browse = new System.Windows.Forms.Button();
            this.label_LogFile = new System.Windows.Forms.Label();
            this.textBox_LogFile = new System.Windows.Forms.TextBox();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.menuStrip_SerialPorts = new System.Windows.Forms.MenuStrip();
            this.serialPortConnectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.button_BrowseDataFile = new System.Windows.Forms.Button();
            this.label_DataFile = new System.Windows.Forms.Label();
            this.textBox_DataFileName = new System.Windows.Forms.TextBox();
            this.saveFileDialog_DataFile = new System.Windows.Forms.SaveFileDialog();
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_ToneMask = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_Modulation = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_BitsRead = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_PacketsRead = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.button_ToneMasks = new System.Windows.Forms.Button();
            this.label_ToneMasks = new System.Windows.Forms.Label();
            this.textBox_ToneMasks = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.logControl = new ApplicationSuiteLibrary.LogControl();
            this.groupBox_ReceiveParameters.SuspendLayout();
            this.groupBox_ReceiveTest.SuspendLayout();
            this.groupBox_Port.SuspendLayout();
            this.menuStrip_SerialPorts.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_ReceiveParameters
            // 
            this.groupBox_ReceiveParameters.Controls.Add(this.textBox_ReportInterval);
            this.groupBox_ReceiveParameters.Controls.Add(this.label2);
            this.groupBox_ReceiveParameters.Controls.Add(this.textBox_CycleTime);
            this.groupBox_ReceiveParameters.Controls.Add(this.label_CycleTime);
            this.groupBox_ReceiveParameters.Controls.Add(this.checkedListBox_ToneMasks);
            this.groupBox_ReceiveParameters.Controls.Add(this.comboBox_RX_Band);
            this.groupBox_ReceiveParameters.Controls.Add(this.label_RX_BAND);
            this.groupBox_ReceiveParameters.Controls.Add(this.checkBox_RX_CoherentModulation);
            this.groupBox_ReceiveParameters.Controls.Add(this.label1);
            this.groupBox_ReceiveParameters.Controls.Add(this.comboBox_GainValue);
            this.groupBox_ReceiveParameters.Controls.Add(this.label_GainValue);
            this.groupBox_ReceiveParameters.Controls.Add(this.checkBox_AGC);
            this.groupBox_ReceiveParameters.Location = new System.Drawing.Point(12, 99);
            this.groupBox_ReceiveParameters.Name = "groupBox_ReceiveParameters";
            this.groupBox_ReceiveParameters.Size = new System.Drawing.Size(331, 201);
            this.groupBox_ReceiveParameters.TabIndex = 3;
            this.groupBox_ReceiveParameters.TabStop = false;
            this.groupBox_ReceiveParameters.Text = "Receive PHY Parameters";
            // 
            // textBox_ReportInterval
            // 
            this.textBox_ReportInterval.Location = new System.Drawing.Point(122, 170);
            this.textBox_ReportInterval.Name = "textBox_ReportInterval";
            this.textBox_ReportInterval.Size = new System.Drawing.Size(45, 20);
            this.textBox_ReportInterval.TabIndex = 19;
            this.textBox_ReportInterval.Text = "5";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(8, 174);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(77, 13);
            this.label2.TabIndex = 18;
            this.label2.Text = "Report Interval";
            // 
            // textBox_CycleTime
            // 
            this.textBox_CycleTime.Location = new System.Drawing.Point(122, 133);
            this.textBox_CycleTime.Name = "textBox_CycleTime";
            this.textBox_CycleTime.Size = new System.Drawing.Size(45, 20);
            this.textBox_CycleTime.TabIndex = 17;
            // 
            // label_CycleTime
            // 
            this.label_CycleTime.AutoSize = true;
            this.label_CycleTime.Location = new System.Drawing.Point(8, 137);
            this.label_CycleTime.Name = "label_CycleTime";
            this.label_CycleTime.Size = new System.Drawing.Size(108, 13);
            this.label_CycleTime.TabIndex = 16;
            this.label_CycleTime.Text = "Cycle Time (seconds)";
            // 
            // checkedListBox_ToneMasks
            // 
            this.checkedListBox_ToneMasks.CheckOnClick = true;
            this.checkedListBox_ToneMasks.FormattingEnabled = true;
            this.checkedListBox_ToneMasks.Location = new System.Drawing.Point(196, 52);
            this.checkedListBox_ToneMasks.Name = "checkedListBox_ToneMasks";
            this.checkedListBox_ToneMasks.Size = new System.Drawing.Size(129, 139);
            this.checkedListBox_ToneMasks.TabIndex = 15;
            // 
            // comboBox_RX_Band
            // 
            this.comboBox_RX_Band.FormattingEnabled = true;
            this.comboBox_RX_Band.Items.AddRange(new object[] {
            "Cenelec",
            "FCC"});
            this.comboBox_RX_Band.Location = new System.Drawing.Point(196, 19);
            this.comboBox_RX_Band.Name = "comboBox_RX_Band";
            this.comboBox_RX_Band.Size = new System.Drawing.Size(129, 21);
            this.comboBox_RX_Band.TabIndex = 14;
            this.comboBox_RX_Band.SelectedIndexChanged += new System.EventHandler(this.comboBox_Band_SelectedIndexChanged);
            // 
            // label_RX_BAND
            // 
            this.label_RX_BAND.AutoSize = true;
            this.label_RX_BAND.Location = new System.Drawing.Point(159, 23);
            this.label_RX_BAND.Name = "label_RX_BAND";
            this.label_RX_BAND.Size = new System.Drawing.Size(32, 13);
            this.label_RX_BAND.TabIndex = 13;
            this.label_RX_BAND.Text = "Band";
            // 
            // checkBox_RX_CoherentModulation
            // 
            this.checkBox_RX_CoherentModulation.AutoSize = true;
            this.checkBox_RX_CoherentModulation.Location = new System.Drawing.Point(12, 94);
            this.checkBox_RX_CoherentModulation.Name = "checkBox_RX_CoherentModulation";
            this.checkBox_RX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            this.checkBox_RX_CoherentModulation.TabIndex = 12;
            this.checkBox_RX_CoherentModulation.Text = "Coherent Modulation";
            this.checkBox_RX_CoherentModulation.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(159, 56);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(33, 13);
            this.label1.TabIndex = 10;
            this.label1.Text = "Mask";
            // 
            // comboBox_GainValue
            // 
            this.comboBox_GainValue.Enabled = false;
            this.comboBox_GainValue.FormattingEnabled = true;
            this.comboBox_GainValue.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.comboBox_GainValue.Location = new System.Drawing.Point(82, 52);
            this.comboBox_GainValue.Name = "comboBox_GainValue";
            this.comboBox_GainValue.Size = new System.Drawing.Size(70, 21);
            this.comboBox_GainValue.TabIndex = 2;
            // 
            // label_GainValue
            // 
            this.label_GainValue.AutoSize = true;
            this.label_GainValue.Location = new System.Drawing.Point(8, 56);
            this.label_GainValue.Name = "label_GainValue";
            this.label_GainValue.Size = new System.Drawing.Size(59, 13);
            this.label_GainValue.TabIndex = 1;
            this.label_GainValue.Text = "Gain Value";
            // 
            // checkBox_AGC
            // 
            this.checkBox_AGC.AutoSize = true;
            this.checkBox_AGC.Location = new System.Drawing.Point(12, 39);
            this.checkBox_AGC.Name = "checkBox_AGC";
            this.checkBox_AGC.Size = new System.Drawing.Size(48, 17);
            this.checkBox_AGC.TabIndex = 0;
            this.checkBox_AGC.Text = "AGC";
            this.checkBox_AGC.UseVisualStyleBackColor = true;
            this.checkBox_AGC.CheckedChanged += new System.EventHandler(this.checkBox_AGC_CheckedChanged);
            // 
            // groupBox_ReceiveTest
            // 
            this.groupBox_ReceiveTest.BackColor = System.Drawing.Color.White;
            this.groupBox_ReceiveTest.Controls.Add(this.textBox_ReceiveByte);
            this.groupBox_ReceiveTest.Controls.Add(this.label_ReceiveByte);
            this.groupBox_ReceiveTest.Controls.Add(this.label_Reveice_DataPattern);
            this.groupBox_ReceiveTest.Controls.Add(this.comboBox_Receive_Data_Pattern);
            this.groupBox_ReceiveTest.Location = new System.Drawing.Point(12, 305);
            this.groupBox_ReceiveTest.Name = "groupBox_ReceiveTest";
            this.groupBox_ReceiveTest.Size = new System.Drawing.Size(331, 84);
            this.groupBox_ReceiveTest.TabIndex = 4;
            this.groupBox_ReceiveTest.TabStop = false;
            this.groupBox_ReceiveTest.Text = "Receive PHY Test";
            // 
            // textBox_ReceiveByte
            // 
            this.textBox_ReceiveByte.BackColor = System.Drawing.Color.White;
            this.textBox_ReceiveByte.Location = new System.Drawing.Point(82, 53);
            this.textBox_ReceiveByte.Name = "textBox_ReceiveByte";
            this.textBox_ReceiveByte.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_ReceiveByte.Size = new System.Drawing.Size(34, 20);
            this.textBox_ReceiveByte.TabIndex = 2;
            this.textBox_ReceiveByte.Tag = "0";
            this.textBox_ReceiveByte.Text = "0";
            // 
            // label_ReceiveByte
            // 
            this.label_ReceiveByte.AutoSize = true;
            this.label_ReceiveByte.Location = new System.Drawing.Point(10, 56);
            this.label_ReceiveByte.Name = "label_ReceiveByte";
            this.label_ReceiveByte.Size = new System.Drawing.Size(54, 13);
            this.label_ReceiveByte.TabIndex = 16;
            this.label_ReceiveByte.Text = "Byte (hex)";
            // 
            // label_Reveice_DataPattern
            // 
            this.label_Reveice_DataPattern.AutoSize = true;
            this.label_Reveice_DataPattern.Location = new System.Drawing.Point(10, 24);
            this.label_Reveice_DataPattern.Name = "label_Reveice_DataPattern";
            this.label_Reveice_DataPattern.Size = new System.Drawing.Size(67, 13);
            this.label_Reveice_DataPattern.TabIndex = 15;
            this.label_Reveice_DataPattern.Text = "Data Pattern";
            // 
            // comboBox_Receive_Data_Pattern
            // 
            this.comboBox_Receive_Data_Pattern.BackColor = System.Drawing.Color.White;
            this.comboBox_Receive_Data_Pattern.FormattingEnabled = true;
            this.comboBox_Receive_Data_Pattern.Items.AddRange(new object[] {
            "Static Byte",
            "Ramp Data"});
            this.comboBox_Receive_Data_Pattern.Location = new System.Drawing.Point(82, 28);
            this.comboBox_Receive_Data_Pattern.Name = "comboBox_Receive_Data_Pattern";
            this.comboBox_Receive_Data_Pattern.Size = new System.Drawing.Size(100, 21);
            this.comboBox_Receive_Data_Pattern.TabIndex = 1;
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.LimeGreen;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(11, 503);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(332, 40);
            this.button1.TabIndex = 6;
            this.button1.Text = "Start Receiver";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // groupBox_Port
            // 
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIA);
            this.groupBox_Port.Controls.Add(this.label7);
            this.groupBox_Port.Controls.Add(this.label6);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(12, 31);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(332, 65);
            this.groupBox_Port.TabIndex = 12;
            this.groupBox_Port.TabStop = false;
            this.groupBox_Port.Text = "Ports";
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(255, 36);
            this.checkBox_Diag_SCIB.Name = "checkBox_Diag_SCIB";
            this.checkBox_Diag_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIB.TabIndex = 5;
            this.checkBox_Diag_SCIB.Text = "SCI-B";
            this.checkBox_Diag_SCIB.UseVisualStyleBackColor = true;
            this.checkBox_Diag_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_Diag_SCIB_CheckedChanged);
            // 
            // checkBox_Diag_SCIA
            // 
            this.checkBox_Diag_SCIA.AutoSize = true;
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(198, 36);
            this.checkBox_Diag_SCIA.Name = "checkBox_Diag_SCIA";
            this.checkBox_Diag_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Diag_SCIA.TabIndex = 4;
            this.checkBox_Diag_SCIA.Text = "SCI-A";
            this.checkBox_Diag_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Diag_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Diag_SCIA_CheckedChanged);
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new System.Drawing.Point(216, 18);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Diag Port";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 18);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(83, 36);
            this.checkBox_Host_SCIB.Name = "checkBox_Host_SCIB";
            this.checkBox_Host_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIB.TabIndex = 1;
            this.checkBox_Host_SCIB.Text = "SCI-B";
            this.checkBox_Host_SCIB.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIB_CheckedChanged);
            // 
            // checkBox_Host_SCIA
            // 
            this.checkBox_Host_SCIA.AutoSize = true;
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(27, 36);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIA_CheckedChanged);
            // 
            // button_Browse
            // 
            this.button_Browse.Location = new System.Drawing.Point(290, 470);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(56, 23);
            this.button_Browse.TabIndex = 15;
            this.button_Browse.Text = "Browse";
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
            // 
            // label_LogFile
            // 
            this.label_LogFile.AutoSize = true;
            this.label_LogFile.Location = new System.Drawing.Point(11, 476);
            this.label_LogFile.Name = "label_LogFile";
            this.label_LogFile.Size = new System.Drawing.Size(44, 13);
            this.label_LogFile.TabIndex = 14;
            this.label_LogFile.Text = "Log File";
            // 
            // textBox_LogFile
            // 
            this.textBox_LogFile.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_LogFile.Location = new System.Drawing.Point(62, 472);
            this.textBox_LogFile.Name = "textBox_LogFile";
            this.textBox_LogFile.ReadOnly = true;
            this.textBox_LogFile.Size = new System.Drawing.Size(227, 20);
            this.textBox_LogFile.TabIndex = 13;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.DefaultExt = "log";
            this.saveFileDialog.FileName = "Transmitter.log";
            this.saveFileDialog.Filter = "Log files|*.log|Text files|*.txt|All files|*.*";
            this.saveFileDialog.InitialDirectory = "c:\\Program Files\\CalteZa";
            this.saveFileDialog.OverwritePrompt = false;
            this.saveFileDialog.RestoreDirectory = true;
            this.saveFileDialog.SupportMultiDottedExtensions = true;
            this.saveFileDialog.Title = "Tramsitter Log File";
            // 
            // menuStrip_SerialPorts
            // 
            this.menuStrip_SerialPorts.BackColor = System.Drawing.SystemColors.ControlLight;
            this.menuStrip_SerialPorts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serialPortConnectionsToolStripMenuItem});
            this.menuStrip_SerialPorts.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_SerialPorts.Name = "menuStrip_SerialPorts";
            this.menuStrip_SerialPorts.Size = new System.Drawing.Size(1016, 24);
            this.menuStrip_SerialPorts.TabIndex = 16;
            this.menuStrip_SerialPorts.Text = "Serial Port Connections";
            // 
            // serialPortConnectionsToolStripMenuItem
            // 
            this.serialPortConnectionsToolStripMenuItem.Image = ((System.Drawing.Image)(resources.GetObject("serialPortConnectionsToolStripMenuItem.Image")));
            this.serialPortConnectionsToolStripMenuItem.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.serialPortConnectionsToolStripMenuItem.Name = "serialPortConnectionsToolStripMenuItem";
            this.serialPortConnectionsToolStripMenuItem.Size = new System.Drawing.Size(158, 20);
            this.serialPortConnectionsToolStripMenuItem.Text = "Serial Port Connections";
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // button_BrowseDataFile
            // 
            this.button_BrowseDataFile.Location = new System.Drawing.Point(289, 435);
            this.button_BrowseDataFile.Name = "button_BrowseDataFile";
            this.button_BrowseDataFile.Size = new System.Drawing.Size(56, 23);
            this.button_BrowseDataFile.TabIndex = 20;
            this.button_BrowseDataFile.Text = "Browse";
            this.button_BrowseDataFile.UseVisualStyleBackColor = true;
            this.button_BrowseDataFile.Click += new System.EventHandler(this.button_BrowseDataFile_Click);
            // 
            // label_DataFile
            // 
            this.label_DataFile.AutoSize = true;
            this.label_DataFile.Location = new System.Drawing.Point(10, 441);
            this.label_DataFile.Name = "label_DataFile";
            this.label_DataFile.Size = new System.Drawing.Size(49, 13);
            this.label_DataFile.TabIndex = 19;
            this.label_DataFile.Text = "Data File";
            // 
            // textBox_DataFileName
            // 
            this.textBox_DataFileName.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_DataFileName.Location = new System.Drawing.Point(61, 437);
            this.textBox_DataFileName.Name = "textBox_DataFileName";
            this.textBox_DataFileName.ReadOnly = true;
            this.textBox_DataFileName.Size = new System.Drawing.Size(227, 20);
            this.textBox_DataFileName.TabIndex = 18;
            // 
            // saveFileDialog_DataFile
            // 
            this.saveFileDialog_DataFile.DefaultExt = "log";
            this.saveFileDialog_DataFile.FileName = "Receiver.cvs";
            this.saveFileDialog_DataFile.Filter = "CVS files|*.cvs|Text files|*.txt|All files|*.*";
            this.saveFileDialog_DataFile.OverwritePrompt = false;
            this.saveFileDialog_DataFile.RestoreDirectory = true;
            this.saveFileDialog_DataFile.SupportMultiDottedExtensions = true;
            this.saveFileDialog_DataFile.Title = "Tramsitter Log File";
            // 
            // statusStrip
            // 
            this.statusStrip.AllowMerge = false;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_ToneMask,
            this.toolStripStatusLabel_Modulation,
            this.toolStripStatusLabel_BitsRead,
            this.toolStripStatusLabel_PacketsRead,
            this.toolStripStatusLabel1,
            this.toolStripProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 544);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1016, 24);
            this.statusStrip.TabIndex = 21;
            this.statusStrip.Text = "Status Bar";
            // 
            // toolStripStatusLabel_ToneMask
            // 
            this.toolStripStatusLabel_ToneMask.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_ToneMask.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_ToneMask.Name = "toolStripStatusLabel_ToneMask";
            this.toolStripStatusLabel_ToneMask.Size = new System.Drawing.Size(69, 19);
            this.toolStripStatusLabel_ToneMask.Text = "Tone Mask";
            // 
            // toolStripStatusLabel_Modulation
            // 
            this.toolStripStatusLabel_Modulation.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_Modulation.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_Modulation.Name = "toolStripStatusLabel_Modulation";
            this.toolStripStatusLabel_Modulation.Size = new System.Drawing.Size(73, 19);
            this.toolStripStatusLabel_Modulation.Text = "Modulation";
            // 
            // toolStripStatusLabel_BitsRead
            // 
            this.toolStripStatusLabel_BitsRead.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_BitsRead.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_BitsRead.Name = "toolStripStatusLabel_BitsRead";
            this.toolStripStatusLabel_BitsRead.Size = new System.Drawing.Size(59, 19);
            this.toolStripStatusLabel_BitsRead.Text = "Bits Read";
            // 
            // toolStripStatusLabel_PacketsRead
            // 
            this.toolStripStatusLabel_PacketsRead.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_PacketsRead.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_PacketsRead.Name = "toolStripStatusLabel_PacketsRead";
            this.toolStripStatusLabel_PacketsRead.Size = new System.Drawing.Size(80, 19);
            this.toolStripStatusLabel_PacketsRead.Text = "Packets Read";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel1.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(218, 19);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(500, 18);
            // 
            // button_ToneMasks
            // 
            this.button_ToneMasks.Location = new System.Drawing.Point(289, 400);
            this.button_ToneMasks.Name = "button_ToneMasks";
            this.button_ToneMasks.Size = new System.Drawing.Size(56, 23);
            this.button_ToneMasks.TabIndex = 24;
            this.button_ToneMasks.Text = "Browse";
            this.button_ToneMasks.UseVisualStyleBackColor = true;
            this.button_ToneMasks.Click += new System.EventHandler(this.button_ToneMasks_Click);
            // 
            // label_ToneMasks
            // 
            this.label_ToneMasks.AutoSize = true;
            this.label_ToneMasks.Location = new System.Drawing.Point(11, 406);
            this.label_ToneMasks.Name = "label_ToneMasks";
            this.label_ToneMasks.Size = new System.Drawing.Size(38, 13);
            this.label_ToneMasks.TabIndex = 23;
            this.label_ToneMasks.Text = "Masks";
            // 
            // textBox_ToneMasks
            // 
            this.textBox_ToneMasks.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_ToneMasks.Location = new System.Drawing.Point(61, 402);
            this.textBox_ToneMasks.Name = "textBox_ToneMasks";
            this.textBox_ToneMasks.ReadOnly = true;
            this.textBox_ToneMasks.Size = new System.Drawing.Size(227, 20);
            this.textBox_ToneMasks.TabIndex = 22;
            // 
            // openFileDialog
            // 
            this.openFileDialog.DefaultExt = "xml";
            this.openFileDialog.FileName = "AvailableToneMask.xml";
            this.openFileDialog.Filter = "XML files|*.xml|All files|*.*";
            this.openFileDialog.RestoreDirectory = true;
            this.openFileDialog.SupportMultiDottedExtensions = true;
            this.openFileDialog.Title = "Choose Tone Mask and Tone Map file.";
            // 
            // logControl
            // 
            this.logControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.logControl.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
            this.logControl.DisplayMaxLines = 1000;
            this.logControl.DisplayPaused = false;
            this.logControl.Location = new System.Drawing.Point(352, 27);
            this.logControl.LogFilename = "";
            this.logControl.Name = "logControl";
            this.logControl.Size = new System.Drawing.Size(664, 514);
            this.logControl.StartingTab = 140;
            this.logControl.TabIndex = 25;
            this.logControl.TabSize = 50;
            this.logControl.TabStops = null;
            this.logControl.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // Receiver
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(1016, 568);
            this.Controls.Add(this.logControl);
            this.Controls.Add(this.button_ToneMasks);
            this.Controls.Add(this.label_ToneMasks);
            this.Controls.Add(this.textBox_ToneMasks);
            this.Controls.Add(this.statusStrip);
            this.Controls.Add(this.button_BrowseDataFile);
            this.Controls.Add(this.label_DataFile);
            this.Controls.Add(this.textBox_DataFileName);
            this.Controls.Add(this.menuStrip_SerialPorts);
            this.Controls.Add(this.button_Browse);
            this.Controls.Add(this.label_LogFile);
            this.Controls.Add(this.textBox_LogFile);
            this.Controls.Add(this.groupBox_Port);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox_ReceiveTest);
            this.Controls.Add(this.groupBox_ReceiveParameters);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "Receiver";
            this.Text = "Receiver";
            this.groupBox_ReceiveParameters.ResumeLayout(false);
            this.groupBox_ReceiveParameters.PerformLayout();
            this.groupBox_ReceiveTest.ResumeLayout(false);
            this.groupBox_ReceiveTest.PerformLayout();
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.menuStrip_SerialPorts.ResumeLayout(false);
            this.menuStrip_SerialPorts.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

    }


}
