/*
 * Shows and edits a device's physical-layer transmit and receive parameters over the serial link
 * held by BasicForm. When the form becomes visible, or Refresh is clicked, a worker thread queues
 * a Request_PHY_Parameters message and waits for the PHY_Parameters reply. UpdateData then fills
 * the controls on the UI thread and stores each value in a snapshot field. Every edit runs
 * DataChanged, which compares the controls with those snapshots to enable Apply. SetParameters
 * queues only the changed side, choosing the normal or test-mode message, and then reads the
 * values back. The embedded transmit and receive test controls exclude each other, and the tone
 * index boxes are active only for data pattern tag 8.
 */
namespace User_Scripts
{
    using System;
    using System.Windows.Forms;

    using ApplicationSuiteLibrary;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Threading;

	using static System_GUI.Basic;

	using PLC_Attributes;
	using PLC_Message_Library;
	using PLC_Host_Message_Library;



	/// <summary>
	/// The port name and send queue are taken from static members of BasicForm, so a port must
	/// already be open when this form is built.
	/// </summary>
	public class FLEX_LITE_PHY_Parameters_Dialog : ApplicationForm
	{
		/// <summary>
		/// InitializeComponent never assigns this, so it stays null and Dispose skips it.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.CheckBox checkBox_Robo;
		private System.Windows.Forms.GroupBox groupBox_Transmit;
		private System.Windows.Forms.ComboBox comboBox_Level;
		private System.Windows.Forms.Label label_Level;
		private System.Windows.Forms.Label label_Modulation;
		private System.Windows.Forms.ComboBox comboBox_Modulation;
		private System.Windows.Forms.GroupBox groupBox_Receive;
		private System.Windows.Forms.Label label_Gain;
		private System.Windows.Forms.CheckBox checkBox_AGC;
		private System.Windows.Forms.CheckBox checkBox_Receive_ROBO;
		private System.Windows.Forms.Button button_OK;
		private System.Windows.Forms.Button button_Apply;
		private System.Windows.Forms.Button button_Refresh;
		private System.Windows.Forms.Button button_Cancel;
		private System.Windows.Forms.CheckBox checkBox_FEC;
		private System.Windows.Forms.ComboBox comboBox_Gain;
		private TX_TestParametersControl TX_TestControl;
		private RX_TestParametersControl RX_TestControl;
		private PHY_SystemParametersControl PHY_SystemParameters;
		private System.Windows.Forms.GroupBox groupBox_ChirpParameters;
		private System.Windows.Forms.TextBox textBox_EndIndex;
		private System.Windows.Forms.Label label_EndingIndex;
		private System.Windows.Forms.TextBox textBox_StartingIndex;
		private System.Windows.Forms.Label label_StartingIndex;

		// Values used to detect changes.
		private bool _TX_ROBO;
		/// <summary>
		/// TX_DataChanged compares this with comboBox_Modulation.SelectedIndex, so it holds a list
		/// position and not a modulation value. The list is rebuilt whenever transmit ROBO changes,
		/// so the same position can name a different modulation.
		/// </summary>
		private int _TX_Modulation;
		private bool _FEC;
		/// <summary>
		/// This is compared with the level list position. SetParameters casts that position
		/// straight to TransmitLevelDB, so position 3, "3 (MOL): 9 dB", is sent as level 3.
		/// </summary>
		private int _TransmitLevel;

