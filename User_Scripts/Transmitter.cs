/*
 * Drives a G3 power-line device over a serial port to run a PHY transmit test, cycling through the
 * checked modulations and tone masks. Bytes read from the open port go into _ReceiveQueue, and
 * anything queued on _SendQueue is written to the port by SendQueue_RawMessageEventHandler; both
 * queues also log decoded messages. Picking a port from the menu opens it and starts a background
 * request for system information, which sets the port checkboxes and _G3_SystemInfo. The start
 * button builds the TX parameter messages from the controls, works out _CycleTime and starts
 * TestThread, which sets the device mode and ports and then runs PerformTest until the stop button
 * sets _EndTestEvent. The same event also paces a progress-bar thread that runs for the life of
 * the form, and the tone-mask list is loaded from an XML file, filtered by band and firmware
 * version.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.IO.Ports;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using System.Xml;

using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;


namespace User_Scripts
{
    /// <summary>
    /// Form that runs the PHY transmit test on the device.
    /// </summary>
    public class Transmitter : ApplicationForm
    {
        #region Form Controls
        private System.Windows.Forms.GroupBox groupBox_Transmit;
        private System.Windows.Forms.ComboBox comboBox_TX_Band;
        private System.Windows.Forms.Label label_TX_Band;
        private System.Windows.Forms.CheckBox checkBox_TX_CoherentModulation;
        private System.Windows.Forms.Label label_Mask;
        private System.Windows.Forms.ComboBox comboBox_Level;
        private System.Windows.Forms.Label label_Level;
        private System.Windows.Forms.Label label_Modulation;
        private System.Windows.Forms.CheckedListBox checkedListBox_ToneMasks;
        public System.Windows.Forms.TextBox textBox_ToneMap;
        private System.Windows.Forms.Label label_ToneMap;
        private System.Windows.Forms.Label label_ZeroCrossingDelay;
        public System.Windows.Forms.CheckBox checkBox_ZeroCrossing;
        private System.Windows.Forms.Label label_Byte;
        private System.Windows.Forms.Label label_DataPatterm;
        public System.Windows.Forms.CheckBox checkBox_Continuous;
        public System.Windows.Forms.CheckBox checkBox_Sweep_PPDU_Length;
        private System.Windows.Forms.Label label_Number_of_PPDU;
        public System.Windows.Forms.TextBox textBox_ZeroCrossingDelay;
        public System.Windows.Forms.TextBox textBox_Byte;
        public System.Windows.Forms.ComboBox comboBox_DataPattern;
        public System.Windows.Forms.CheckBox checkBox_Sweep_MCS;
        private System.Windows.Forms.GroupBox groupBox_TransmitTest;
        public System.Windows.Forms.TextBox textBox_Number_of_PPDU;
        public System.Windows.Forms.TextBox textBox_Inter_PPDU_Time;
        private System.Windows.Forms.Label label_Inter_PPDU_Time;
        public System.Windows.Forms.TextBox textBox_PPDU_Length;
        private System.Windows.Forms.Label label_PPDU_Length;
        private System.Windows.Forms.TextBox textBox_CycleTime;
        private System.Windows.Forms.Label label_CycleTime;
        private System.Windows.Forms.Button button1;
        private System.Windows.Forms.MenuStrip menuStrip_SerialPorts;
        private System.Windows.Forms.ToolStripMenuItem serialPortConnectionsToolStripMenuItem;
        private System.Windows.Forms.TextBox textBox_LogFile;
        private System.Windows.Forms.Label label_LogFile;
        private System.Windows.Forms.Button button_Browse;
        private System.Windows.Forms.SaveFileDialog saveFileDialog;
        private System.Windows.Forms.GroupBox groupBox_Port;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIA;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIA;
        private System.Windows.Forms.CheckedListBox checkedListBox_Modulation;
        private System.Windows.Forms.ToolTip toolTip;
        private System.Windows.Forms.StatusStrip statusStrip;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_Modulation;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_ToneMask;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_ToneMap;
        private System.Windows.Forms.ToolStripProgressBar toolStripProgressBar;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel1;
        private System.Windows.Forms.Button button_ToneMasks;
        private System.Windows.Forms.Label label_ToneMasks;
        private System.Windows.Forms.TextBox textBox_ToneMasks;
        private System.Windows.Forms.OpenFileDialog openFileDialog;
        private ApplicationSuiteLibrary.LogControl logControl;
        private System.Windows.Forms.ToolStripStatusLabel toolStripStatusLabel_CycleTime;

        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        #endregion

        #region Private Members
        /// <summary>
        /// True while the FCC band is selected; SetToneMaskList reads it to decide whether masks
        /// with "fcc" in their name are kept.
        /// </summary>
        private bool Cenelec_FCC_Band;
        /// <summary>
        /// The port currently in use. It is null until a port is picked from the menu, and it is
        /// replaced or closed only by portMenuItem_Click and OnClosing.
        /// </summary>
        private SerialPort _SerialPort;
        /// <summary>
        /// Dwell time per tone mask in milliseconds. button1_Click sets it before the test thread
        /// starts, PerformTest waits on it, and UpdateStatusStrip turns it into seconds for the
        /// progress bar.
        /// </summary>
        private int _CycleTime;
        /// <summary>
        /// Tone masks checked when Start was pressed. The list is rebuilt on every start and walked
        /// in order by PerformTest.
        /// </summary>
        private List<LocalToneMask> _SelectedToneMasksList;
        /// <summary>
        /// Modulations checked when Start was pressed; PerformTest takes them round-robin.
        /// </summary>
        private List<G3_Modulation> _SelectedModulationList;
        /// <summary>
        /// Current log file path. It is set in the constructor and by Browse, and Start refuses to
        /// run when it is null or empty.
        /// </summary>
        private string _LogFilename;
        /// <summary>
        /// Last system-information reply. It stays null if the request timed out or no port has
        /// been opened, and TestThread then treats the device as not being in point-to-point mode.
        /// </summary>
        private System_Information_G3 _G3_SystemInfo;
        /// <summary>
        /// Mirrors the "Display Raw Data" menu item; both raw-message handlers check it before
        /// logging hex dumps.
        /// </summary>
        private bool _DisplayRawData;
        private ToolStripMenuItem _DisplayRawDataMenuItem;
        /// <summary>
        /// Seconds elapsed in the current dwell. The progress thread adds to it and
        /// UpdateStatusStrip resets it to zero at each tone mask.
        /// </summary>
        private int _ProgressBarTime;
        #endregion

        #region message queues

        /// <summary>
        /// ManualResetEvent to Start and Stop the Transmit Test
        /// </summary>
        private ManualResetEvent _EndTestEvent = new ManualResetEvent(true);

        #region Declare Message Queues
        /// <summary>
        /// Message Queue of receiving messages from the device
        /// </summary>
        public MessageQueue _ReceiveQueue = new MessageQueue(new PLC_MessageHeader(), "Serial Port Receive Queue");

        /// <summary>
        /// Message Queue of sending messages to the device
        /// </summary>
        public MessageQueue _SendQueue = new MessageQueue(new PLC_MessageHeader(), "Serial Port Send Queue");
        #endregion

        #endregion

        #region Class Constructor and Destructor
        /// <summary>
        /// Builds the form, fills the controls with defaults, wires the queue handlers and starts
        /// the helper threads. InitializeComponent must run before any control is touched, and the
        /// tone-mask path must be set before the band combo is first selected, because that
        /// selection loads the masks.
        /// </summary>
        public Transmitter()
        {
            // The firmware version set here is used to select tone masks by their start_version
            // and end_version range.
            BaseMessage.FirmwareVersion = 0x05000000;//This is the minimum firmware version that each application is based on.
            BaseMessage.PLC_Type = DeviceType.CARRIER_G3;// PLC_Host_Message_Library is a G3 PLC type
            // Matches the band combo's default, Cenelec, set further down.
            Cenelec_FCC_Band = false;
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            //
            _Version = "1.2.0.5";
            // The version is appended to the designer title; portMenuItem_Click later replaces the
            // whole title once a port is open.
            Text += " - Version: " + _Version;

            logControl.InsertContextMenuSeperator(0);
            // Adds a checkable raw-data toggle to the log control's context menu. It starts
            // unchecked, and _DisplayRawData is kept in step with it by the click handler.
            _DisplayRawDataMenuItem = logControl.InsertContextMenuItem(0, "Display Raw Data");
            _DisplayRawDataMenuItem.CheckOnClick = true;
            _DisplayRawDataMenuItem.Checked = false;
            _DisplayRawDataMenuItem.Click += new System.EventHandler(enableRawDataToolStripMenuItem_Click);
            _DisplayRawData = false;

            string currentDirectory = Application.StartupPath;
            // Logs default to a Subband_Testing folder under the user's Personal (Documents)
            // folder, created here if it is missing so the default log path points to an existing
            // directory.
            string defaultDir = System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal) + @"\Subband_Testing";
            if (!Directory.Exists(defaultDir))
            {
                Directory.CreateDirectory(defaultDir);
            }
            textBox_LogFile.Text = defaultDir +"\\Transmit.log";
            // The tone-mask XML is expected next to the executable unless the user browses to
            // another file.
            textBox_ToneMasks.Text = currentDirectory + @"\AvailableToneMask.xml";

            // Both dialogs open at the current paths.
            saveFileDialog.FileName = textBox_LogFile.Text;
            openFileDialog.FileName = textBox_ToneMasks.Text;
            _LogFilename = textBox_LogFile.Text;
            logControl.LogFilename = _LogFilename;
            // File logging is switched on from the start, using the path just assigned.
            logControl.ToolStripMenuItem_EnableFile.Checked = true;

            // Raw handlers see undecoded bytes, and message handlers see decoded messages. For the
            // send queue the raw handler is what actually writes to the port.
            _ReceiveQueue.RawMessageEventHandler += ReceiveQueue_RawMessageEventHandler;
            _ReceiveQueue.MessageEventHandler += _ReceiveQueue_MessageEventHandler;

            _SendQueue.RawMessageEventHandler += SendQueue_RawMessageEventHandler;
            _SendQueue.MessageEventHandler += _SendQueue_MessageEventHandler;

            // Ports are listed only here, so the menu reflects the ports present when the form was
            // built.
            EnumerateSerialPortConnections();



            // These zero-crossing controls are hidden in the designer and shown here.
            checkBox_ZeroCrossing.Visible = true;
            label_ZeroCrossingDelay.Visible = true;
            textBox_ZeroCrossingDelay.Visible = true;
            // Changing the index from its initial -1 raises comboBox_Band_SelectedIndexChanged,
            // which loads tone masks from the path set above.
            comboBox_TX_Band.SelectedIndex = 0;

            // Levels 0 to 32 are listed, and the default is the last, 32.
            for (int i = 0; i <= 32; i++)
            {
                comboBox_Level.Items.Add(i);
            }
            comboBox_Level.SelectedIndex = comboBox_Level.Items.Count - 1;


            // Fills the modulation list from the G3_Modulation enum with the first value checked.
            AddComboItems(checkedListBox_Modulation, typeof(G3_Modulation));
            // The tone masks load with the Cenelec filter to match the band combo's default index
            // 0.
            SetToneMaskList("cenelec");

            // Checking SCI-B raises the exclusivity handlers, which uncheck the matching SCI-A
            // box.
            checkBox_Diag_SCIB.Checked = true;
            checkBox_Host_SCIB.Checked = true;
            checkBox_TX_CoherentModulation.Checked = false;
            // These values replace the designer defaults of "0".
            textBox_PPDU_Length.Text = "100";
            textBox_Inter_PPDU_Time.Text = "200";
            checkBox_Continuous.Checked = true;
            // Index 1 is "Ramp Data"; button1_Click sends it to the device as pattern 2.
            comboBox_DataPattern.SelectedIndex = 1;
            checkBox_ZeroCrossing.Checked = false;
            textBox_ZeroCrossingDelay.Text = "0";
            // The cycle time is in seconds; button1_Click scales it by the number of checked
            // masks.
            textBox_CycleTime.Text = "30";


            // Numeric validation covers text boxes inside group boxes only. The log-file and
            // tone-mask path boxes sit directly on the form and are left out.
            foreach (System.Windows.Forms.Control ctrl in Controls)
            {
                if (ctrl is GroupBox)
                {
                    foreach (System.Windows.Forms.Control c in ctrl.Controls)
                    {
                        if (c is TextBox)
                        {
                            TextBox tb = c as TextBox;
                            // The true argument is passed unchanged to the base-class validator.
                            ValidateNumericTextBox(tb, true);
                        }
                    }
                }
            }

            // The progress thread runs for the life of the form. As a background thread it does
            // not keep the process alive.
            new Thread(new ThreadStart(() => UpdateProgressBar()))
            {
                Name = "Update Progress Bar Thread",
                IsBackground = true
            }.Start();

            //The version is displayed from a separate thread so that it is logged once initialization is essentially done.
            Thread thread = new Thread(new ThreadStart(() => DisplayVersion()));
            // This thread only sleeps and logs once, then ends.
            thread.Start();
        }

        private void DisplayVersion()
        {
            // The short delay lets the constructor return before the version line is logged.
            Thread.Sleep(100);
            logControl.Log(string.Format("Subband Testing Transmitter: Version {0}", _Version));
        }

        /// <summary>
        /// Releases designer-created components such as the tool tip, then defers to the base form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Runs base closing first, then closes the open port and ends the application's message
        /// loop.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // The port is closed before exit so the handle is released.
            base.OnClosing(e);
            if ((_SerialPort != null) && (_SerialPort.IsOpen))
            {
                _SerialPort.Close();
            }
            // Exit ends the whole application, not just this form.
            Application.Exit();
        }
        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(Transmitter));
            this.groupBox_Transmit = new System.Windows.Forms.GroupBox();
            this.checkedListBox_Modulation = new System.Windows.Forms.CheckedListBox();
            this.textBox_CycleTime = new System.Windows.Forms.TextBox();
            this.label_CycleTime = new System.Windows.Forms.Label();
            this.checkedListBox_ToneMasks = new System.Windows.Forms.CheckedListBox();
            this.comboBox_TX_Band = new System.Windows.Forms.ComboBox();
            this.label_TX_Band = new System.Windows.Forms.Label();
            this.checkBox_TX_CoherentModulation = new System.Windows.Forms.CheckBox();
            this.label_Mask = new System.Windows.Forms.Label();
            this.comboBox_Level = new System.Windows.Forms.ComboBox();
            this.label_Level = new System.Windows.Forms.Label();
            this.label_Modulation = new System.Windows.Forms.Label();
            this.textBox_ToneMap = new System.Windows.Forms.TextBox();
            this.label_ToneMap = new System.Windows.Forms.Label();
            this.label_ZeroCrossingDelay = new System.Windows.Forms.Label();
            this.checkBox_ZeroCrossing = new System.Windows.Forms.CheckBox();
            this.label_Byte = new System.Windows.Forms.Label();
            this.label_DataPatterm = new System.Windows.Forms.Label();
            this.checkBox_Continuous = new System.Windows.Forms.CheckBox();
            this.checkBox_Sweep_PPDU_Length = new System.Windows.Forms.CheckBox();
            this.label_Number_of_PPDU = new System.Windows.Forms.Label();
            this.textBox_ZeroCrossingDelay = new System.Windows.Forms.TextBox();
            this.textBox_Byte = new System.Windows.Forms.TextBox();
            this.comboBox_DataPattern = new System.Windows.Forms.ComboBox();
            this.checkBox_Sweep_MCS = new System.Windows.Forms.CheckBox();
            this.groupBox_TransmitTest = new System.Windows.Forms.GroupBox();
            this.textBox_Number_of_PPDU = new System.Windows.Forms.TextBox();
            this.textBox_Inter_PPDU_Time = new System.Windows.Forms.TextBox();
            this.label_Inter_PPDU_Time = new System.Windows.Forms.Label();
            this.textBox_PPDU_Length = new System.Windows.Forms.TextBox();
            this.label_PPDU_Length = new System.Windows.Forms.Label();
            this.button1 = new System.Windows.Forms.Button();
            this.menuStrip_SerialPorts = new System.Windows.Forms.MenuStrip();
            this.serialPortConnectionsToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.textBox_LogFile = new System.Windows.Forms.TextBox();
            this.label_LogFile = new System.Windows.Forms.Label();
            this.button_Browse = new System.Windows.Forms.Button();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.statusStrip = new System.Windows.Forms.StatusStrip();
            this.toolStripStatusLabel_Modulation = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_ToneMask = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel_ToneMap = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripStatusLabel1 = new System.Windows.Forms.ToolStripStatusLabel();
            this.toolStripProgressBar = new System.Windows.Forms.ToolStripProgressBar();
            this.button_ToneMasks = new System.Windows.Forms.Button();
            this.label_ToneMasks = new System.Windows.Forms.Label();
            this.textBox_ToneMasks = new System.Windows.Forms.TextBox();
            this.openFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.logControl = new ApplicationSuiteLibrary.LogControl();
            this.toolStripStatusLabel_CycleTime = new System.Windows.Forms.ToolStripStatusLabel();
            this.groupBox_Transmit.SuspendLayout();
            this.groupBox_TransmitTest.SuspendLayout();
            this.menuStrip_SerialPorts.SuspendLayout();
            this.groupBox_Port.SuspendLayout();
            this.statusStrip.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox_Transmit
            // 
            this.groupBox_Transmit.Controls.Add(this.checkedListBox_Modulation);
            this.groupBox_Transmit.Controls.Add(this.textBox_CycleTime);
            this.groupBox_Transmit.Controls.Add(this.label_CycleTime);
            this.groupBox_Transmit.Controls.Add(this.checkedListBox_ToneMasks);
            this.groupBox_Transmit.Controls.Add(this.comboBox_TX_Band);
            this.groupBox_Transmit.Controls.Add(this.label_TX_Band);
            this.groupBox_Transmit.Controls.Add(this.checkBox_TX_CoherentModulation);
            this.groupBox_Transmit.Controls.Add(this.label_Mask);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Modulation);
            this.groupBox_Transmit.Location = new System.Drawing.Point(12, 84);
            this.groupBox_Transmit.Name = "groupBox_Transmit";
            this.groupBox_Transmit.Size = new System.Drawing.Size(333, 194);
            this.groupBox_Transmit.TabIndex = 1;
            this.groupBox_Transmit.TabStop = false;
            this.groupBox_Transmit.Text = "Transmit PHY Parameters";
            // 
            // checkedListBox_Modulation
            // 
            this.checkedListBox_Modulation.CheckOnClick = true;
            this.checkedListBox_Modulation.FormattingEnabled = true;
            this.checkedListBox_Modulation.Location = new System.Drawing.Point(69, 42);
            this.checkedListBox_Modulation.Name = "checkedListBox_Modulation";
            this.checkedListBox_Modulation.Size = new System.Drawing.Size(87, 64);
            this.checkedListBox_Modulation.TabIndex = 14;
            // 
            // textBox_CycleTime
            // 
            this.textBox_CycleTime.Location = new System.Drawing.Point(137, 159);
            this.textBox_CycleTime.Name = "textBox_CycleTime";
            this.textBox_CycleTime.Size = new System.Drawing.Size(45, 20);
            this.textBox_CycleTime.TabIndex = 13;
            this.toolTip.SetToolTip(this.textBox_CycleTime, "The TX Cycle time will be caculated based\r\non the RX Cycle time and the number of \r\nmodulations and tone masks choosen.");
            // 
            // label_CycleTime
            // 
            this.label_CycleTime.AutoSize = true;
            this.label_CycleTime.Location = new System.Drawing.Point(6, 163);
            this.label_CycleTime.Name = "label_CycleTime";
            this.label_CycleTime.Size = new System.Drawing.Size(126, 13);
            this.label_CycleTime.TabIndex = 12;
            this.label_CycleTime.Text = "RX Cycle Time (seconds)";
            this.toolTip.SetToolTip(this.label_CycleTime, "The TX Cycle time will be caculated based\r\non the RX Cycle time and the number of \r\nmodulations and tone masks choosen.\r\n");
            // 
            // checkedListBox_ToneMasks
            // 
            this.checkedListBox_ToneMasks.CheckOnClick = true;
            this.checkedListBox_ToneMasks.FormattingEnabled = true;
            this.checkedListBox_ToneMasks.Location = new System.Drawing.Point(196, 42);
            this.checkedListBox_ToneMasks.Name = "checkedListBox_ToneMasks";
            this.checkedListBox_ToneMasks.Size = new System.Drawing.Size(129, 139);
            this.checkedListBox_ToneMasks.TabIndex = 11;
            // 
            // comboBox_TX_Band
            // 
            this.comboBox_TX_Band.FormattingEnabled = true;
            this.comboBox_TX_Band.Items.AddRange(new object[] {
            "Cenelec",
            "FCC"});
            this.comboBox_TX_Band.Location = new System.Drawing.Point(196, 16);
            this.comboBox_TX_Band.Name = "comboBox_TX_Band";
            this.comboBox_TX_Band.Size = new System.Drawing.Size(129, 21);
            this.comboBox_TX_Band.TabIndex = 10;
            this.comboBox_TX_Band.SelectedIndexChanged += new System.EventHandler(this.comboBox_Band_SelectedIndexChanged);
            // 
            // label_TX_Band
            // 
            this.label_TX_Band.AutoSize = true;
            this.label_TX_Band.Location = new System.Drawing.Point(163, 20);
            this.label_TX_Band.Name = "label_TX_Band";
            this.label_TX_Band.Size = new System.Drawing.Size(32, 13);
            this.label_TX_Band.TabIndex = 9;
            this.label_TX_Band.Text = "Band";
            // 
            // checkBox_TX_CoherentModulation
            // 
            this.checkBox_TX_CoherentModulation.AutoSize = true;
            this.checkBox_TX_CoherentModulation.Location = new System.Drawing.Point(10, 129);
            this.checkBox_TX_CoherentModulation.Name = "checkBox_TX_CoherentModulation";
            this.checkBox_TX_CoherentModulation.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.checkBox_TX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            this.checkBox_TX_CoherentModulation.TabIndex = 8;
            this.checkBox_TX_CoherentModulation.Text = "Coherent Modulation";
            this.checkBox_TX_CoherentModulation.UseVisualStyleBackColor = true;
            // 
            // label_Mask
            // 
            this.label_Mask.AutoSize = true;
            this.label_Mask.Location = new System.Drawing.Point(162, 44);
            this.label_Mask.Name = "label_Mask";
            this.label_Mask.Size = new System.Drawing.Size(33, 13);
            this.label_Mask.TabIndex = 6;
            this.label_Mask.Text = "Mask";
            // 
            // comboBox_Level
            // 
            this.comboBox_Level.FormattingEnabled = true;
            this.comboBox_Level.Location = new System.Drawing.Point(69, 16);
            this.comboBox_Level.Name = "comboBox_Level";
            this.comboBox_Level.Size = new System.Drawing.Size(83, 21);
            this.comboBox_Level.TabIndex = 1;
            // 
            // label_Level
            // 
            this.label_Level.AutoSize = true;
            this.label_Level.Location = new System.Drawing.Point(8, 20);
            this.label_Level.Name = "label_Level";
            this.label_Level.Size = new System.Drawing.Size(33, 13);
            this.label_Level.TabIndex = 4;
            this.label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            this.label_Modulation.AutoSize = true;
            this.label_Modulation.Location = new System.Drawing.Point(7, 46);
            this.label_Modulation.Name = "label_Modulation";
            this.label_Modulation.Size = new System.Drawing.Size(59, 13);
            this.label_Modulation.TabIndex = 2;
            this.label_Modulation.Text = "Modulation";
            // 
            // textBox_ToneMap
            // 
            this.textBox_ToneMap.Location = new System.Drawing.Point(92, 132);
            this.textBox_ToneMap.Name = "textBox_ToneMap";
            this.textBox_ToneMap.Size = new System.Drawing.Size(73, 20);
            this.textBox_ToneMap.TabIndex = 17;
            this.textBox_ToneMap.Text = "0xFFFFFFFF";
            this.textBox_ToneMap.Visible = false;
            // 
            // label_ToneMap
            // 
            this.label_ToneMap.AutoSize = true;
            this.label_ToneMap.Location = new System.Drawing.Point(6, 136);
            this.label_ToneMap.Name = "label_ToneMap";
            this.label_ToneMap.Size = new System.Drawing.Size(82, 13);
            this.label_ToneMap.TabIndex = 16;
            this.label_ToneMap.Text = "Tone Map (hex)";
            this.label_ToneMap.Visible = false;
            // 
            // label_ZeroCrossingDelay
            // 
            this.label_ZeroCrossingDelay.AutoSize = true;
            this.label_ZeroCrossingDelay.Location = new System.Drawing.Point(144, 163);
            this.label_ZeroCrossingDelay.Name = "label_ZeroCrossingDelay";
            this.label_ZeroCrossingDelay.Size = new System.Drawing.Size(124, 13);
            this.label_ZeroCrossingDelay.TabIndex = 14;
            this.label_ZeroCrossingDelay.Text = "Zero Crossing Delay (ms)";
            this.label_ZeroCrossingDelay.Visible = false;
            // 
            // checkBox_ZeroCrossing
            // 
            this.checkBox_ZeroCrossing.AutoSize = true;
            this.checkBox_ZeroCrossing.BackColor = System.Drawing.Color.White;
            this.checkBox_ZeroCrossing.Location = new System.Drawing.Point(10, 163);
            this.checkBox_ZeroCrossing.Name = "checkBox_ZeroCrossing";
            this.checkBox_ZeroCrossing.Size = new System.Drawing.Size(127, 17);
            this.checkBox_ZeroCrossing.TabIndex = 13;
            this.checkBox_ZeroCrossing.Text = "Enable Zero Crossing";
            this.checkBox_ZeroCrossing.UseVisualStyleBackColor = false;
            this.checkBox_ZeroCrossing.Visible = false;
            // 
            // label_Byte
            // 
            this.label_Byte.AutoSize = true;
            this.label_Byte.Location = new System.Drawing.Point(207, 136);
            this.label_Byte.Name = "label_Byte";
            this.label_Byte.Size = new System.Drawing.Size(54, 13);
            this.label_Byte.TabIndex = 12;
            this.label_Byte.Text = "Byte (hex)";
            // 
            // label_DataPatterm
            // 
            this.label_DataPatterm.AutoSize = true;
            this.label_DataPatterm.Location = new System.Drawing.Point(144, 106);
            this.label_DataPatterm.Name = "label_DataPatterm";
            this.label_DataPatterm.Size = new System.Drawing.Size(67, 13);
            this.label_DataPatterm.TabIndex = 11;
            this.label_DataPatterm.Text = "Data Pattern";
            // 
            // checkBox_Continuous
            // 
            this.checkBox_Continuous.AutoSize = true;
            this.checkBox_Continuous.BackColor = System.Drawing.Color.White;
            this.checkBox_Continuous.Location = new System.Drawing.Point(10, 97);
            this.checkBox_Continuous.Name = "checkBox_Continuous";
            this.checkBox_Continuous.Size = new System.Drawing.Size(79, 17);
            this.checkBox_Continuous.TabIndex = 5;
            this.checkBox_Continuous.Text = "Continuous";
            this.checkBox_Continuous.UseVisualStyleBackColor = false;
            this.checkBox_Continuous.Visible = false;
            // 
            // checkBox_Sweep_PPDU_Length
            // 
            this.checkBox_Sweep_PPDU_Length.AutoSize = true;
            this.checkBox_Sweep_PPDU_Length.BackColor = System.Drawing.Color.White;
            this.checkBox_Sweep_PPDU_Length.Enabled = false;
            this.checkBox_Sweep_PPDU_Length.Location = new System.Drawing.Point(10, 74);
            this.checkBox_Sweep_PPDU_Length.Name = "checkBox_Sweep_PPDU_Length";
            this.checkBox_Sweep_PPDU_Length.Size = new System.Drawing.Size(113, 17);
            this.checkBox_Sweep_PPDU_Length.TabIndex = 7;
            this.checkBox_Sweep_PPDU_Length.Text = "Sweep PPDU Len";
            this.checkBox_Sweep_PPDU_Length.UseVisualStyleBackColor = false;
            // 
            // label_Number_of_PPDU
            // 
            this.label_Number_of_PPDU.AutoSize = true;
            this.label_Number_of_PPDU.Location = new System.Drawing.Point(144, 75);
            this.label_Number_of_PPDU.Name = "label_Number_of_PPDU";
            this.label_Number_of_PPDU.Size = new System.Drawing.Size(131, 13);
            this.label_Number_of_PPDU.TabIndex = 5;
            this.label_Number_of_PPDU.Text = "Number of PPDU / setting";
            // 
            // textBox_ZeroCrossingDelay
            // 
            this.textBox_ZeroCrossingDelay.Location = new System.Drawing.Point(273, 159);
            this.textBox_ZeroCrossingDelay.Name = "textBox_ZeroCrossingDelay";
            this.textBox_ZeroCrossingDelay.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_ZeroCrossingDelay.Size = new System.Drawing.Size(49, 20);
            this.textBox_ZeroCrossingDelay.TabIndex = 15;
            this.textBox_ZeroCrossingDelay.Text = "0";
            this.textBox_ZeroCrossingDelay.Visible = false;
            // 
            // textBox_Byte
            // 
            this.textBox_Byte.Location = new System.Drawing.Point(273, 132);
            this.textBox_Byte.Name = "textBox_Byte";
            this.textBox_Byte.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_Byte.Size = new System.Drawing.Size(47, 20);
            this.textBox_Byte.TabIndex = 10;
            this.textBox_Byte.Tag = "0";
            this.textBox_Byte.Text = "0";
            // 
            // comboBox_DataPattern
            // 
            this.comboBox_DataPattern.BackColor = System.Drawing.Color.White;
            this.comboBox_DataPattern.FormattingEnabled = true;
            this.comboBox_DataPattern.Items.AddRange(new object[] {
            "Static Byte",
            "Ramp Data"});
            this.comboBox_DataPattern.Location = new System.Drawing.Point(217, 104);
            this.comboBox_DataPattern.Name = "comboBox_DataPattern";
            this.comboBox_DataPattern.Size = new System.Drawing.Size(103, 21);
            this.comboBox_DataPattern.TabIndex = 4;
            // 
            // checkBox_Sweep_MCS
            // 
            this.checkBox_Sweep_MCS.AutoSize = true;
            this.checkBox_Sweep_MCS.BackColor = System.Drawing.Color.White;
            this.checkBox_Sweep_MCS.Enabled = false;
            this.checkBox_Sweep_MCS.Location = new System.Drawing.Point(10, 46);
            this.checkBox_Sweep_MCS.Name = "checkBox_Sweep_MCS";
            this.checkBox_Sweep_MCS.Size = new System.Drawing.Size(85, 17);
            this.checkBox_Sweep_MCS.TabIndex = 6;
            this.checkBox_Sweep_MCS.Text = "Sweep MCS";
            this.checkBox_Sweep_MCS.UseVisualStyleBackColor = false;
            // 
            // groupBox_TransmitTest
            // 
            this.groupBox_TransmitTest.BackColor = System.Drawing.Color.White;
            this.groupBox_TransmitTest.Controls.Add(this.textBox_ToneMap);
            this.groupBox_TransmitTest.Controls.Add(this.label_ToneMap);
            this.groupBox_TransmitTest.Controls.Add(this.textBox_ZeroCrossingDelay);
            this.groupBox_TransmitTest.Controls.Add(this.label_ZeroCrossingDelay);
            this.groupBox_TransmitTest.Controls.Add(this.checkBox_ZeroCrossing);
            this.groupBox_TransmitTest.Controls.Add(this.textBox_Byte);
            this.groupBox_TransmitTest.Controls.Add(this.label_Byte);
            this.groupBox_TransmitTest.Controls.Add(this.label_DataPatterm);
            this.groupBox_TransmitTest.Controls.Add(this.comboBox_DataPattern);
            this.groupBox_TransmitTest.Controls.Add(this.checkBox_Continuous);
            this.groupBox_TransmitTest.Controls.Add(this.checkBox_Sweep_PPDU_Length);
            this.groupBox_TransmitTest.Controls.Add(this.checkBox_Sweep_MCS);
            this.groupBox_TransmitTest.Controls.Add(this.textBox_Number_of_PPDU);
            this.groupBox_TransmitTest.Controls.Add(this.label_Number_of_PPDU);
            this.groupBox_TransmitTest.Controls.Add(this.textBox_Inter_PPDU_Time);
            this.groupBox_TransmitTest.Controls.Add(this.label_Inter_PPDU_Time);
            this.groupBox_TransmitTest.Controls.Add(this.textBox_PPDU_Length);
            this.groupBox_TransmitTest.Controls.Add(this.label_PPDU_Length);
            this.groupBox_TransmitTest.Location = new System.Drawing.Point(12, 281);
            this.groupBox_TransmitTest.Name = "groupBox_TransmitTest";
            this.groupBox_TransmitTest.Size = new System.Drawing.Size(332, 190);
            this.groupBox_TransmitTest.TabIndex = 4;
            this.groupBox_TransmitTest.TabStop = false;
            this.groupBox_TransmitTest.Text = "PHY Transmit Test";
            // 
            // textBox_Number_of_PPDU
            // 
            this.textBox_Number_of_PPDU.BackColor = System.Drawing.Color.White;
            this.textBox_Number_of_PPDU.Location = new System.Drawing.Point(276, 71);
            this.textBox_Number_of_PPDU.Name = "textBox_Number_of_PPDU";
            this.textBox_Number_of_PPDU.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_Number_of_PPDU.Size = new System.Drawing.Size(44, 20);
            this.textBox_Number_of_PPDU.TabIndex = 3;
            this.textBox_Number_of_PPDU.Tag = "0";
            this.textBox_Number_of_PPDU.Text = "0";
            // 
            // textBox_Inter_PPDU_Time
            // 
            this.textBox_Inter_PPDU_Time.BackColor = System.Drawing.Color.White;
            this.textBox_Inter_PPDU_Time.Location = new System.Drawing.Point(276, 44);
            this.textBox_Inter_PPDU_Time.Name = "textBox_Inter_PPDU_Time";
            this.textBox_Inter_PPDU_Time.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_Inter_PPDU_Time.Size = new System.Drawing.Size(44, 20);
            this.textBox_Inter_PPDU_Time.TabIndex = 2;
            this.textBox_Inter_PPDU_Time.Tag = "0";
            this.textBox_Inter_PPDU_Time.Text = "0";
            // 
            // label_Inter_PPDU_Time
            // 
            this.label_Inter_PPDU_Time.AutoSize = true;
            this.label_Inter_PPDU_Time.Location = new System.Drawing.Point(144, 47);
            this.label_Inter_PPDU_Time.Name = "label_Inter_PPDU_Time";
            this.label_Inter_PPDU_Time.Size = new System.Drawing.Size(122, 13);
            this.label_Inter_PPDU_Time.TabIndex = 3;
            this.label_Inter_PPDU_Time.Text = "Inter-PPDU Time (10 us)";
            // 
            // textBox_PPDU_Length
            // 
            this.textBox_PPDU_Length.BackColor = System.Drawing.Color.White;
            this.textBox_PPDU_Length.Location = new System.Drawing.Point(276, 17);
            this.textBox_PPDU_Length.Name = "textBox_PPDU_Length";
            this.textBox_PPDU_Length.RightToLeft = System.Windows.Forms.RightToLeft.Yes;
            this.textBox_PPDU_Length.Size = new System.Drawing.Size(44, 20);
            this.textBox_PPDU_Length.TabIndex = 1;
            this.textBox_PPDU_Length.Tag = "0";
            this.textBox_PPDU_Length.Text = "0";
            // 
            // label_PPDU_Length
            // 
            this.label_PPDU_Length.AutoSize = true;
            this.label_PPDU_Length.Location = new System.Drawing.Point(144, 21);
            this.label_PPDU_Length.Name = "label_PPDU_Length";
            this.label_PPDU_Length.Size = new System.Drawing.Size(112, 13);
            this.label_PPDU_Length.TabIndex = 1;
            this.label_PPDU_Length.Text = "PPDU Payload (bytes)";
            // 
            // button1
            // 
            this.button1.BackColor = System.Drawing.Color.LimeGreen;
            this.button1.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.button1.Location = new System.Drawing.Point(12, 541);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(332, 40);
            this.button1.TabIndex = 5;
            this.button1.Text = "Start Transmitter";
            this.button1.UseVisualStyleBackColor = false;
            this.button1.Click += new System.EventHandler(this.button1_Click);
            // 
            // menuStrip_SerialPorts
            // 
            this.menuStrip_SerialPorts.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.serialPortConnectionsToolStripMenuItem});
            this.menuStrip_SerialPorts.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_SerialPorts.Name = "menuStrip_SerialPorts";
            this.menuStrip_SerialPorts.Size = new System.Drawing.Size(1016, 24);
            this.menuStrip_SerialPorts.TabIndex = 7;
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
            // textBox_LogFile
            // 
            this.textBox_LogFile.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_LogFile.Location = new System.Drawing.Point(60, 513);
            this.textBox_LogFile.Name = "textBox_LogFile";
            this.textBox_LogFile.ReadOnly = true;
            this.textBox_LogFile.Size = new System.Drawing.Size(227, 20);
            this.textBox_LogFile.TabIndex = 8;
            // 
            // label_LogFile
            // 
            this.label_LogFile.AutoSize = true;
            this.label_LogFile.Location = new System.Drawing.Point(12, 517);
            this.label_LogFile.Name = "label_LogFile";
            this.label_LogFile.Size = new System.Drawing.Size(44, 13);
            this.label_LogFile.TabIndex = 9;
            this.label_LogFile.Text = "Log File";
            // 
            // button_Browse
            // 
            this.button_Browse.Location = new System.Drawing.Point(288, 511);
            this.button_Browse.Name = "button_Browse";
            this.button_Browse.Size = new System.Drawing.Size(56, 23);
            this.button_Browse.TabIndex = 10;
            this.button_Browse.Text = "Browse";
            this.button_Browse.UseVisualStyleBackColor = true;
            this.button_Browse.Click += new System.EventHandler(this.button_Browse_Click);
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
            // groupBox_Port
            // 
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIA);
            this.groupBox_Port.Controls.Add(this.label7);
            this.groupBox_Port.Controls.Add(this.label6);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(12, 25);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(332, 55);
            this.groupBox_Port.TabIndex = 11;
            this.groupBox_Port.TabStop = false;
            this.groupBox_Port.Text = "Ports";
            // 
            // checkBox_Diag_SCIB
            // 
            this.checkBox_Diag_SCIB.AutoSize = true;
            this.checkBox_Diag_SCIB.Location = new System.Drawing.Point(255, 31);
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
            this.checkBox_Diag_SCIA.Location = new System.Drawing.Point(198, 31);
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
            this.label7.Location = new System.Drawing.Point(216, 13);
            this.label7.Name = "label7";
            this.label7.Size = new System.Drawing.Size(51, 13);
            this.label7.TabIndex = 3;
            this.label7.Text = "Diag Port";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(40, 13);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(51, 13);
            this.label6.TabIndex = 2;
            this.label6.Text = "Host Port";
            // 
            // checkBox_Host_SCIB
            // 
            this.checkBox_Host_SCIB.AutoSize = true;
            this.checkBox_Host_SCIB.Location = new System.Drawing.Point(83, 31);
            this.checkBox_Host_SCIB.Name = "checkBox_Host_SCIB";
            this.checkBox_Host_SCIB.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIB.TabIndex = 1;
            this.checkBox_Host_SCIB.Text = "SCI-B";
            this.checkBox_Host_SCIB.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_HOST_SCIB_CheckedChanged);
            // 
            // checkBox_Host_SCIA
            // 
            this.checkBox_Host_SCIA.AutoSize = true;
            this.checkBox_Host_SCIA.Location = new System.Drawing.Point(27, 31);
            this.checkBox_Host_SCIA.Name = "checkBox_Host_SCIA";
            this.checkBox_Host_SCIA.Size = new System.Drawing.Size(53, 17);
            this.checkBox_Host_SCIA.TabIndex = 0;
            this.checkBox_Host_SCIA.Text = "SCI-A";
            this.checkBox_Host_SCIA.UseVisualStyleBackColor = true;
            this.checkBox_Host_SCIA.CheckedChanged += new System.EventHandler(this.checkBox_Host_SCIA_CheckedChanged);
            // 
            // toolTip
            // 
            this.toolTip.AutoPopDelay = 10000;
            this.toolTip.InitialDelay = 500;
            this.toolTip.ReshowDelay = 100;
            this.toolTip.ShowAlways = true;
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // statusStrip
            // 
            this.statusStrip.AllowMerge = false;
            this.statusStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.toolStripStatusLabel_CycleTime,
            this.toolStripStatusLabel_Modulation,
            this.toolStripStatusLabel_ToneMask,
            this.toolStripStatusLabel_ToneMap,
            this.toolStripStatusLabel1,
            this.toolStripProgressBar});
            this.statusStrip.Location = new System.Drawing.Point(0, 582);
            this.statusStrip.Name = "statusStrip";
            this.statusStrip.Size = new System.Drawing.Size(1016, 24);
            this.statusStrip.TabIndex = 12;
            this.statusStrip.Text = "Status Bar";
            // 
            // toolStripStatusLabel_Modulation
            // 
            this.toolStripStatusLabel_Modulation.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_Modulation.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_Modulation.Name = "toolStripStatusLabel_Modulation";
            this.toolStripStatusLabel_Modulation.Size = new System.Drawing.Size(73, 19);
            this.toolStripStatusLabel_Modulation.Text = "Modulation";
            // 
            // toolStripStatusLabel_ToneMask
            // 
            this.toolStripStatusLabel_ToneMask.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_ToneMask.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_ToneMask.Name = "toolStripStatusLabel_ToneMask";
            this.toolStripStatusLabel_ToneMask.Size = new System.Drawing.Size(69, 19);
            this.toolStripStatusLabel_ToneMask.Text = "Tone Mask";
            // 
            // toolStripStatusLabel_ToneMap
            // 
            this.toolStripStatusLabel_ToneMap.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_ToneMap.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_ToneMap.Name = "toolStripStatusLabel_ToneMap";
            this.toolStripStatusLabel_ToneMap.Size = new System.Drawing.Size(65, 19);
            this.toolStripStatusLabel_ToneMap.Text = "Tone Map";
            // 
            // toolStripStatusLabel1
            // 
            this.toolStripStatusLabel1.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel1.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel1.Name = "toolStripStatusLabel1";
            this.toolStripStatusLabel1.Size = new System.Drawing.Size(141, 19);
            this.toolStripStatusLabel1.Spring = true;
            // 
            // toolStripProgressBar
            // 
            this.toolStripProgressBar.Alignment = System.Windows.Forms.ToolStripItemAlignment.Right;
            this.toolStripProgressBar.Name = "toolStripProgressBar";
            this.toolStripProgressBar.Size = new System.Drawing.Size(500, 18);
            this.toolStripProgressBar.Step = 1;
            this.toolStripProgressBar.Style = System.Windows.Forms.ProgressBarStyle.Continuous;
            // 
            // button_ToneMasks
            // 
            this.button_ToneMasks.Location = new System.Drawing.Point(288, 480);
            this.button_ToneMasks.Name = "button_ToneMasks";
            this.button_ToneMasks.Size = new System.Drawing.Size(56, 23);
            this.button_ToneMasks.TabIndex = 15;
            this.button_ToneMasks.Text = "Browse";
            this.button_ToneMasks.UseVisualStyleBackColor = true;
            this.button_ToneMasks.Click += new System.EventHandler(this.button_ToneMasks_Click);
            // 
            // label_ToneMasks
            // 
            this.label_ToneMasks.AutoSize = true;
            this.label_ToneMasks.Location = new System.Drawing.Point(12, 486);
            this.label_ToneMasks.Name = "label_ToneMasks";
            this.label_ToneMasks.Size = new System.Drawing.Size(38, 13);
            this.label_ToneMasks.TabIndex = 14;
            this.label_ToneMasks.Text = "Masks";
            // 
            // textBox_ToneMasks
            // 
            this.textBox_ToneMasks.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.textBox_ToneMasks.Location = new System.Drawing.Point(60, 482);
            this.textBox_ToneMasks.Name = "textBox_ToneMasks";
            this.textBox_ToneMasks.ReadOnly = true;
            this.textBox_ToneMasks.Size = new System.Drawing.Size(227, 20);
            this.textBox_ToneMasks.TabIndex = 13;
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
            this.logControl.Location = new System.Drawing.Point(351, 28);
            this.logControl.LogFilename = "";
            this.logControl.Name = "logControl";
            this.logControl.Size = new System.Drawing.Size(665, 551);
            this.logControl.StartingTab = 140;
            this.logControl.TabIndex = 16;
            this.logControl.TabSize = 50;
            this.logControl.TabStops = null;
            this.logControl.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // toolStripStatusLabel_CycleTime
            // 
            this.toolStripStatusLabel_CycleTime.BorderSides = ((System.Windows.Forms.ToolStripStatusLabelBorderSides)((System.Windows.Forms.ToolStripStatusLabelBorderSides.Left | System.Windows.Forms.ToolStripStatusLabelBorderSides.Right)));
            this.toolStripStatusLabel_CycleTime.BorderStyle = System.Windows.Forms.Border3DStyle.Etched;
            this.toolStripStatusLabel_CycleTime.Name = "toolStripStatus_CycleTime";
            this.toolStripStatusLabel_CycleTime.Size = new System.Drawing.Size(120, 19);
            this.toolStripStatusLabel_CycleTime.Text = "Transmit Cycle Time";
            // 
            // Transmitter
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.ClientSize = new System.Drawing.Size(1016, 606);
            this.Controls.Add(this.logControl);
            this.Controls.Add(this.button_ToneMasks);
            this.Controls.Add(this.label_ToneMasks);
            this.Controls.Add(this.textBox_ToneMasks);
            this.Controls.Add(this.groupBox_Port);
            this.Controls.Add(this.button_Browse);
            this.Controls.Add(this.label_LogFile);
            this.Controls.Add(this.textBox_LogFile);
            this.Controls.Add(this.groupBox_TransmitTest);
            this.Controls.Add(this.button1);
            this.Controls.Add(this.groupBox_Transmit);
            this.Controls.Add(this.menuStrip_SerialPorts);
            this.Controls.Add(this.statusStrip);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.MainMenuStrip = this.menuStrip_SerialPorts;
            this.MinimumSize = new System.Drawing.Size(767, 516);
            this.Name = "Transmitter";
            this.Text = "Transmitter";
            this.groupBox_Transmit.ResumeLayout(false);
            this.groupBox_Transmit.PerformLayout();
            this.groupBox_TransmitTest.ResumeLayout(false);
            this.groupBox_TransmitTest.PerformLayout();
            this.menuStrip_SerialPorts.ResumeLayout(false);
            this.menuStrip_SerialPorts.PerformLayout();
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.statusStrip.ResumeLayout(false);
            this.statusStrip.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

        #region Message Queue Event Handlers
        /// <summary>
        /// Event call back triggered by a Sent Message MessageQueue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        private void _SendQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            // Called for each decoded outgoing message. It logs in blue with the message's own
            // timestamp, so the log order follows message time.
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Sending: {0}", msg.ToString());
            logControl.Log(msg.MessageTime, sb.ToString(), Color.Blue);
        }

        /// <summary>
        /// Event call back triggered by a Received Message MessageQueue
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="msg"></param>
        void _ReceiveQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            // Same as the send logger but for decoded incoming messages, in dark red.
            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("Rcv: {0}", msg.ToString());
            logControl.Log(msg.MessageTime, sb.ToString(), Color.DarkRed);
        }
        #endregion

        #region Serial Port Member Functions
        /// <summary>
        /// Create menu items for each serial port in the system and does not allow more than one serial port to be enabled.
        /// </summary>
        private void EnumerateSerialPortConnections()
        {
            // Clearing first means a repeated call does not duplicate items.
            serialPortConnectionsToolStripMenuItem.DropDownItems.Clear();
            // Get a list of serial port names.
            string[] ports = SerialPort.GetPortNames();
            // The sorted dictionary orders by a padded key; the value keeps the port name as the
            // system gave it.
            SortedDictionary<string, string> sortedList = new SortedDictionary<string, string>();
            foreach (string port in ports)
            {
                string s = port;
                try
                {
                    // Port names are sorted by the name before their number, then by the number
                    // (COM2 before COM10; /dev/ttyS0 before /dev/ttyUSB10 here). Names that do not
                    // end in a number are left out of the menu.
                    string str = s.TrimEnd("0123456789".ToCharArray());
                    int num = 0;
                    // An empty numeric part throws FormatException and a number too large for int
                    // throws OverflowException. Both are caught below and the port is skipped.
                    num = Convert.ToInt32(s.Substring(str.Length));
                    // The number is zero-padded to nine digits, so "COM2" keys as "COM000000002"
                    // and sorts before "COM000000010". A second port giving the same key makes Add
                    // throw, and that port is dropped.
                    sortedList.Add(str + num.ToString("D9"), s);

                }
                catch (Exception)
                {
                }
            }

            foreach (KeyValuePair<string, string> kvp in sortedList)
            {
                string s = kvp.Value;
                // Create a new item for the menu item.
                ToolStripMenuItem menuItem = new ToolStripMenuItem(s);
                // The item starts unchecked. With CheckOnClick, a click checks it first and then
                // the click handler opens the port.
                menuItem.Checked = true;
                menuItem.CheckOnClick = true;
                menuItem.CheckState = CheckState.Unchecked;
                // assign the serial port to the menu item's Tag
                menuItem.Tag = new SerialPort(s);
                // assign an event handler
                menuItem.Click += new EventHandler(portMenuItem_Click);
                // Add the MenuItem to the drop down list.
                serialPortConnectionsToolStripMenuItem.DropDownItems.Add(menuItem);
            }
        }

        /// <summary>
        /// Called when a Port number is chosen from the menu.  At this time the port will be opened
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void portMenuItem_Click(object sender, EventArgs e)
        {
            // Menu clicks can be replayed from another thread, so control work is marshalled onto
            // the UI thread first.
            if (InvokeRequired)
            {
                BeginInvoke(new MessageDelegate(portMenuItem_Click), new object[] { sender, e });
            }
            else
            {
                // Get the Sender and get the reference to the serial port
                ToolStripMenuItem MenuItem = sender as ToolStripMenuItem;
                if (MenuItem != null)
                {
                    // Only a click that leaves the item checked does anything. Clicking a checked
                    // item just unchecks it and leaves the port open.
                    if (MenuItem.CheckState == CheckState.Checked)
                    {
                        // Before a new port opens, the old one's menu item is unchecked, its
                        // receive handler removed and the port closed.
                        if (_SerialPort != null)
                        {
                            try
                            {
                                //Uncheck all checkstate items in case any extra serial port is open
                                foreach (ToolStripMenuItem menuItem in serialPortConnectionsToolStripMenuItem.DropDownItems)
                                {
                                    // Unchecks the menu item of the port that was open, so only
                                    // one port shows as checked.
                                    if (_SerialPort.PortName.CompareTo(menuItem.Text) == 0)
                                    {
                                        menuItem.CheckState = CheckState.Unchecked;
                                        break;
                                    }
                                }
                                // The handler is removed before Close so no further reads reach
                                // the receive queue from the old port.
                                _SerialPort.DataReceived -= SerialPort_DataReceived;
                                _SerialPort.Close();
                            }
                            catch (Exception)
                            {
                                // If the unhook or close throws, the port name is logged in red
                                // and switching continues.
                                logControl.Log(_SerialPort.PortName + " Closed", Color.Red);
                            }
                        }
                        // The port object stored in this item's Tag when the menu was built.
                        SerialPort newPort = (MenuItem.Tag as SerialPort);
                        //Open the serial port
                        try
                        {
                            newPort.Open();
                        }
                        catch (Exception ex)
                        {
                            // On failure the item is unchecked and _SerialPort still refers to the
                            // previous, now closed, port, so Start reports that no port is open.
                            MenuItem.CheckState = CheckState.Unchecked;
                            logControl.Log("Unable to open " + newPort.PortName + ": " + ex.Message, Color.Red);
                            return;
                        }
                        // From here on every send and receive uses this port.
                        _SerialPort = newPort;
                        // Keeps the finalizer of the base stream from running after the port is
                        // closed.
                        GC.SuppressFinalize(_SerialPort.BaseStream);
                        CommandLineArguments Args = new CommandLineArguments();
                        // Serial settings come from command-line arguments. The defaults are 57600
                        // baud, 8 data bits, one stop bit, no parity, no handshake, with RTS
                        // enabled unless rtsdisable is given.
                        _SerialPort.BaudRate = Args.GetInt("baudrate", 57600);
                        _SerialPort.DataBits = Args.GetInt("databits", 8);
                        _SerialPort.StopBits = (StopBits)Args.GetInt("stopbits", 1);
                        _SerialPort.Parity = (Parity)Args.GetInt("parity", 0);
                        _SerialPort.Handshake = (Handshake)Args.GetInt("handshake", 0);
                        // RTS is turned off only when the rtsdisable argument is present; its
                        // value is not read.
                        _SerialPort.RtsEnable = !Args.Exists("rtsdisable");
                        StringBuilder sb1 = new StringBuilder(256);
                        sb1.AppendFormat("Comm port " + _SerialPort.PortName + " opened.\r\n");
                        sb1.AppendFormat("          : Baud Rate = {0}\r\n", _SerialPort.BaudRate);
                        sb1.AppendFormat("          : MessageData Bits = {0}\r\n", _SerialPort.DataBits);
                        sb1.AppendFormat("          : Stop Bits = {0}\r\n", _SerialPort.StopBits);
                        sb1.AppendFormat("          : Parity    = {0}\r\n", _SerialPort.Parity);
                        sb1.AppendFormat("          : Handshake = {0}\r\n", _SerialPort.Handshake);
                        sb1.AppendFormat("          : RTS Enable= {0}\r\n", _SerialPort.RtsEnable);
                        //Register data reception event
                        _SerialPort.DataReceived += SerialPort_DataReceived;
                        SerialCommunicationsChannel.ReadOnMono(_SerialPort, SerialPort_DataReceived);
                        // The title now shows the chosen port as well as the version.
                        Text = string.Format("Subband Transmitter - Version: {0} - Port: {1} ", _Version, _SerialPort.PortName);
                        logControl.Log(sb1.ToString());

                        //Command the EVM to send system information
                        new Thread(new ThreadStart(() => GetSystemInfo()))
                        {
                            Name = "Get System Info Thread",
                            IsBackground = true
                        }.Start();
                    }
                }
            }
        }

        /// <summary>
        /// Called whenever data is available from the serial port
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            // Runs on the port's event thread, not the UI thread.
            SerialPort sp = sender as SerialPort;
            // Reads exactly the bytes already buffered; message framing is left to the receive
            // queue.
            int n = sp.BytesToRead;
            // If BytesToRead is 0, a zero-length buffer is read and queued.
            byte[] buf = new byte[n];
            try
            {
                int received = sp.Read(buf, 0, n);
                // Read can return fewer bytes than requested; the buffer is shrunk so only real
                // data is queued.
                if (received < n)
                {
                    Array.Resize(ref buf, received);
                }
            }
            catch (Exception ex)
            {
                DisplayMessageBox("Error reading " + _SerialPort.PortName + ": " + ex.Message + "\r\nExiting application.",
                    "Serial Read Error", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // Throwing here ends the application after the message box is closed.
                throw new ApplicationClosingException();
            }
            // The receive queue gets the raw bytes; its raw and message events then drive the two
            // receive handlers.
            _ReceiveQueue.QueueMessage(buf);
        }

        /// <summary>
        /// Received raw serial port data, add it to the diagnostic message received queue.
        /// </summary>
        /// <param name="message"></param>
        private void ReceiveQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            // Hex dumps of incoming bytes appear only while the raw-data menu item is checked.
            if (_DisplayRawData)
            {
                ByteArray ba = new ByteArray(message);

                logControl.Log(string.Format("Receiving Msg:\r\n{0}\r\n", ba.ToString()), Color.ForestGreen);
            }
        }
        #endregion

        #region Support Routines
        /// <summary>
        /// Called whenever a message is Queued and sends the message to the EVM.
        /// </summary>
        /// <param name="message"></param>
        private void SendQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            // If no port is open the bytes are not written, though they are still dumped below
            // when raw display is on.
            if ((_SerialPort != null) && (_SerialPort.IsOpen))
            {
                try
                {
                    // Write errors are reported in a message box and the send is not retried.
                    _SerialPort.Write(message, 0, message.Length);
                }
                catch (Exception ex)
                {
                    ShowMessage("Serial Port Write Error: " + ex.Message, "Serial Port Write Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            // The raw dump is made whether or not the write succeeded.
            if (_DisplayRawData)
            {
                ByteArray ba = new ByteArray(message);
                logControl.Log(string.Format("Sending Msg:\r\n{0}\r\n", ba.ToString()), Color.DarkTurquoise);
            }
        }


        /// <summary>
        /// Asks the device for its system information, copies its port assignment onto the
        /// checkboxes, then switches link quality control off. Runs on a background thread started
        /// by portMenuItem_Click.
        /// </summary>
        private void GetSystemInfo()
        {
            //Request System information
            Request_System_Information req_SystemInfo = new Request_System_Information();
            // The request is queued first and the wait below matches the reply by the request's
            // Id, within 3000 ms.
            _SendQueue.QueueMessage(req_SystemInfo);
            try
            {
            System_Information_G3 systemInfo =  _ReceiveQueue.WaitForMessage(req_SystemInfo.Id, null, 3000) as System_Information_G3;
            // TestThread reads this later to decide whether a mode change is needed.
            _G3_SystemInfo = systemInfo;
            // Mirrors the device's current port assignment onto the checkboxes. A port other than
            // SCIA shows as SCIB.
            if (systemInfo.DiagPort == Port.SCIA)
            {
                SetCheck(checkBox_Diag_SCIA, true);
                SetCheck(checkBox_Diag_SCIB, false);
            }
            else
            {
                SetCheck(checkBox_Diag_SCIA, false);
                SetCheck(checkBox_Diag_SCIB, true);
            }
            if (systemInfo.DataPort == Port.SCIA)
            {
                SetCheck(checkBox_Host_SCIA, true);
                SetCheck(checkBox_Host_SCIB, false);
            }
            else
            {
                SetCheck(checkBox_Host_SCIA, false);
                SetCheck(checkBox_Host_SCIB, true);
            }
            // The link-quality-control message is only queued; no reply is waited for.
            Link_Quality_Control msg = new Link_Quality_Control();
            msg.ControlMask = LinkQualityControlMask.OFF;
            _SendQueue.QueueMessage(msg);
            }
            catch (MessageTimeOutException)
            {
                // On timeout _G3_SystemInfo keeps its earlier value, and the checkboxes keep their
                // current state.
                logControl.Log("Unable to retrieve the system infomation", Color.Red);
                ShowMessage("Unable to retrieve the system infomation", "Message Timeout", 
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }
        #endregion

        #region Helper functions

        /// <summary>
        /// Add all of the enums for the specified type into the combobox.
        /// </summary>
        /// <param name="cb"></param>
        /// <param name="type"></param>
        private void AddComboItems(CheckedListBox cb, Type type)
        {
            // Enum.GetValues and Enum.GetNames return entries in the same order, sorted by value,
            // so index i pairs a value with its name and equal values sit next to each other.
            Array items = Enum.GetValues(type);
            Array names = Enum.GetNames(type);
            for (int i = 0; i < items.Length; i++)
            {
                // A value with several names is listed once, under its first name
                if (i > 0 && items.GetValue(i).Equals(items.GetValue(i - 1)))
                {
                    continue;
                }
                // The tag holds the enum value itself; button1_Click casts it back to
                // G3_Modulation.
                ItemWithTag t = new ItemWithTag(Print.FormatCamelCase(names.GetValue(i).ToString()), items.GetValue(i));
                cb.Items.Add(t);
                // The first enum value is checked by default, so at least one modulation starts
                // out selected.
                if (i == 0)
                {
                    // Index 0 is never skipped, so the list index and i match at this point.
                    cb.SetItemChecked(i, true);
                }
            }
        }

        /// <summary>
        /// Rebuilds the checked tone-mask list from the XML file named in textBox_ToneMasks. A mask
        /// is kept when its version range fits the device, its band fits the argument, and its name
        /// passes the FCC-name filter. Every mask kept is checked.
        /// </summary>
        private void SetToneMaskList(string band)
        {
            LocalToneMask[] ltMasks =  null;
            List<LocalToneMask> ltList = new List<LocalToneMask>();
            XmlDocument doc = new XmlDocument();
            try
            {
                doc.Load(textBox_ToneMasks.Text);
                // Every tonemask element in the document is considered, wherever it sits.
                XmlNodeList items = doc.SelectNodes("//tonemask");
                for (int i = 0; i < items.Count; i++)
                {
                    XmlNode node = items[i];
                    bool valid = false;
                    // The value of the firmware version is 0xAABBCCDD - AA = Major Minor, BB = Interim,
                    // CC = Build, DD = Fix.
                    XmlNode start_version = node.SelectSingleNode("start_version");
                    XmlNode end_version = node.SelectSingleNode("end_version");
                    // A mask with no version range is always accepted; otherwise the accepted
                    // range depends on the device type.
                    if ((start_version == null) || (end_version == null))
                    {
                        valid = true;
                    }
                    else
                    {
                        uint start = ParseString(start_version.InnerText);
                        uint end = ParseString(end_version.InnerText);
                        // The firmware version compared here is the one set in the constructor.
                        if ((PLC_Host_Message_Library.System_Information.DeviceType == DeviceType.CARRIER_G3)
                            && ((BaseMessage.FirmwareVersion >= start) && (BaseMessage.FirmwareVersion <= end)))
                        {
                           valid = true;
                        }
                        else if ((PLC_Host_Message_Library.System_Information.DeviceType == PLC_Message_Library.DeviceType.CARRIER_RF)
                            && (start >= 0x05000000))
                        {
                            valid = true;
                        }
                    }
                    XmlNode xBand= node.SelectSingleNode("band");
                    BandSelection bs = BandSelection.CENELEC;
                    // The band match is case-insensitive. Any band text other than "fcc", or no
                    // band element, gives CENELEC.
                    if(xBand != null && xBand.InnerText.ToLower() == "fcc")
                    {
                        bs = BandSelection.FCC;
                    }
                    if (valid)
                    {
                        // The band test reuses valid, so a mask must pass both the version and the
                        // band checks.
                        valid = false;
                        string selectedBand = "cenelec";
                        if(xBand != null)
                        {
                            selectedBand = xBand.InnerText.ToLower();
                        }
                        // Selecting FCC accepts masks of every band; Cenelec accepts only masks
                        // whose band is cenelec or missing.
                        if (band.ToLower().CompareTo("fcc") == 0 || band.ToLower().CompareTo(selectedBand) == 0)
                        {
                            valid = true;
                        }
                    }
                    if (valid)
                    {
                        // A tone mask that passes the filters must have a non-empty name element.
                        string name = node.SelectSingleNode("name").InnerText;
                        if ((name == null) || (name.Length == 0))
                        {
                            throw new XmlException(string.Format("Bad tone mask name in {0}", textBox_ToneMasks.Text));
                        }
                        // Masks whose name contains "fcc" are skipped unless the FCC band is
                        // selected.
                        if (!Cenelec_FCC_Band && name.ToLower().Contains("fcc"))
                        {
                            //Keep going
                        }
                        else
                        {
                            // Exactly 14 mask bytes are filled from the comma-separated values
                            // below.
                            ByteArray data = new ByteArray(14);
                            string temp = node.SelectSingleNode("mask").InnerText;
                            string[] szData = temp.Split(',');
                            // A mask must have exactly 14 comma-separated values, one per byte of
                            // the ByteArray.
                            if (szData.Length != 14)
                            {
                                throw new XmlException(string.Format("Bad tone mask in {0}: {1}", textBox_ToneMasks.Text, name));
                            }
                            // The tone map is kept as text here and parsed to a number by
                            // PerformTest when the mask is used.
                            string szToneMap = node.SelectSingleNode("map").InnerText;
                            if ((szToneMap == null) || (szToneMap.Length == 0))
                            {
                                throw new XmlException(string.Format("Bad tone map in {0}: {1}", textBox_ToneMasks.Text, name));
                            }
                            for (int j = 0; j < szData.Length; j++)
                            {
                                // Each value is parsed with ParseString and cast to a byte.
                                data.Data[j] = (byte)ParseString(szData[j]);
                            }
                            // The band stored with the mask is what PerformTest sends as the band
                            // selection for that mask.
                            ltList.Add(new LocalToneMask(name, data, szToneMap, bs));
                        }
                    }
                }
                ltMasks = ltList.ToArray();

            }
            catch (XmlException ex)
            {
                DisplayMessageBox("Invalid Tonemask xml was found: " + ex.Message, "Invalid Tonemask XML",
                    MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                // On invalid XML ltMasks stays null, and the list below is left empty.
                Application.Exit();
            }

            // Clearing the list drops any checks the user made, and all reloaded masks come back
            // checked.
            checkedListBox_ToneMasks.Items.Clear();
            if (ltMasks != null)
            {
                checkedListBox_ToneMasks.Items.AddRange(ltMasks);
            }
            for (int i = 0; i < checkedListBox_ToneMasks.Items.Count; i++)
            {
                checkedListBox_ToneMasks.SetItemChecked(i, true);
            }
        }
        #endregion

        #region Event Handler for controls on the form

        /// <summary>
        /// Signature used to replay portMenuItem_Click on the UI thread.
        /// </summary>
        private delegate void MessageDelegate(object sender, EventArgs e);

        /// <summary>
        /// Maps combo index 1 to FCC and any other index to Cenelec, then reloads the tone masks
        /// with that band.
        /// </summary>
        private void comboBox_Band_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            // Assigning the index it already has does not raise the event again.
            comboBox_TX_Band.SelectedIndex = cb.SelectedIndex;
            Cenelec_FCC_Band = false;
            string s = "cenelec";
            if(cb.SelectedIndex == 1)
            {
                Cenelec_FCC_Band = true;
                s = "fcc";
            }
                
            SetToneMaskList(s);
        }

        /// <summary>
        /// Locks or unlocks the setup controls and turns the start button into a stop button.
        /// button1_Click reads the button colour to tell which action a click means, so text and
        /// colour must change together.
        /// </summary>
        private void EnableControls(bool value)
        {
            groupBox_Transmit.Enabled = value;
            groupBox_TransmitTest.Enabled = value;
            groupBox_Port.Enabled = value;
            textBox_LogFile.Enabled = value;
            button_Browse.Enabled = value;
            label_LogFile.Enabled = value;
            label_ToneMasks.Enabled = value;
            button_ToneMasks.Enabled = value;
            textBox_ToneMasks.Enabled = value;

            if (value)
            {
                button1.Text = "Start Transmitting";
                button1.BackColor = Color.LimeGreen;
            }
            else
            {
                button1.Text = "Stop Transmitting";
                button1.BackColor = Color.Red;
            }
        }
        #region DIO Commands
        /// <summary>
        /// Runs on the test thread. It puts the device in point-to-point mode (reconfiguring and
        /// resetting it if needed), loads the chosen port configuration, stops any running TX and
        /// RX tests, and then hands over to PerformTest.
        /// </summary>
        private void TestThread(Set_G3_PHY_TX_Parameters ptp, Set_G3_PHY_TX_Test_Parameters ttp)
        {
            // Ok gates each stage: mode change, then port setup, then the test; a failure in any
            // stage skips the rest.
            bool Ok = false;
            //Check if EVM is in PTP mode and if not change the mode and reset the EVM
            if (_G3_SystemInfo != null && _G3_SystemInfo.Mode == DeviceMode.POINT_TO_POINT)
            {
                Ok = true;
            }
            else
            {
                logControl.Log("Changing device mode to Point to Point", Color.Red);
                Load_Configuration ldCfg = new Load_Configuration();
                ldCfg.DeviceMode = DeviceMode.POINT_TO_POINT;
                try
                {
                    _SendQueue.QueueMessage(ldCfg);
                    Status_Reply status = _ReceiveQueue.WaitForMessage(ldCfg.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    // EVM_Reset counts as success because the device may reset itself on a
                    // configuration change.
                    Ok = (status.Status == StatusCode.Success || status.Status == StatusCode.EVM_Reset);
                    if (!Ok)
                    {
                        string msg = string.Format("Unable to change the device mode: Status= {0}", Print.Enum(status.Status));
                        logControl.Log(msg, Color.Red);
                        ShowMessage(msg, "Mode change failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    }
                    else
                    {
                        // reset the PLC_Type device.
                        Request_Shut_Down reset = new Request_Shut_Down();
                        _SendQueue.QueueMessage(reset);
                        status = _ReceiveQueue.WaitForMessage(reset.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        Ok = (status.Status == StatusCode.Success || status.Status == StatusCode.EVM_Reset);

                        if (!Ok)
                        {
                            string msg = string.Format("Unable to reset the device: Status= {0}", Print.Enum(status.Status));
                            logControl.Log(msg, Color.Red);
                            ShowMessage(msg, "Reset failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                        }
                    }

                }
                catch
                {
                    string msg = "Unable to change the device mode";
                    logControl.Log(msg, Color.Red);
                    ShowMessage(msg, "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            //Set serial port for communications
            if (Ok)
            {
                logControl.Log("Set port values", Color.Red);
                Ok = false;
                // The data and diag ports come from the checkbox pairs; an unchecked SCI-B means
                // SCI-A.
                Load_Port_Configuration pCfg = new Load_Port_Configuration();
                pCfg.DataPort = Port.SCIA;
                if (checkBox_Host_SCIB.Checked)
                {
                    pCfg.DataPort = Port.SCIB;
                }
                pCfg.DiagPort = Port.SCIA;
                if (checkBox_Diag_SCIB.Checked)
                {
                    pCfg.DiagPort = Port.SCIB;
                }
                try
                {
                    _SendQueue.QueueMessage(pCfg);
                    // Any reply with the matching Id within 3000 ms counts as success; its status
                    // is not checked.
                    _ReceiveQueue.WaitForMessage(pCfg.Id, typeof(Status_Reply), 3000);
                    Ok = true;
                }
                catch (Exception ex)
                {
                    string msg = string.Format("Unable to set ports: Data= {0} Diag={1}\r\n{2}", Print.Enum(pCfg.DataPort), Print.Enum(pCfg.DiagPort), ex.Message);
                    logControl.Log(msg, Color.Red);
                    ShowMessage(msg, "Message Error", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
            if (Ok)
            {
                try
                {
                    // Any running transmit test is stopped first, and RX test mode is disabled,
                    // before PerformTest enables intermittent transmission.
                    ttp.TestMode = TestMode.Disabled;
                    _SendQueue.QueueMessage(ttp);
                    Status_Reply status = _ReceiveQueue.WaitForMessage(ttp.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                    {
                        throw new MessageTimeOutException("Unable to end test");
                    }
                    // RX parameters copy band, coherence and tone mask from the TX parameters set
                    // up for the first selected mask.
                    Set_G3_PHY_RX_Parameters rx = new Set_G3_PHY_RX_Parameters();
                    rx.AGC = AGC.Manual_AGFE_settings_for_AGC_loop;
                    rx.BandSelection = ptp.BandSelection;
                    rx.BLI = BlockLevelInterLeaver.Disabled;
                    rx.COH = ptp.COH;
                    rx.ROBO = ROBO.None;
                    rx.ToneMask = ptp.ToneMask;
                    _SendQueue.QueueMessage(rx);
                    status = _ReceiveQueue.WaitForMessage(rx.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                    {
                        throw new MessageTimeOutException("Unable to set RX parameters");
                    }
                    Set_G3_PHY_RX_Test_Parameters testMode = new Set_G3_PHY_RX_Test_Parameters();
                    testMode.TestMode = TestMode.Disabled;
                    _SendQueue.QueueMessage(testMode);
                    status = _ReceiveQueue.WaitForMessage(testMode.Id, typeof(Status_Reply), 3000) as Status_Reply;
                    if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                    {
                        throw new MessageTimeOutException("Unable to disable RX test");
                    }
                    // Clearing the event lets the progress thread start counting and makes WaitOne
                    // in PerformTest block until a stop.
                    _EndTestEvent.Reset();
                    PerformTest(ptp, ttp);
                }
                catch (Exception ex)
                {
                    // Command timed out
                    string msg = string.Format("Message Timed out: {0}", ex.Message);
                    logControl.Log(msg, Color.Red);
                    ShowMessage(msg, "Message Timed Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }

        #region UpdateStatus Functions
        /// <summary>
        /// Updates the status strip, it delays the execution of the update to the main thread
        /// </summary>
        private delegate void UpdateStatusStripDelegate(G3_Modulation mod, LocalToneMask lt);

        /// <summary>
        /// Shows the modulation, tone mask and cycle time for the current dwell and restarts the
        /// progress bar. Called from the test thread, so the update is posted to the UI thread
        /// without waiting.
        /// </summary>
        private void UpdateStatusStrip(G3_Modulation modulation, LocalToneMask ltm)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateStatusStripDelegate(UpdateStatusStrip), new object[] { modulation, ltm });
            }
            else
            {
                // Integer division, so the cycle time is shown in whole seconds, for example 90450
                // ms is shown as 90.
                toolStripStatusLabel_CycleTime.Text = string.Format("TX Cycle Time: {0}",_CycleTime/1000);
                toolStripStatusLabel_Modulation.Text = string.Format("Modulation: {0}", Print.Enum(modulation));
                toolStripStatusLabel_ToneMask.Text = string.Format("Tone Mask: {0}", ltm.Name);
                toolStripStatusLabel_ToneMap.Text = string.Format("Tone Map: {0}", ltm.ToneMap); 
                // The maximum is in seconds, the same unit as the ticks from the progress thread;
                // 90450 ms gives a maximum of 90.
                toolStripProgressBar.Maximum = _CycleTime / 1000;
                // Restarts the elapsed-seconds counter that the progress thread adds to.
                _ProgressBarTime = 0;
                toolStripProgressBar.Value = 0;
            }
        }

        /// <summary>
        /// Updates the Progress bar
        /// </summary>
        private delegate void UpdateProgressBarDelegate(int time);

        /// <summary>
        /// Sets the progress bar value on the UI thread, posting the call if needed.
        /// </summary>
        private void UpdateProgressBar(int time)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new UpdateProgressBarDelegate(UpdateProgressBar), new object[] { time });
            }
            else
            {
                // The count can pass the maximum because it only resets when the next tone mask
                // starts, so it is clamped before assigning Value.
                if (time > toolStripProgressBar.Maximum)
                {
                    time = toolStripProgressBar.Maximum;
                }
                toolStripProgressBar.Value = time;
            }
        }

        /// <summary>
        /// Runs for the life of the form. WaitOne returns false after 2 s only while _EndTestEvent
        /// is reset; once it is set, the loop polls every 100 ms without counting.
        /// </summary>
        private void UpdateProgressBar()
        {
            while (true)
            {
                // Ticks every 2 s only while the event is reset (a test is running); the counter
                // is in seconds to match the progress bar maximum, which is the cycle time divided
                // by 1000.
                if (!_EndTestEvent.WaitOne(2000))
                {
                    // With a maximum of 90, the ticks run 2, 4, ... 90, and later values are
                    // clamped to 90.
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

        /// <summary>
        /// The loop that iterates over each modulation and tonemask, repeating the loop until the set cycle time is reached
        /// </summary>
        /// <param name="ptp"></param>
        /// <param name="ttp"></param>
        private void PerformTest(Set_G3_PHY_TX_Parameters ptp, Set_G3_PHY_TX_Test_Parameters ttp)
        {
            bool exit = false;
            int j = 0;
            do
            {
                try
                {
                    // Modulations are taken round-robin; j wraps so the outer loop keeps cycling
                    // through the list until exit becomes true.
                    ptp.Modulation = _SelectedModulationList[j++];
                    // After the last modulation j wraps to 0; with one modulation it stays at 0.
                    j = j % _SelectedModulationList.Count;
                    logControl.Log("===============================================================", Color.Red);
                    logControl.Log(Color.Red, string.Format("Changing modulation to: {0}", Print.Enum(ptp.Modulation)));
                    // The inner loop also checks exit, so a stop during one mask skips the masks
                    // left for that modulation.
                    for (int i = 0; (!exit) && (i < _SelectedToneMasksList.Count); i++)
                    {
                        logControl.Log(Color.Red, "****************************************************************");
                        logControl.Log(Color.Red, string.Format("Setting Tone Mask: {0}", _SelectedToneMasksList[i].Mask.ToString()));
                        
                        // The status strip is posted before the commands go out, so it shows the
                        // mask being applied.
                        UpdateStatusStrip(ptp.Modulation, _SelectedToneMasksList[i]);
                        ptp.ToneMask = _SelectedToneMasksList[i].Mask;
                        ptp.BandSelection = _SelectedToneMasksList[i].Band;
                        // The tone map from the mask replaces the value button1_Click read from
                        // the tone-map box.
                        ttp.ToneMap = ParseString(_SelectedToneMasksList[i].ToneMap);
                        // The same ttp object carries both enable and disable commands; TestMode
                        // is set back to intermittent before each send.
                        ttp.TestMode = TestMode.Intermittent_G3;
                        Set_G3_PHY_RX_Parameters rx = new Set_G3_PHY_RX_Parameters();
                        rx.AGC = AGC.Manual_AGFE_settings_for_AGC_loop;
                        rx.BandSelection = ptp.BandSelection;
                        rx.BLI = BlockLevelInterLeaver.Disabled;
                        rx.COH = ptp.COH;
                        rx.ROBO =  ROBO.None;
                        rx.ToneMask = ptp.ToneMask;
                        _SendQueue.QueueMessage(rx);
                        Status_Reply status = _ReceiveQueue.WaitForMessage(rx.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                        {
                            throw new MessageTimeOutException("Unable to set RX parameters");
                        }
                        // RX parameters are sent first, then TX parameters, then the test mode is
                        // enabled; each step must get a Success or EVM_Reset reply within 3000 ms.
                        _SendQueue.QueueMessage(ptp);
                        status = _ReceiveQueue.WaitForMessage(ptp.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                        {
                            throw new MessageTimeOutException("Unable to to change modulation");
                        }
                        logControl.Log(Color.Red, string.Format("Setting Tone Map and enabling test mode: 0x{0:X8}", ttp.ToneMap));
                        _SendQueue.QueueMessage(ttp);
                        status = _ReceiveQueue.WaitForMessage(ttp.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                        {
                            throw new MessageTimeOutException("Unable to restart test");
                        }
                        // Blocks for the whole cycle time per tone mask; returns true only when
                        // the stop button sets the event, which ends both loops.
                        exit = _EndTestEvent.WaitOne(_CycleTime);
                        logControl.Log(Color.Red, string.Format("EndTestEvent = {0} - Timeout= {1}", exit, _CycleTime));
                        // Test mode is disabled after every dwell, including the last one after
                        // stop, so the device is left idle.
                        ttp.TestMode = TestMode.Disabled;
                        _SendQueue.QueueMessage(ttp);
                        status = _ReceiveQueue.WaitForMessage(ttp.Id, typeof(Status_Reply), 3000) as Status_Reply;
                        if ((status.Status != StatusCode.Success) && (status.Status != StatusCode.EVM_Reset))
                        {
                            throw new MessageTimeOutException("Unable to end test");
                        }
                    }
                }
                catch (MessageTimeOutException ex)
                {
                    string msg = string.Format("Message Timed out: {0}", ex.Message);
                    logControl.Log(msg, Color.Red);
                    ShowMessage(msg, "Message Timed Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
                    // After a timeout the loop waits one full cycle before retrying, so a stop
                    // press during that wait still ends the test.
                    exit = _EndTestEvent.WaitOne(_CycleTime);
                }
            } while (!exit);
        }
        #endregion
        #endregion

        #region Event Handlers for Form Controls
        /// <summary>
        /// The log path changes only when the dialog is confirmed. The designer turns off the
        /// overwrite prompt, so an existing file can be picked without a warning.
        /// </summary>
        private void button_Browse_Click(object sender, EventArgs e)
        {
            if (saveFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBox_LogFile.Text = saveFileDialog.FileName;
                _LogFilename = saveFileDialog.FileName;
                logControl.LogFilename = _LogFilename;
            }
        }

        private void checkBox_Host_SCIA_CheckedChanged(object sender, EventArgs e)
        {
            // The two Host checkboxes stay mutually exclusive, so exactly one is checked. The
            // handler the change triggers on the other box confirms the same state, so there is no
            // endless toggling.
            if (checkBox_Host_SCIA.Checked)
            {
                checkBox_Host_SCIB.Checked = false;
            }
            else
            {
                checkBox_Host_SCIB.Checked = true;
            }
        }

        private void checkBox_HOST_SCIB_CheckedChanged(object sender, EventArgs e)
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
            // The same exclusivity applies to the Diag port pair.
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

        /// <summary>
        /// Opens a tone mask file and reloads the list of tone masks
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void button_ToneMasks_Click(object sender, EventArgs e)
        {
            // The new file is loaded with the band currently chosen in the combo, and all its
            // masks come back checked.
            if (openFileDialog.ShowDialog(this) == DialogResult.OK)
            {
                textBox_ToneMasks.Text = openFileDialog.FileName;
                string band = "cenelec";
                if (comboBox_TX_Band.SelectedIndex == 1)
                {
                    band = "fcc";
                }
                SetToneMaskList(band);
            }
        }

        /// <summary>
        /// Checkbox in the menustrip that allows display of the raw data
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void enableRawDataToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // CheckOnClick has already toggled Checked when Click fires, so the new state is read
            // here.
            _DisplayRawData = _DisplayRawDataMenuItem.Checked;
        }
        #endregion

        #region Event Handlers for the control Buttons
        /// <summary>
        /// Starts or stops the test depending on the button colour. Start checks the port, log name
        /// and selections, builds the TX test and TX parameter messages, and launches TestThread.
        /// Stop re-enables the controls and sets _EndTestEvent.
        /// </summary>
        private void button1_Click(object sender, EventArgs e)
        {
            // The button colour stands for the run state: green means idle, so the click starts a
            // test.
            if (button1.BackColor == Color.LimeGreen)
            {
                // Rejects the start when there is no port, or when the last open attempt failed
                // and left a closed port.
                if ((_SerialPort == null) || (!_SerialPort.IsOpen))
                {
                    DisplayMessageBox("Serial Port not choosen or open", "Invalid serial port", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if ((_LogFilename == null) || (_LogFilename.Length == 0))
                {
                    DisplayMessageBox("Invalid Log file name", "Invalid log file", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else if (checkedListBox_Modulation.CheckedItems.Count == 0 || checkedListBox_ToneMasks.CheckedItems.Count == 0)
                {
                    DisplayMessageBox("No modulation or tone mask selected", "Invalid selection", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }
                else
                {
                    EnableControls(false);

                    Set_G3_PHY_TX_Test_Parameters ttp = new Set_G3_PHY_TX_Test_Parameters();
                    // The Continuous box is hidden, but the constructor checks it, so this is
                    // normally true.
                    ttp.Continuous = checkBox_Continuous.Checked;
                    // The device numbers data patterns from 1, so the combo index 0 maps to 1.
                    ttp.DataPattern = (byte)(comboBox_DataPattern.SelectedIndex + 1); //Add one, because selected index starts at 0 and will not include Off pattern
                    // Numeric boxes are parsed with ParseTextBox and narrowed to the message field
                    // types.
                    ttp.StaticPattern = (byte)ParseTextBox(textBox_Byte);
                    ttp.Inter_PPDU_Time = (ushort)ParseTextBox(textBox_Inter_PPDU_Time);
                    ttp.Number_PPDU = (ushort)ParseTextBox(textBox_Number_of_PPDU);
                    ttp.PPDU_Length = (ushort)ParseTextBox(textBox_PPDU_Length);
                    ttp.Sweep_MCS = checkBox_Sweep_MCS.Checked;
                    ttp.Sweep_PPDU = checkBox_Sweep_PPDU_Length.Checked;
                    ttp.TestMode = TestMode.Intermittent_G3;
                    // This tone map is only used until PerformTest sets one per mask.
                    ttp.ToneMap = ParseTextBox(textBox_ToneMap);
                    ttp.ZeroCrossingDelay = (ushort)ParseTextBox(textBox_ZeroCrossingDelay);
                    ttp.ZeroCrossingEnabled = checkBox_ZeroCrossing.Checked;

                    // Coherent modulation is disabled unless its box is checked.
                    Set_G3_PHY_TX_Parameters ptp = new Set_G3_PHY_TX_Parameters();
                    ptp.COH = CoherentModulation.Disabled;
                    if(checkBox_TX_CoherentModulation.Checked)
                    {
                        ptp.COH = CoherentModulation.Enabled;
                    }
                    _SelectedModulationList = new List<G3_Modulation>();

                    CheckedListBox.CheckedItemCollection checkItems = checkedListBox_Modulation.CheckedItems;
                    foreach (object obj in checkItems)
                    {
                        object o = obj; 
                        ItemWithTag mod = (ItemWithTag)o;
                        _SelectedModulationList.Add((G3_Modulation)mod.Tag);
                    }
                    // At least one modulation and one tone mask are checked; an empty selection
                    // is refused before the test starts.
                    ptp.Modulation = _SelectedModulationList[0];
                    ptp.TMR = ToneMapRequestMode.TMR_1;
                    _SelectedToneMasksList = new List<LocalToneMask>();

                    CheckedListBox.CheckedItemCollection ltm = checkedListBox_ToneMasks.CheckedItems;
                    foreach (object obj in ltm)
                    {
                        object o = obj;
                        _SelectedToneMasksList.Add((LocalToneMask)o);
                    }
                    // The first checked mask seeds the TX parameters; TestThread copies them into
                    // the initial RX setup.
                    ptp.ToneMask = _SelectedToneMasksList[0].Mask;
                    ptp.BandSelection = _SelectedToneMasksList[0].Band;
                    // The combo items are 0..32, so the selected index is the transmit level
                    // itself.
                    ptp.TransmitLevel = (ushort)comboBox_Level.SelectedIndex;
                    double seconds = ParseTextBox(textBox_CycleTime)	+ .15;
                    // Per-mask dwell time in ms, scaled by the number of checked tone masks.
                    // Example: 30 s entered with 3 masks gives (30 + 0.15) * 3 * 1000 = 90450 ms.
                    // The 0.15 s is added to each entered second count before scaling.
                    _CycleTime = (int)(seconds * _SelectedToneMasksList.Count * 1000); //conver to milliseconds

                    // The test thread captures ptp and ttp, and after this only that thread
                    // changes them.
                    new Thread(new ThreadStart(() => TestThread(ptp, ttp)))
                    {
                        IsBackground = true,
                        Name = "Transmit Test Thread"
                    }.Start();
                }
            }
            else
            {
                // The controls are re-enabled at once, while the test thread may still be sending
                // its final disable command.
                EnableControls(true);
                // Setting the event ends the current dwell wait in PerformTest and stops the
                // progress-bar ticking.
                _EndTestEvent.Set();
                // The bar returns to zero at once; _ProgressBarTime itself is reset at the next
                // UpdateStatusStrip.
                UpdateProgressBar(0);
            }
        }
        #endregion
    }
}