		private bool _RX_ROBO;
		private bool _RX_AGC;
		/// <summary>
		/// Besides change detection, this is the gain that checkBox_AGC_CheckedChanged restores
		/// when AGC is turned off.
		/// </summary>
		private int _RX_GAIN;
		/// <summary>
		/// The tone start and end indices last read from the transmit tone mask. TX_TestModeChanged
		/// zeroes them when transmit test mode ends, so cleared boxes do not count as a change.
		/// </summary>
		private int _StartingIndex;
		private int _EndIndex;


		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FLEX_LITE_PHY_Parameters_Dialog));
            this.checkBox_Robo = new System.Windows.Forms.CheckBox();
            this.groupBox_Transmit = new System.Windows.Forms.GroupBox();
            this.checkBox_FEC = new System.Windows.Forms.CheckBox();
            this.comboBox_Level = new System.Windows.Forms.ComboBox();
            this.label_Level = new System.Windows.Forms.Label();
            this.label_Modulation = new System.Windows.Forms.Label();
            this.comboBox_Modulation = new System.Windows.Forms.ComboBox();
            this.groupBox_Receive = new System.Windows.Forms.GroupBox();
            this.comboBox_Gain = new System.Windows.Forms.ComboBox();
            this.label_Gain = new System.Windows.Forms.Label();
            this.checkBox_AGC = new System.Windows.Forms.CheckBox();
            this.checkBox_Receive_ROBO = new System.Windows.Forms.CheckBox();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.TX_TestControl = new User_Scripts.TX_TestParametersControl();
            this.RX_TestControl = new User_Scripts.RX_TestParametersControl();
            this.PHY_SystemParameters = new User_Scripts.PHY_SystemParametersControl();
            this.groupBox_ChirpParameters = new System.Windows.Forms.GroupBox();
            this.textBox_EndIndex = new System.Windows.Forms.TextBox();
            this.label_EndingIndex = new System.Windows.Forms.Label();
            this.textBox_StartingIndex = new System.Windows.Forms.TextBox();
            this.label_StartingIndex = new System.Windows.Forms.Label();
            this.groupBox_Transmit.SuspendLayout();
            this.groupBox_Receive.SuspendLayout();
            this.groupBox_ChirpParameters.SuspendLayout();
            this.SuspendLayout();
            // 
            // checkBox_Robo
            // 
            this.checkBox_Robo.AutoSize = true;
            this.checkBox_Robo.BackColor = System.Drawing.Color.White;
            this.checkBox_Robo.Location = new System.Drawing.Point(13, 22);
            this.checkBox_Robo.Name = "checkBox_Robo";
            this.checkBox_Robo.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Robo.TabIndex = 0;
            this.checkBox_Robo.Text = "ROBO";
            this.checkBox_Robo.UseVisualStyleBackColor = false;
            this.checkBox_Robo.CheckedChanged += new System.EventHandler(this.checkBox_Robo_CheckedChanged);
            // 
            // groupBox_Transmit
            // 
            this.groupBox_Transmit.Controls.Add(this.checkBox_FEC);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Level);
            this.groupBox_Transmit.Controls.Add(this.label_Modulation);
            this.groupBox_Transmit.Controls.Add(this.comboBox_Modulation);
            this.groupBox_Transmit.Controls.Add(this.checkBox_Robo);
            this.groupBox_Transmit.Location = new System.Drawing.Point(12, 12);
            this.groupBox_Transmit.Name = "groupBox_Transmit";
            this.groupBox_Transmit.Size = new System.Drawing.Size(332, 82);
            this.groupBox_Transmit.TabIndex = 0;
            this.groupBox_Transmit.TabStop = false;
            this.groupBox_Transmit.Text = "Transmit PHY Parameters";
            // 
            // checkBox_FEC
            // 
            this.checkBox_FEC.AutoSize = true;
            this.checkBox_FEC.Location = new System.Drawing.Point(13, 49);
            this.checkBox_FEC.Name = "checkBox_FEC";
            this.checkBox_FEC.Size = new System.Drawing.Size(46, 17);
            this.checkBox_FEC.TabIndex = 2;
            this.checkBox_FEC.Text = "FEC";
            this.checkBox_FEC.UseVisualStyleBackColor = true;
            // 
            // comboBox_Level
            // 
            this.comboBox_Level.BackColor = System.Drawing.Color.White;
            this.comboBox_Level.FormattingEnabled = true;
            this.comboBox_Level.Items.AddRange(new object[] {
            "0 (MOL): Max",
            "1 (MOL): 3 dB",
            "2 (MOL): 6 dB",
            "3 (MOL): 9 dB",
            "4 (MOL): 12 dB",
            "5 (MOL): 15 dB",
            "6 (MOL): 18 dB",
            "7 (MOL): 21 dB"});
            this.comboBox_Level.Location = new System.Drawing.Point(221, 47);
            this.comboBox_Level.Name = "comboBox_Level";
            this.comboBox_Level.Size = new System.Drawing.Size(99, 21);
            this.comboBox_Level.TabIndex = 1;
            // 
            // label_Level
            // 
            this.label_Level.AutoSize = true;
            this.label_Level.Location = new System.Drawing.Point(161, 51);
            this.label_Level.Name = "label_Level";
            this.label_Level.Size = new System.Drawing.Size(33, 13);
            this.label_Level.TabIndex = 6;
            this.label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            this.label_Modulation.AutoSize = true;
            this.label_Modulation.Location = new System.Drawing.Point(160, 23);
            this.label_Modulation.Name = "label_Modulation";
            this.label_Modulation.Size = new System.Drawing.Size(59, 13);
            this.label_Modulation.TabIndex = 3;
            this.label_Modulation.Text = "Modulation";
            // 
            // comboBox_Modulation
            // 
            this.comboBox_Modulation.BackColor = System.Drawing.Color.White;
            this.comboBox_Modulation.FormattingEnabled = true;
            this.comboBox_Modulation.Items.AddRange(new object[] {
            "DBPSK",
            "DQPSK",
            "D8PSK"});
            this.comboBox_Modulation.Location = new System.Drawing.Point(221, 19);
            this.comboBox_Modulation.Name = "comboBox_Modulation";
            this.comboBox_Modulation.Size = new System.Drawing.Size(99, 21);
            this.comboBox_Modulation.TabIndex = 0;
            this.comboBox_Modulation.SelectedIndexChanged += new System.EventHandler(this.comboBox_Modulation_SelectedIndexChanged);
            // 
            // groupBox_Receive
            // 
            this.groupBox_Receive.Controls.Add(this.comboBox_Gain);
            this.groupBox_Receive.Controls.Add(this.label_Gain);
            this.groupBox_Receive.Controls.Add(this.checkBox_AGC);
            this.groupBox_Receive.Controls.Add(this.checkBox_Receive_ROBO);
            this.groupBox_Receive.Location = new System.Drawing.Point(12, 356);
            this.groupBox_Receive.Name = "groupBox_Receive";
            this.groupBox_Receive.Size = new System.Drawing.Size(332, 57);
            this.groupBox_Receive.TabIndex = 2;
            this.groupBox_Receive.TabStop = false;
            this.groupBox_Receive.Text = "Receive PHY Parameters";
            // 
            // comboBox_Gain
            // 
            this.comboBox_Gain.FormattingEnabled = true;
            this.comboBox_Gain.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            this.comboBox_Gain.Location = new System.Drawing.Point(247, 15);
            this.comboBox_Gain.Name = "comboBox_Gain";
            this.comboBox_Gain.Size = new System.Drawing.Size(73, 21);
            this.comboBox_Gain.TabIndex = 3;
            // 
            // label_Gain
            // 
            this.label_Gain.AutoSize = true;
            this.label_Gain.Location = new System.Drawing.Point(139, 20);
            this.label_Gain.Name = "label_Gain";
            this.label_Gain.RightToLeft = System.Windows.Forms.RightToLeft.No;
            this.label_Gain.Size = new System.Drawing.Size(59, 13);
            this.label_Gain.TabIndex = 2;
            this.label_Gain.Text = "Gain Value";
            // 
            // checkBox_AGC
            // 
            this.checkBox_AGC.AutoSize = true;
            this.checkBox_AGC.BackColor = System.Drawing.Color.White;
            this.checkBox_AGC.Location = new System.Drawing.Point(86, 19);
            this.checkBox_AGC.Name = "checkBox_AGC";
            this.checkBox_AGC.Size = new System.Drawing.Size(48, 17);
            this.checkBox_AGC.TabIndex = 1;
            this.checkBox_AGC.Text = "AGC";
            this.checkBox_AGC.UseVisualStyleBackColor = false;
            this.checkBox_AGC.CheckedChanged += new System.EventHandler(this.checkBox_AGC_CheckedChanged);
            // 
            // checkBox_Receive_ROBO
            // 
            this.checkBox_Receive_ROBO.AutoSize = true;
            this.checkBox_Receive_ROBO.BackColor = System.Drawing.Color.White;
            this.checkBox_Receive_ROBO.Location = new System.Drawing.Point(13, 19);
            this.checkBox_Receive_ROBO.Name = "checkBox_Receive_ROBO";
            this.checkBox_Receive_ROBO.Size = new System.Drawing.Size(57, 17);
            this.checkBox_Receive_ROBO.TabIndex = 0;
            this.checkBox_Receive_ROBO.Text = "ROBO";
            this.checkBox_Receive_ROBO.UseVisualStyleBackColor = false;
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(13, 593);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 4;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Enabled = false;
            this.button_Apply.Location = new System.Drawing.Point(98, 593);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 5;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(183, 593);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 6;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(268, 593);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 7;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // TX_TestControl
            // 
            this.TX_TestControl._applicationForm = this;
            this.TX_TestControl.BackColor = System.Drawing.Color.White;
            this.TX_TestControl.Location = new System.Drawing.Point(8, 97);
            this.TX_TestControl.Name = "TX_TestControl";
            this.TX_TestControl.Size = new System.Drawing.Size(339, 197);
            this.TX_TestControl.TabIndex = 1;
            this.TX_TestControl.TestMode = false;
            // 
            // RX_TestControl
            // 
            this.RX_TestControl.BackColor = System.Drawing.Color.White;
            this.RX_TestControl.Location = new System.Drawing.Point(9, 415);
            this.RX_TestControl.Name = "RX_TestControl";
            this.RX_TestControl.Size = new System.Drawing.Size(338, 91);
            this.RX_TestControl.TabIndex = 3;
            this.RX_TestControl.TestMode = false;
            // 
            // PHY_SystemParameters
            // 
            this.PHY_SystemParameters.Location = new System.Drawing.Point(9, 505);
            this.PHY_SystemParameters.Name = "PHY_SystemParameters";
            this.PHY_SystemParameters.Size = new System.Drawing.Size(338, 76);
            this.PHY_SystemParameters.TabIndex = 12;
            // 
            // groupBox_ChirpParameters
            // 
            this.groupBox_ChirpParameters.Controls.Add(this.textBox_EndIndex);
            this.groupBox_ChirpParameters.Controls.Add(this.label_EndingIndex);
            this.groupBox_ChirpParameters.Controls.Add(this.textBox_StartingIndex);
            this.groupBox_ChirpParameters.Controls.Add(this.label_StartingIndex);
            this.groupBox_ChirpParameters.Location = new System.Drawing.Point(13, 289);
            this.groupBox_ChirpParameters.Name = "groupBox_ChirpParameters";
            this.groupBox_ChirpParameters.Size = new System.Drawing.Size(330, 61);
            this.groupBox_ChirpParameters.TabIndex = 13;
            this.groupBox_ChirpParameters.TabStop = false;
            this.groupBox_ChirpParameters.Text = "Tone Parameters";
            // 
            // textBox_EndIndex
            // 
            this.textBox_EndIndex.Location = new System.Drawing.Point(223, 24);
            this.textBox_EndIndex.Name = "textBox_EndIndex";
            this.textBox_EndIndex.Size = new System.Drawing.Size(58, 20);
            this.textBox_EndIndex.TabIndex = 3;
            this.textBox_EndIndex.Text = "0";
            // 
            // label_EndingIndex
            // 
            this.label_EndingIndex.AutoSize = true;
            this.label_EndingIndex.Location = new System.Drawing.Point(162, 28);
            this.label_EndingIndex.Name = "label_EndingIndex";
            this.label_EndingIndex.Size = new System.Drawing.Size(55, 13);
            this.label_EndingIndex.TabIndex = 2;
            this.label_EndingIndex.Text = "End Index";
            // 
            // textBox_StartingIndex
            // 
            this.textBox_StartingIndex.Location = new System.Drawing.Point(88, 24);
            this.textBox_StartingIndex.Name = "textBox_StartingIndex";
            this.textBox_StartingIndex.Size = new System.Drawing.Size(58, 20);
            this.textBox_StartingIndex.TabIndex = 1;
            this.textBox_StartingIndex.Text = "0";
            // 
            // label_StartingIndex
            // 
            this.label_StartingIndex.AutoSize = true;
            this.label_StartingIndex.Location = new System.Drawing.Point(12, 28);
            this.label_StartingIndex.Name = "label_StartingIndex";
            this.label_StartingIndex.Size = new System.Drawing.Size(72, 13);
            this.label_StartingIndex.TabIndex = 0;
            this.label_StartingIndex.Text = "Starting Index";
            // 
            // FLEX_LITE_PHY_Parameters_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(356, 620);
            this.Controls.Add(this.groupBox_ChirpParameters);
            this.Controls.Add(this.PHY_SystemParameters);
            this.Controls.Add(this.RX_TestControl);
            this.Controls.Add(this.TX_TestControl);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Receive);
            this.Controls.Add(this.groupBox_Transmit);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "FLEX_LITE_PHY_Parameters_Dialog";
            this.Text = "FLEX LITE PHY Parameters";
            this.VisibleChanged += new System.EventHandler(this.PRIME_PHY_Parameters_Dialog_VisibleChanged);
            this.groupBox_Transmit.ResumeLayout(false);
            this.groupBox_Transmit.PerformLayout();
            this.groupBox_Receive.ResumeLayout(false);
            this.groupBox_Receive.PerformLayout();
            this.groupBox_ChirpParameters.ResumeLayout(false);
            this.groupBox_ChirpParameters.PerformLayout();
            this.ResumeLayout(false);
        }

		#endregion

		public FLEX_LITE_PHY_Parameters_Dialog()
		{
			InitializeComponent();
            
            _Version = "1.00.02";
			// With this version string the title reads "FLEX LITE PHY Parameters - <port name>:
			// Version - 1.00.02".
			this.Text += String.Format(" - {0}: Version - {1}", BasicForm._currentSerialPort.PortName, _Version);

            // Each data pattern item carries an integer tag. Tag 8 ("Tone") is the value checked
            // by the data pattern handler, TX_TestModeChanged and UpdateData. The receive list
            // offers only tags 1 to 3.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Prime Cert Data", 3));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Tone", 8));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Noise", 9));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Prime Cert Data", 3));
            
            // The tone map and zero-crossing fields are hidden here. Zero crossing is also
            // unchecked with a delay of "0", so these fields keep fixed values while they are out
            // of view.
            TX_TestControl.label_ToneMap.Visible = false;
            TX_TestControl.label_ToneMap.Enabled = false;
            TX_TestControl.textBox_ToneMap.Visible = false;
            TX_TestControl.textBox_ToneMap.Enabled = false;

            TX_TestControl.checkBox_ZeroCrossing.Visible = false;
            TX_TestControl.checkBox_ZeroCrossing.Checked = false;
            TX_TestControl.label_ZeroCrossingDelay.Visible = false;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = false;
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";
            
            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            textBox_EndIndex.Text = "0";
            textBox_StartingIndex.Text = "0";

            // DataChanged is wired only to controls that sit directly inside top-level group
            // boxes. The test user controls raise their own DataChangedEvent, which is wired
            // below.
            foreach (Control control in this.Controls)
            {
                if (control is GroupBox)
                {
                    foreach (Control groupControl in control.Controls)
                    {
                        if (groupControl is TextBox)
                        {
                            TextBox textBox = groupControl as TextBox;
                            // The designer already wired checkBox_Robo, checkBox_AGC and
                            // comboBox_Modulation to their own handlers. Handlers run in
                            // subscription order, so each of those runs before DataChanged. That
                            // way the modulation list is rebuilt, or FEC and gain are forced,
                            // before the comparison runs.
                            textBox.TextChanged += new EventHandler(DataChanged);
                            ValidateNumericTextBox(textBox, true);
                        }
                        else if (groupControl is ComboBox)
                        {
                            ComboBox comboBox = groupControl as ComboBox;
                            comboBox.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (groupControl is CheckBox)
                        {
                            CheckBox checkBox = groupControl as CheckBox;
                            checkBox.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }

            // The tone group starts disabled and is enabled only when the Tone pattern is selected
            // or read back from the device.
            groupBox_ChirpParameters.Enabled = false;
            TX_TestControl.TestMode = false;

            // These subscriptions link the embedded test controls to this form. The test mode
            // events enforce mutual exclusion, the sweep event locks modulation and FEC, and
            // DataChangedEvent feeds the same Apply logic as the form's own controls.
            TX_TestControl.TX_TestModeChanged += new TX_TestParametersControl.ControlEventStatusChanged(TX_TestModeChanged);
            TX_TestControl.Sweep_MCS_Changed += new TX_TestParametersControl.ControlEventStatusChanged(Sweep_MCS_Changed);
            TX_TestControl.DataChangedEvent += new EventHandler(DataChanged);
            TX_TestControl.comboBox_DataPattern.SelectedIndexChanged += new EventHandler(comboBox_DataPattern_SelectedIndexChanged);
            
            RX_TestControl.RX_TestModeChanged += new RX_TestParametersControl.ControlEventStatusChanged(RX_TestModeChanged);
            RX_TestControl.DataChangedEvent += new EventHandler(DataChanged);
            
            // This fills the modulation list once at start-up, before any device data has arrived.
            checkBox_Robo_CheckedChanged(null, null);
		}

        /// <summary>
        /// The Tag is read without a null check, so this handler expects a selected item whenever
        /// the selection changes.
        /// </summary>
        private void comboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ItemWithTag comboBoxItem = TX_TestControl.comboBox_DataPattern.SelectedItem as ItemWithTag;
            int dataPattern = (int)comboBoxItem.Tag;
            // Tag 8 is the "Tone" entry added in the constructor. The tone index boxes are
            // editable only for that pattern, and any other pattern resets them to 0.
            if (dataPattern == 8)
            {
                groupBox_ChirpParameters.Enabled = true;
                textBox_StartingIndex.Enabled = true;
                textBox_EndIndex.Enabled = true;
                
            }
            else
            {
                // A disabled group box also disables its child controls on screen. Writing "0" to
                // both boxes raises TextChanged, which runs DataChanged again.
                groupBox_ChirpParameters.Enabled = false;
                textBox_StartingIndex.Enabled = false;
                groupBox_ChirpParameters.Enabled = false;
                textBox_EndIndex.Text = "0";
                textBox_StartingIndex.Text = "0";
            }
        }

		/// <summary>
		/// Apply is enabled whenever either the transmit side or the receive side differs from the
		/// last values read.
		/// </summary>
		private void DataChanged(object sender, EventArgs e)
		{
            // The transmit check runs first. RX_DataChanged is evaluated only when no transmit
            // value differs, and the result is the same either way.
            if (TX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (RX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else
            {
                button_Apply.Enabled = false;
            }
		}
        
        /// <summary>
        /// The parameters are sent on the UI thread before Close, as in the PRIME dialog, so
        /// nothing is posted back to a form that is already closing.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            SetParameters();
            Close();
        }
        /// <summary>
        /// This builds and queues the transmit and receive messages, but only for the sides whose
        /// values differ from the last read. The test-mode variant of each message is used when
        /// that side's test control reports an active test. Calls from a worker thread are
        /// re-posted to the UI thread, because every control read here belongs to that thread.
        /// </summary>
        private void SetParameters()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(delegate { SetParameters(); }));
            }
            else
            {
                // Stays false when neither side differs from its snapshot. In that case nothing is
                // queued and no read-back follows.
                bool parametersUpdated = false;
                if (TX_DataChanged())
                {
                    parametersUpdated = true;
                    // The normal message carries only flags, modulation and level. The test-mode
                    // branch below also carries the test control's data and the tone indices.
                    if (!TX_TestControl.TestModeActive())
                    {
                        Set_PHY_TX_Parameters txMessage = new Set_PHY_TX_Parameters();

                        if (checkBox_FEC.Checked)
                        {
                            txMessage.Flags |= PHY_TX_Flags.Enable_FEC;
                        }
                        if (checkBox_Robo.Checked)
                        {
                            txMessage.Flags |= PHY_TX_Flags.Enable_ROBO;
                        }
                        // Update_Test_Mode is set in both branches, so the device receives it even
                        // for the plain parameter message.
                        txMessage.Flags |= PHY_TX_Flags.Update_Test_Mode;

                        // The item's Tag is the TX_Modulation_Type value as an int, stored by
                        // checkBox_Robo_CheckedChanged. Casting it to ModulationType assumes the
                        // two enums share numbers. With no selection the message falls back to
                        // DBPSK.
                        ItemWithTag txModulation = comboBox_Modulation.SelectedItem as ItemWithTag;
                        if (txModulation == null)
                        {
                            txMessage.Modulation = ModulationType.DBPSK;
                        }
                        else
                        {
                            txMessage.Modulation = (ModulationType)(int)txModulation.Tag;
                        }

                        txMessage.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                         
                        BasicForm._sendQueue.QueueMessage(txMessage);
                    }

                    else
                    {
                        Set_PHY_TX_Test_Mode txTestMessage = new Set_PHY_TX_Test_Mode();
                        // The test control fills its part of the message first. The flags below
                        // are OR'ed in, so any bits it already set on Flags are kept.
                        TX_TestControl.SetMessageData(txTestMessage);

                        if (checkBox_FEC.Checked)
                        {
                            txTestMessage.Flags |= PHY_Flags.Enable_FEC;
                        }
                        if (checkBox_Robo.Checked)
                        {
                            txTestMessage.Flags |= PHY_Flags.Enable_ROBO;
                        }
                        txTestMessage.Flags |= PHY_Flags.Update_Test_Mode;

                        ItemWithTag txModulation = comboBox_Modulation.SelectedItem as ItemWithTag;
                        if (txModulation == null)
                        {
                            txTestMessage.Modulation = ModulationType.DBPSK;
                        }
                        else
                        {
                            txTestMessage.Modulation = (ModulationType)(int)txModulation.Tag;
                        }

                        txTestMessage.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;

                        // Set ToneMask parameters.
                        byte[] tempData = new byte[2];
                        // Convert to bytes and copy to ToneMask
                        tempData = BitConverter.GetBytes((UInt16)ParseTextBox(textBox_StartingIndex));
                        // The first two bytes of the tone mask carry the starting index and the
                        // next two the ending index, each as a UInt16 in the host's byte order
                        // from BitConverter (little-endian on Windows). For example, a start of 40
                        // becomes 0x28, 0x00 in bytes 0 and 1. UpdateData reads these same four
                        // bytes back with ToInt16.
                        Buffer.BlockCopy(tempData, 0, txTestMessage.ToneMask.ToneMaskArray.Data, 0, 2);

                        // Convert to bytes and copy to ToneMask                        
                        tempData = BitConverter.GetBytes((UInt16)ParseTextBox(textBox_EndIndex));
                        // The end index goes to offset 2, directly after the two bytes of the
                        // starting index.
                        Buffer.BlockCopy(tempData, 0, txTestMessage.ToneMask.ToneMaskArray.Data, 2, 2);

                        BasicForm._sendQueue.QueueMessage(txTestMessage);

                        TX_TestControl.EnableLinkQualityReport();
                    }
                }

                
                // This is independent of the transmit block, so one call can queue both messages,
                // transmit first.
                if (RX_DataChanged())
                {
                    parametersUpdated = true;
                    if (!RX_TestControl.TestModeActive())
                    {
                        Set_PHY_RX_Parameters rxMessage = new Set_PHY_RX_Parameters();
                        if (checkBox_AGC.Checked)
                        {
                            rxMessage.Flags |= PHY_RX_Flags.Enable_AGC;
                        }
                        if (checkBox_Receive_ROBO.Checked)
                        {
                            rxMessage.Flags |= PHY_RX_Flags.Enable_ROBO;
                        }
                        // When AGC is on, the gain list is forced to position 0, so gain 0 is sent
                        // alongside the AGC flag.
                        rxMessage.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;
                        
                        
                        BasicForm._sendQueue.QueueMessage(rxMessage);
                    }
                    else
                    {
                        Set_PHY_RX_Test_Mode rxTestMessage = new Set_PHY_RX_Test_Mode();
                        // The receive test control fills its test fields before the flags and gain
                        // are added.
                        RX_TestControl.SetParameters(rxTestMessage);
                        if (checkBox_AGC.Checked)
                        {
                            rxTestMessage.Flags |= PHY_RX_Flags.Enable_AGC;
                        }
                        if (checkBox_Receive_ROBO.Checked)
                        {
                            rxTestMessage.Flags |= PHY_RX_Flags.Enable_ROBO;
                        }
                        rxTestMessage.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;
                        BasicForm._sendQueue.QueueMessage(rxTestMessage);
                        RX_TestControl.EnableLinkQualityReport();
                    }
                }

                // After anything is sent, the dialog waits a second and reads the parameters back,
                // so the change-detection fields match what the device now holds. This runs on the
                // UI thread, so the dialog is frozen during the wait. The Disposing check skips
                // the read-back once OK has closed the form.
                if (parametersUpdated && !Disposing)
                {
                    Thread.Sleep(1000);
                    // The dialog itself is passed as the sender, because the handler only starts a
                    // read when the sender is a visible Form.
                    PRIME_PHY_Parameters_Dialog_VisibleChanged(this, null);
                }
            }
        }

        /// <summary>
        /// The worker thread only re-posts SetParameters to the UI thread, so the click returns at
        /// once. The send and the one-second wait then run later on the UI thread.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            Thread thread = new Thread(new ThreadStart(delegate { SetParameters(); }));
            thread.Name = "Phy Set Parameter Thread";
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Starts a fresh read. The reply overwrites every control and snapshot, so unsent edits
        /// are discarded.
        /// </summary>
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            PRIME_PHY_Parameters_Dialog_VisibleChanged(this, null);
        }

        /// <summary>
        /// The user is asked to confirm only when unsent changes exist. Otherwise the dialog closes
        /// directly.
        /// </summary>
        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Closing here queues nothing, so edits that were not applied are dropped.
            bool closeDialog = true;
            if (TX_DataChanged() || RX_DataChanged())
            {
                DialogResult result = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?", "PHY Parameters Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (result == DialogResult.No)
                {
                    closeDialog = false;
                }
            }


            if (closeDialog)
            {
                Close();
            }
        }

        /// <summary>
        /// The sender is never read. It is null when called from the constructor and the boxed
        /// _TX_ROBO value when called from UpdateData.
        /// </summary>
        private void checkBox_Robo_CheckedChanged(object sender, EventArgs e)
        {
            // The modulation list is rebuilt from the TX_Modulation_Type attributes every time the
            // transmit ROBO state changes. The previous index is kept when it still fits,
            // otherwise it falls back to 0. Clearing the items raises SelectedIndexChanged, which
            // changes the FEC enable state.
            int selectedIndex = comboBox_Modulation.SelectedIndex;
            comboBox_Modulation.Items.Clear();

            // Every TX_Modulation_Type value is checked, and its field's
            // PRIME_Modulation_DataAttribute entries decide whether it is listed and under which
            // text.
            foreach (TX_Modulation_Type modType in Enum.GetValues(typeof(TX_Modulation_Type)))
            {
                System.Reflection.FieldInfo field = typeof(TX_Modulation_Type).GetField(modType.ToString());

                PRIME_Modulation_DataAttribute[] attributes = (PRIME_Modulation_DataAttribute[])field.GetCustomAttributes(typeof(PRIME_Modulation_DataAttribute), false);

                String description = Print.Enum(modType);
                bool displayAttribute = true;
                foreach (PRIME_Modulation_DataAttribute attribute in attributes)
                {
                    string type = attribute.Type;
                    // Only the attribute that last ran decides visibility, unless an earlier one
                    // matched and broke out of the loop. A value with no attributes is always
                    // listed.
                    displayAttribute = (!attribute.ROBO_Only || checkBox_Robo.Checked) && attribute.DeviceTypeValid("FLEX LITE");
                    // An empty attribute description keeps the text from Print.Enum. A non-empty
                    // one replaces it, even when that attribute's entry ends up hidden.
                    if (attribute.Description.Length > 0)
                    {
                        description = attribute.Description;
                    }

                    if (displayAttribute)
                    {
                        break;
                    }
                }

                if (displayAttribute)
                {
                    // The enum value is kept as the tag, and SetParameters casts it back when
                    // building the message.
                    ItemWithTag introItem = new ItemWithTag(description, (int)modType);
                    int index = comboBox_Modulation.Items.Add(introItem);
                }
            }

            // For example, if position 2 was selected and the rebuilt list has 2 entries, the
            // selection falls back to 0. On the first call nothing is selected, so -1 passes
            // through unchanged and the list starts empty of a selection.
            if (selectedIndex >= comboBox_Modulation.Items.Count)
            {
                selectedIndex = 0;
            }
            comboBox_Modulation.SelectedIndex = selectedIndex;
        }


        /// <summary>
        /// Used by UpdateData to marshal itself onto the UI thread with Invoke.
        /// </summary>
        private delegate void UpdateDataDelegate(iBaseMessage msg);

        /// <summary>
        /// Each time the form becomes visible, and on Refresh, a fresh read is started on a
        /// background thread.
        /// </summary>
        private void PRIME_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // VisibleChanged also fires when the form hides. The visibility check ignores that
            // case, and callers pass this dialog so the check can pass.
            Form form = sender as Form;
            if (form != null && form.Visible)
            {
                Thread thread = new Thread(new ThreadStart(delegate { UpdateDialog(); }));
                thread.Name = "Update PRIME PHY Parameters Thread";
                thread.IsBackground = true;
                thread.Start();
            }
        }

        /// <summary>
        /// This runs on a worker thread and blocks on the response. A timeout shows an error rather
        /// than updating the fields.
        /// </summary>
        private void UpdateDialog()
        {
            try
            {
                Request_PHY_Parameters msg = new Request_PHY_Parameters();
                BasicForm._sendQueue.QueueMessage(msg);

                // The reply is matched by the request's Id and the PHY_Parameters type. Only
                // MessageTimeOutException is caught here.
                iBaseMessage response = BasicForm.WaitForResponse(msg.Id, typeof(PHY_Parameters));
                UpdateData(response);
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }


        /// <summary>
        /// Any exception raised while applying the response is swallowed, which can leave the
        /// dialog partly updated.
        /// </summary>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                {
                    // Invoke is synchronous, so the worker thread waits until the UI thread has
                    // applied the reply. The return stops the worker from touching the controls
                    // itself.
                    Invoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                    return;
                }

                PHY_Parameters phyData = msg as PHY_Parameters;
                if (phyData != null)
                {
                    _TX_ROBO = SetCheck(checkBox_Robo, (uint)phyData.Flags, (uint)PHY_Flags.Enable_ROBO);
                    // This rebuild can change which list position each modulation occupies, so the
                    // modulation selection below must come after it.
                    checkBox_Robo_CheckedChanged(_TX_ROBO, null);
                    // The ROBO handler must run first because it rebuilds the modulation list.
                    // Selecting before the rebuild would be lost when the list is cleared. The
                    // snapshot values stored here are what TX_DataChanged and RX_DataChanged
                    // compare against.
                    _TX_Modulation = SetComboBox(comboBox_Modulation, (int)phyData.Modulation);
                    _FEC = SetCheck(checkBox_FEC, (uint)phyData.Flags, (uint)PHY_Flags.Enable_FEC);
                    _TransmitLevel = SetComboBox(comboBox_Level, (int)phyData.TransmitLevel);
                    // The transmit test control updates its own fields and snapshot from the same
                    // message.
                    TX_TestControl.UpdateData(phyData);

                    _RX_ROBO = SetCheck(checkBox_Receive_ROBO, (uint)phyData.Flags, (uint)PHY_RX_Flags.Enable_ROBO);
                    _RX_AGC = SetCheck(checkBox_AGC, (uint)phyData.Flags, (uint)PHY_Flags.Enable_AGC);
                    // This gain is set after the AGC box. Whatever gain
                    // checkBox_AGC_CheckedChanged chose while the AGC box was being set is
                    // therefore overwritten with the device's value.
                    _RX_GAIN = SetComboBox(comboBox_Gain, (int)phyData.GainValue);
                    RX_TestControl.UpdateData(phyData);

                    PHY_SystemParameters.UpdateData(phyData);
                    // This runs after the fields are filled, so it overrides whatever DataChanged
                    // set while the controls were being updated.
                    button_Apply.Enabled = TX_TestControl.NonContinuousTest();

                    // When the tones flag is clear, the boxes are zeroed and the group is
                    // disabled, but the stored indices are not touched here.
                    if ((phyData.Flags & PHY_Flags.Enable_Tones) == 0)
                    {
                        textBox_StartingIndex.Text = "0";
                        textBox_EndIndex.Text = "0";
                        groupBox_ChirpParameters.Enabled = false;
                    }
                    else
                    {
                        // This reads the same layout SetParameters writes: start index in bytes
                        // 0..1 and end index in bytes 2..3. ToInt16 is signed, so an index above
                        // 32767 written as a UInt16 comes back negative and will then compare as
                        // changed.
                        _StartingIndex = BitConverter.ToInt16(phyData.TX_ToneMask.ToneMaskArray.Data, 0);
                        _EndIndex = BitConverter.ToInt16(phyData.TX_ToneMask.ToneMaskArray.Data, 2);

                        textBox_StartingIndex.Text = _StartingIndex.ToString();
                        textBox_EndIndex.Text = _EndIndex.ToString();

                        // Tag 8 is the Tone pattern. Any other pattern clears both the boxes and
                        // the snapshot, so the indices read from the mask are discarded.
                        if (phyData.DataPatternTX == 8)
                        {
                            groupBox_ChirpParameters.Enabled = true;
                            textBox_StartingIndex.Enabled = true;
                            textBox_EndIndex.Enabled = true;
                        }
                        else
                        {
                            _StartingIndex = 0;
                            _EndIndex = 0;
                            textBox_StartingIndex.Text = "0";
                            textBox_EndIndex.Text = "0";
                            textBox_EndIndex.Enabled = false;
                            textBox_StartingIndex.Enabled = false;
                        }

                    }
                }
            }
            catch (Exception) { }
        }

        /// <summary>
        /// The else-if chain stops at the first difference, so later checks, including the test
        /// control's own DataChanged, run only when all earlier values match.
        /// </summary>
        private bool TX_DataChanged()
        {
            bool dataChanged = false;

            // A change to the tone start or end index counts as a transmit change, even when
            // transmit test mode is off.
            if (Chirp_DataChanged())
            {
                dataChanged = true;
            }
            else if (_TX_ROBO != checkBox_Robo.Checked)
            {
                dataChanged = true;
            }
            else if (_TX_Modulation != comboBox_Modulation.SelectedIndex)
            {
                dataChanged = true;
            }
            else if (_FEC != checkBox_FEC.Checked)
            {
                dataChanged = true;
            }
            else if (_TransmitLevel != comboBox_Level.SelectedIndex)
            {
                dataChanged = true;
            }
            else if (TX_TestControl.DataChanged())
            {
                dataChanged = true;
            }

            return dataChanged;
        }

        /// <summary>
        /// Mirrors TX_DataChanged for the receive side and ends with the receive test control's own
        /// comparison.
        /// </summary>
        private bool RX_DataChanged()
        {
            bool dataChanged = false;

            if (_RX_ROBO != checkBox_Receive_ROBO.Checked)
            {
                dataChanged = true;
            }
            else if (_RX_AGC != checkBox_AGC.Checked)
            {
                dataChanged = true;
            }
            else if (_RX_GAIN != comboBox_Gain.SelectedIndex)
            {
                dataChanged = true;
            }
            else if (RX_TestControl.DataChanged())
            {
                dataChanged = true;
            }

            return dataChanged;
        }

        /// <summary>
        /// For example, with "40" and "12" in the boxes and stored indices of 40 and 10, the start
        /// matches and the end differs, so this returns true.
        /// </summary>
        private bool Chirp_DataChanged()
        {
            bool dataChanged = false;

            // Non-numeric text is handled by ParseTextBox. The result is truncated to int before
            // it is compared with the stored indices.
            int startIndex = (int)ParseTextBox(textBox_StartingIndex);
            int endIndex = (int)ParseTextBox(textBox_EndIndex);
            
            if (startIndex != _StartingIndex)
            {
                dataChanged = true;
            }
            else if (endIndex != _EndIndex)
            {
                dataChanged = true;
            }

            return dataChanged;
        }

        private void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            // The gain list and its label are usable only while AGC is off.
            comboBox_Gain.Enabled = !checkBox_AGC.Checked;
            label_Gain.Enabled = !checkBox_AGC.Checked;
            if (checkBox_AGC.Checked)
            {
                // Setting the index raises SelectedIndexChanged on the gain list, which runs
                // DataChanged with the forced value.
                comboBox_Gain.SelectedIndex = 0;
            }
            else
            {
                comboBox_Gain.SelectedIndex = _RX_GAIN;
            }
        }
        private void comboBox_Modulation_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Any modulation other than the first entry forces FEC on and locks the check box.
            // Only the first entry lets the user turn FEC off.
            if (comboBox_Modulation.SelectedIndex != 0)
            {
                // Setting Checked raises CheckedChanged on the FEC box, so DataChanged sees the
                // forced value before the box is locked.
                checkBox_FEC.Checked = true;
                checkBox_FEC.Enabled = false;
            }
            else
            {
                checkBox_FEC.Enabled = true;
            }
        }

        /// <summary>
        /// Raised by the transmit test control when its modulation sweep setting changes.
        /// </summary>
        private void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While the transmit control sweeps modulations, modulation and FEC cannot be set by
            // hand.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
            checkBox_FEC.Enabled = !sweep_MCS_Status;
        }

        private void TX_TestModeChanged(bool txTestMode)
        {
            // Transmit and receive test modes are mutually exclusive, so enabling one clears the
            // other.
            if (txTestMode)
            {
                // This only clears the receive control's test mode. Tone boxes are enabled only
                // when the Tone pattern is already selected.
                RX_TestControl.TestMode = false;

                ItemWithTag comboBoxItem = TX_TestControl.comboBox_DataPattern.SelectedItem as ItemWithTag;

                if (comboBoxItem != null)
                {
                    int dataPattern = (int)comboBoxItem.Tag;

                    if (dataPattern == 8)
                    {
                        textBox_EndIndex.Enabled = true;
                        textBox_StartingIndex.Enabled = true;
                    }
                }

            }
            else
            {
                // Leaving transmit test mode zeroes both the boxes and the stored snapshot, so the
                // tone indices do not register as a change.
                textBox_EndIndex.Text = "0";
                textBox_StartingIndex.Text = "0";
                _StartingIndex = 0;
                _EndIndex = 0;
                textBox_EndIndex.Enabled = false;
                textBox_StartingIndex.Enabled = false;
            }

        }

        /// <summary>
        /// The mirror of TX_TestModeChanged. It only clears transmit test mode and leaves the tone
        /// boxes and their snapshot as they are.
        /// </summary>
        private void RX_TestModeChanged(bool rxTestMode)
        {
            if (rxTestMode)
            {
                TX_TestControl.TestMode = false;
            }
        }
	}
}
