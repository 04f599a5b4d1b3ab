/*
 * Shows the P1901.2 PHY transmit and receive settings of the connected device, lets the user edit
 * them, and writes the changed groups back. Showing the dialog or pressing Refresh starts a
 * background thread that sends four Get_Info requests one after another and marshals each reply to
 * UpdateData on the UI thread. UpdateData fills the controls and stores each device value both in
 * a private field and in the control's Tag, and that Tag is the baseline GroupDataChanged compares
 * against to enable Apply. SetParameters sends only the groups that differ, waits for a
 * Status_Reply to each, then re-reads the device. Tone mask choices come from
 * AvailableToneMask.xml, filtered by version, build mode and band, with a built-in Cenelec list as
 * fallback.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Windows.Forms;
using System.Xml;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts
{
    public class P1901_PHY_Parameters_Dialog : ApplicationForm
    {
        #region Windows Designer Code
        /// <summary>
        /// Designer-owned container; Dispose releases it together with the form.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.GroupBox groupBox_Transmit;
        private System.Windows.Forms.GroupBox groupBox_ReceiveParameters;
        private System.Windows.Forms.ComboBox comboBox_TX_Mask;
        private System.Windows.Forms.Label label_Mask;
        private System.Windows.Forms.ComboBox comboBox_Level;
        private System.Windows.Forms.Label label_Level;
        private System.Windows.Forms.Label label_Modulation;
        private System.Windows.Forms.ComboBox comboBox_Modulation;
        private System.Windows.Forms.ComboBox comboBox_RX_Mask;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboBox_GainValue;
        private System.Windows.Forms.Label label_GainValue;
        private System.Windows.Forms.CheckBox checkBox_AGC;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_OK;
        /// <summary>
        /// The two test-parameter user controls expose TestMode, their data pattern combo boxes and
        /// DataChanged(). The constructor subscribes to their events, so test-mode changes here
        /// drive which parameter controls are locked.
        /// </summary>
        private TX_TestParametersControl TX_TestControl;
        private RX_TestParametersControl RX_TestControl;
        private CheckBox checkBox_TX_CoherentModulation;
        private CheckBox checkBox_TMR;
        private CheckBox checkBox_RX_CoherentModulation;
        private ComboBox comboBox_TX_Band;
        private Label label_TX_Band;
        private ComboBox comboBox_RX_Band;
        private Label label_RX_BAND;

        /// <summary>
        ///     Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Standard dispose pattern: the container is released only on an explicit Dispose, not
            // when called with disposing false.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(P1901_PHY_Parameters_Dialog));
            groupBox_Transmit = new GroupBox();
            comboBox_TX_Band = new ComboBox();
            label_TX_Band = new Label();
            checkBox_TX_CoherentModulation = new CheckBox();
            checkBox_TMR = new CheckBox();
            comboBox_TX_Mask = new ComboBox();
            label_Mask = new Label();
            comboBox_Level = new ComboBox();
            label_Level = new Label();
            label_Modulation = new Label();
            comboBox_Modulation = new ComboBox();
            groupBox_ReceiveParameters = new GroupBox();
            comboBox_RX_Band = new ComboBox();
            label_RX_BAND = new Label();
            checkBox_RX_CoherentModulation = new CheckBox();
            comboBox_RX_Mask = new ComboBox();
            label1 = new Label();
            comboBox_GainValue = new ComboBox();
            label_GainValue = new Label();
            checkBox_AGC = new CheckBox();
            button_Cancel = new Button();
            button_Refresh = new Button();
            button_Apply = new Button();
            button_OK = new Button();
            RX_TestControl = new RX_TestParametersControl();
            TX_TestControl = new TX_TestParametersControl();
            groupBox_Transmit.SuspendLayout();
            groupBox_ReceiveParameters.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox_Transmit
            // 
            groupBox_Transmit.Controls.Add(comboBox_TX_Band);
            groupBox_Transmit.Controls.Add(label_TX_Band);
            groupBox_Transmit.Controls.Add(checkBox_TX_CoherentModulation);
            groupBox_Transmit.Controls.Add(checkBox_TMR);
            groupBox_Transmit.Controls.Add(comboBox_TX_Mask);
            groupBox_Transmit.Controls.Add(label_Mask);
            groupBox_Transmit.Controls.Add(comboBox_Level);
            groupBox_Transmit.Controls.Add(label_Level);
            groupBox_Transmit.Controls.Add(label_Modulation);
            groupBox_Transmit.Controls.Add(comboBox_Modulation);
            groupBox_Transmit.Location = new System.Drawing.Point(13, 13);
            groupBox_Transmit.Name = "groupBox_Transmit";
            groupBox_Transmit.Size = new System.Drawing.Size(331, 100);
            groupBox_Transmit.TabIndex = 0;
            groupBox_Transmit.TabStop = false;
            groupBox_Transmit.Text = "Transmit PHY Parameters";
            // 
            // comboBox_TX_Band
            // 
            comboBox_TX_Band.FormattingEnabled = true;
            comboBox_TX_Band.Items.AddRange(new object[] {
            "Cenelec",
            "FCC"});
            comboBox_TX_Band.Location = new System.Drawing.Point(54, 67);
            comboBox_TX_Band.Name = "comboBox_TX_Band";
            comboBox_TX_Band.Size = new System.Drawing.Size(100, 21);
            comboBox_TX_Band.TabIndex = 10;
            comboBox_TX_Band.SelectedIndexChanged += comboBox_Band_SelectedIndexChanged;
            // 
            // label_TX_Band
            // 
            label_TX_Band.AutoSize = true;
            label_TX_Band.Location = new System.Drawing.Point(15, 70);
            label_TX_Band.Name = "label_TX_Band";
            label_TX_Band.Size = new System.Drawing.Size(32, 13);
            label_TX_Band.TabIndex = 9;
            label_TX_Band.Text = "Band";
            // 
            // checkBox_TX_CoherentModulation
            // 
            checkBox_TX_CoherentModulation.AutoSize = true;
            checkBox_TX_CoherentModulation.Location = new System.Drawing.Point(196, 43);
            checkBox_TX_CoherentModulation.Name = "checkBox_TX_CoherentModulation";
            checkBox_TX_CoherentModulation.RightToLeft = RightToLeft.Yes;
            checkBox_TX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            checkBox_TX_CoherentModulation.TabIndex = 8;
            checkBox_TX_CoherentModulation.Text = "Coherent Modulation";
            checkBox_TX_CoherentModulation.UseVisualStyleBackColor = true;
            checkBox_TX_CoherentModulation.CheckedChanged += checkBox_TX_CoherentModulation_CheckedChanged;
            // 
            // checkBox_TMR
            // 
            checkBox_TMR.AutoSize = true;
            checkBox_TMR.Location = new System.Drawing.Point(270, 18);
            checkBox_TMR.Name = "checkBox_TMR";
            checkBox_TMR.RightToLeft = RightToLeft.Yes;
            checkBox_TMR.Size = new System.Drawing.Size(50, 17);
            checkBox_TMR.TabIndex = 7;
            checkBox_TMR.Text = "TMR";
            checkBox_TMR.UseVisualStyleBackColor = true;
            // 
            // comboBox_TX_Mask
            // 
            comboBox_TX_Mask.FormattingEnabled = true;
            comboBox_TX_Mask.Location = new System.Drawing.Point(196, 67);
            comboBox_TX_Mask.Name = "comboBox_TX_Mask";
            comboBox_TX_Mask.Size = new System.Drawing.Size(124, 21);
            comboBox_TX_Mask.TabIndex = 2;
            // 
            // label_Mask
            // 
            label_Mask.AutoSize = true;
            label_Mask.Location = new System.Drawing.Point(162, 70);
            label_Mask.Name = "label_Mask";
            label_Mask.Size = new System.Drawing.Size(33, 13);
            label_Mask.TabIndex = 6;
            label_Mask.Text = "Mask";
            // 
            // comboBox_Level
            // 
            comboBox_Level.FormattingEnabled = true;
            comboBox_Level.Location = new System.Drawing.Point(81, 41);
            comboBox_Level.Name = "comboBox_Level";
            comboBox_Level.Size = new System.Drawing.Size(73, 21);
            comboBox_Level.TabIndex = 1;
            // 
            // label_Level
            // 
            label_Level.AutoSize = true;
            label_Level.Location = new System.Drawing.Point(15, 46);
            label_Level.Name = "label_Level";
            label_Level.Size = new System.Drawing.Size(33, 13);
            label_Level.TabIndex = 4;
            label_Level.Text = "Level";
            // 
            // label_Modulation
            // 
            label_Modulation.AutoSize = true;
            label_Modulation.Location = new System.Drawing.Point(15, 20);
            label_Modulation.Name = "label_Modulation";
            label_Modulation.Size = new System.Drawing.Size(59, 13);
            label_Modulation.TabIndex = 2;
            label_Modulation.Text = "Modulation";
            // 
            // comboBox_Modulation
            // 
            comboBox_Modulation.FormattingEnabled = true;
            comboBox_Modulation.Location = new System.Drawing.Point(81, 16);
            comboBox_Modulation.Name = "comboBox_Modulation";
            comboBox_Modulation.Size = new System.Drawing.Size(73, 21);
            comboBox_Modulation.TabIndex = 0;
            comboBox_Modulation.SelectedIndexChanged += comboBox_Modulation_SelectedIndexChanged;
            // 
            // groupBox_ReceiveParameters
            // 
            groupBox_ReceiveParameters.Controls.Add(comboBox_RX_Band);
            groupBox_ReceiveParameters.Controls.Add(label_RX_BAND);
            groupBox_ReceiveParameters.Controls.Add(checkBox_RX_CoherentModulation);
            groupBox_ReceiveParameters.Controls.Add(comboBox_RX_Mask);
            groupBox_ReceiveParameters.Controls.Add(label1);
            groupBox_ReceiveParameters.Controls.Add(comboBox_GainValue);
            groupBox_ReceiveParameters.Controls.Add(label_GainValue);
            groupBox_ReceiveParameters.Controls.Add(checkBox_AGC);
            groupBox_ReceiveParameters.Location = new System.Drawing.Point(13, 315);
            groupBox_ReceiveParameters.Name = "groupBox_ReceiveParameters";
            groupBox_ReceiveParameters.Size = new System.Drawing.Size(331, 80);
            groupBox_ReceiveParameters.TabIndex = 2;
            groupBox_ReceiveParameters.TabStop = false;
            groupBox_ReceiveParameters.Text = "Receive PHY Parameters";
            // 
            // comboBox_RX_Band
            // 
            comboBox_RX_Band.FormattingEnabled = true;
            comboBox_RX_Band.Items.AddRange(new object[] {
            "Cenelec",
            "FCC"});
            comboBox_RX_Band.Location = new System.Drawing.Point(48, 44);
            comboBox_RX_Band.Name = "comboBox_RX_Band";
            comboBox_RX_Band.Size = new System.Drawing.Size(100, 21);
            comboBox_RX_Band.TabIndex = 14;
            comboBox_RX_Band.SelectedIndexChanged += comboBox_Band_SelectedIndexChanged;
            // 
            // label_RX_BAND
            // 
            label_RX_BAND.AutoSize = true;
            label_RX_BAND.Location = new System.Drawing.Point(8, 47);
            label_RX_BAND.Name = "label_RX_BAND";
            label_RX_BAND.Size = new System.Drawing.Size(32, 13);
            label_RX_BAND.TabIndex = 13;
            label_RX_BAND.Text = "Band";
            // 
            // checkBox_RX_CoherentModulation
            // 
            checkBox_RX_CoherentModulation.AutoSize = true;
            checkBox_RX_CoherentModulation.Location = new System.Drawing.Point(65, 19);
            checkBox_RX_CoherentModulation.Name = "checkBox_RX_CoherentModulation";
            checkBox_RX_CoherentModulation.Size = new System.Drawing.Size(124, 17);
            checkBox_RX_CoherentModulation.TabIndex = 12;
            checkBox_RX_CoherentModulation.Text = "Coherent Modulation";
            checkBox_RX_CoherentModulation.UseVisualStyleBackColor = true;
            checkBox_RX_CoherentModulation.CheckedChanged += checkBox_RX_CoherentModulation_CheckedChanged;
            // 
            // comboBox_RX_Mask
            // 
            comboBox_RX_Mask.FormattingEnabled = true;
            comboBox_RX_Mask.Location = new System.Drawing.Point(196, 44);
            comboBox_RX_Mask.Name = "comboBox_RX_Mask";
            comboBox_RX_Mask.Size = new System.Drawing.Size(122, 21);
            comboBox_RX_Mask.TabIndex = 11;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(162, 48);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(33, 13);
            label1.TabIndex = 10;
            label1.Text = "Mask";
            // 
            // comboBox_GainValue
            // 
            comboBox_GainValue.Enabled = false;
            comboBox_GainValue.FormattingEnabled = true;
            comboBox_GainValue.Items.AddRange(new object[] {
            "0",
            "1",
            "2",
            "3",
            "4",
            "5",
            "6",
            "7"});
            comboBox_GainValue.Location = new System.Drawing.Point(248, 17);
            comboBox_GainValue.Name = "comboBox_GainValue";
            comboBox_GainValue.Size = new System.Drawing.Size(70, 21);
            comboBox_GainValue.TabIndex = 2;
            // 
            // label_GainValue
            // 
            label_GainValue.AutoSize = true;
            label_GainValue.Location = new System.Drawing.Point(186, 21);
            label_GainValue.Name = "label_GainValue";
            label_GainValue.Size = new System.Drawing.Size(59, 13);
            label_GainValue.TabIndex = 1;
            label_GainValue.Text = "Gain Value";
            // 
            // checkBox_AGC
            // 
            checkBox_AGC.AutoSize = true;
            checkBox_AGC.Location = new System.Drawing.Point(12, 19);
            checkBox_AGC.Name = "checkBox_AGC";
            checkBox_AGC.Size = new System.Drawing.Size(48, 17);
            checkBox_AGC.TabIndex = 0;
            checkBox_AGC.Text = "AGC";
            checkBox_AGC.UseVisualStyleBackColor = true;
            // 
            // button_Cancel
            // 
            button_Cancel.Location = new System.Drawing.Point(268, 496);
            button_Cancel.Name = "button_Cancel";
            button_Cancel.Size = new System.Drawing.Size(75, 23);
            button_Cancel.TabIndex = 7;
            button_Cancel.Text = "Cancel";
            button_Cancel.UseVisualStyleBackColor = true;
            button_Cancel.Click += button_Cancel_Click;
            // 
            // button_Refresh
            // 
            button_Refresh.Location = new System.Drawing.Point(183, 496);
            button_Refresh.Name = "button_Refresh";
            button_Refresh.Size = new System.Drawing.Size(75, 23);
            button_Refresh.TabIndex = 6;
            button_Refresh.Text = "Refresh";
            button_Refresh.UseVisualStyleBackColor = true;
            button_Refresh.Click += button_Refresh_Click;
            // 
            // button_Apply
            // 
            button_Apply.Enabled = false;
            button_Apply.Location = new System.Drawing.Point(98, 496);
            button_Apply.Name = "button_Apply";
            button_Apply.Size = new System.Drawing.Size(75, 23);
            button_Apply.TabIndex = 5;
            button_Apply.Text = "Apply";
            button_Apply.UseVisualStyleBackColor = true;
            button_Apply.Click += button_Apply_Click;
            // 
            // button_OK
            // 
            button_OK.Location = new System.Drawing.Point(13, 496);
            button_OK.Name = "button_OK";
            button_OK.Size = new System.Drawing.Size(75, 23);
            button_OK.TabIndex = 4;
            button_OK.Text = "OK";
            button_OK.UseVisualStyleBackColor = true;
            button_OK.Click += button_OK_Click;
            // 
            // RX_TestControl
            // 
            RX_TestControl.BackColor = System.Drawing.Color.White;
            RX_TestControl.Location = new System.Drawing.Point(10, 397);
            RX_TestControl.Name = "RX_TestControl";
            RX_TestControl.Size = new System.Drawing.Size(338, 91);
            RX_TestControl.TabIndex = 3;
            RX_TestControl.TestMode = false;
            // 
            // TX_TestControl
            // 
            TX_TestControl._applicationForm = this;
            TX_TestControl.BackColor = System.Drawing.Color.White;
            TX_TestControl.Location = new System.Drawing.Point(10, 116);
            TX_TestControl.Name = "TX_TestControl";
            TX_TestControl.Size = new System.Drawing.Size(339, 196);
            TX_TestControl.TabIndex = 1;
            TX_TestControl.TestMode = false;
            // 
            // P1901_PHY_Parameters_Dialog
            // 
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = System.Drawing.Color.White;
            ClientSize = new System.Drawing.Size(357, 531);
            Controls.Add(RX_TestControl);
            Controls.Add(TX_TestControl);
            Controls.Add(button_Cancel);
            Controls.Add(button_Refresh);
            Controls.Add(button_Apply);
            Controls.Add(button_OK);
            Controls.Add(groupBox_ReceiveParameters);
            Controls.Add(groupBox_Transmit);
            Icon = (System.Drawing.Icon)resources.GetObject("$this.Icon");
            Name = "P1901_PHY_Parameters_Dialog";
            Text = "P1901.2 PHY Parameters";
            groupBox_Transmit.ResumeLayout(false);
            groupBox_Transmit.PerformLayout();
            groupBox_ReceiveParameters.ResumeLayout(false);
            groupBox_ReceiveParameters.PerformLayout();
            ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Pairs a display name with a 14-byte ToneMask and the tone map text shown in the TX test
        /// control. Instances fill both mask combo boxes, SetComboBox finds them by their bytes and
        /// SelectToneMask finds them by their name.
        /// </summary>
        class LocalToneMask
        {
            public string Name { get; set; }
            public ToneMask Mask { get; set; }
            public string ToneMap { get; set; }

            /// <summary>
            /// Builds a mask from 14 positional bytes, so argument x00 lands in Data[0] and x13 in
            /// Data[13]; used for the built-in fallback list in SetToneMaskList.
            /// </summary>
            public LocalToneMask(string name,
                byte x00, byte x01, byte x02, byte x03, byte x04, byte x05, byte x06,
                byte x07, byte x08, byte x09, byte x10, byte x11, byte x12, byte x13,
                string toneMap)
            {
                Name = name;
                ToneMap = toneMap;
                Mask = new ToneMask();
                Mask.ToneMaskArray.Data[0] = x00;
                Mask.ToneMaskArray.Data[1] = x01;
                Mask.ToneMaskArray.Data[2] = x02;
                Mask.ToneMaskArray.Data[3] = x03;
                Mask.ToneMaskArray.Data[4] = x04;
                Mask.ToneMaskArray.Data[5] = x05;
                Mask.ToneMaskArray.Data[6] = x06;
                Mask.ToneMaskArray.Data[7] = x07;
                Mask.ToneMaskArray.Data[8] = x08;
                Mask.ToneMaskArray.Data[9] = x09;
                Mask.ToneMaskArray.Data[10] = x10;
                Mask.ToneMaskArray.Data[11] = x11;
                Mask.ToneMaskArray.Data[12] = x12;
                Mask.ToneMaskArray.Data[13] = x13;
            }

            /// <summary>
            /// Mask stays null unless the array holds exactly 14 bytes. SetToneMaskList always
            /// creates its array as new ByteArray(14) before calling this.
            /// </summary>
            public LocalToneMask(string name, ByteArray byteArray, string toneMap)
            {
                Name = name;
                ToneMap = toneMap;
                Mask = null;

                if (byteArray.Length == 14)
                {
                    Mask = new ToneMask(byteArray);
                }
            }

            public LocalToneMask(XmlNode node)
            {
            }

            /// <summary>
            /// Combo boxes display this value, and SelectToneMask matches its search text against
            /// it.
            /// </summary>
            public override string ToString()
            {
                return Name;
            }
        }

        /// <summary>
        /// Parsed command-line arguments; the "coh" switch decides whether the coherent modulation
        /// check boxes are visible for modulations other than ROBO and BPSK.
        /// </summary>
        private ApplicationSuiteLibrary.CommandLineArguments _CLA  = new ApplicationSuiteLibrary.CommandLineArguments();

        public P1901_PHY_Parameters_Dialog()
        {
            _Version = "1.0.1.0";
            // Must come first, because every later step touches controls that InitializeComponent
            // creates.
            InitializeComponent();

            // The item index equals tag minus one. The data pattern handlers test SelectedIndex,
            // so "G3 IOT TC1" must stay at index 2 through "TC5" at index 6. Reordering these
            // items changes which preset each index applies.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", 1));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // Same order as the TX list, so a given index selects the same preset in
            // RX_ComboBox_DataPattern_SelectedIndexChanged.
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", 1));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", 2));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC1", 3));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC2", 4));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC3", 5));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC4", 6));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("G3 IOT TC5", 7));

            // Zero-crossing transmit is shown and on by default, with a delay of 0.
            TX_TestControl.checkBox_ZeroCrossing.Visible = true;
            TX_TestControl.checkBox_ZeroCrossing.Checked = true;
            TX_TestControl.label_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Visible = true;
            TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";

            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            // Sets the starting visibility only; comboBox_Modulation_SelectedIndexChanged
            // re-evaluates it whenever the modulation changes.
            if (_CLA.Exists("coh"))
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                checkBox_TX_CoherentModulation.Visible = false;
                checkBox_RX_CoherentModulation.Visible = false;
            }

            //add version in main title
            Text += string.Format(" - {1} - {0}", BasicForm._currentSerialPort.PortName, _Version); 

            comboBox_TX_Band.Enabled = true;
            comboBox_RX_Band.Enabled = true;
            label_TX_Band.Enabled = true;
            label_RX_BAND.Enabled = true;
            // Starting in Cenelec mode means SetToneMaskList leaves out masks whose names contain
            // "fcc".
            Cenelec_FCC_Band = false;
            // These assignments fire comboBox_Band_SelectedIndexChanged, which mirrors the index
            // to the other band box and rebuilds the mask lists. DataChanged and the mask handlers
            // are not attached yet, so no change tracking or tone map update runs here.
            comboBox_RX_Band.SelectedIndex = 0;
            comboBox_TX_Band.SelectedIndex = 0;

            // Builds the Cenelec mask lists explicitly, so both mask boxes hold entries before any
            // device data arrives.
            SetToneMaskList("cenelec");

            // Each item's Tag holds the boxed P19012_Modulation value that SetParameters and the
            // modulation handler cast back. SelectedIndex stays -1 here, so the modulation handler
            // does not run yet.
            AddComboItems(comboBox_Modulation, typeof(PLC_Host_Message_Library.P19012_Modulation));

            // Items 0 through 32 sit at the index equal to their value. SetParameters relies on
            // this and sends SelectedIndex as TransmitLevel; for example, index 12 is sent as
            // level 12.
            for (int i = 0; i <= 32; i++)
            {
                comboBox_Level.Items.Add(i);
            }

            // Only the direct children of GroupBox controls on the form get DataChanged attached.
            // The test controls report their edits through DataChangedEvent, which is subscribed
            // below.
            foreach (Control componentGroup in Controls)
            {
                if (componentGroup is GroupBox)
                {
                    foreach (Control component in componentGroup.Controls)
                    {
                        if (component is TextBox)
                        {
                            TextBox textBox = component as TextBox;
                            textBox.TextChanged += DataChanged;
                            ValidateNumericTextBox(textBox, true);
                        }
                        else if (component is ComboBox)
                        {
                            ComboBox cb = component as ComboBox;
                            cb.SelectedIndexChanged += DataChanged;
                        }
                        else if (component is CheckBox)
                        {
                            CheckBox cb = component as CheckBox;
                            cb.CheckedChanged += DataChanged;
                        }
                    }
                }
            }

            // Attached after the lists are filled, so building the lists in the constructor did
            // not overwrite the tone map text. From here on, the handler keeps the TX and RX mask
            // selections on the same index.
            comboBox_TX_Mask.SelectedIndexChanged += comboBox_Mask_SelectedIndexChanged;
            comboBox_RX_Mask.SelectedIndexChanged += comboBox_Mask_SelectedIndexChanged;

            TX_TestControl.TX_TestModeChanged += this.TX_TestModeChanged;
            TX_TestControl.Sweep_MCS_Changed += this.Sweep_MCS_Changed;
            TX_TestControl.DataChangedEvent += DataChanged;
            TX_TestControl.comboBox_DataPattern.SelectedIndexChanged += TX_ComboBox_DataPattern_SelectedIndexChanged;
            RX_TestControl.comboBox_Receive_Data_Pattern.SelectedIndexChanged += RX_ComboBox_DataPattern_SelectedIndexChanged;
            RX_TestControl.RX_TestModeChanged += this.RX_TestModeChanged;
            RX_TestControl.DataChangedEvent += DataChanged;
            checkBox_AGC.CheckedChanged += checkBox_AGC_CheckedChanged;
            // Each time the dialog becomes visible, the device values are read again.
            VisibleChanged += G3_PHY_Parameters_Dialog_VisibleChanged;
        }

        /// <summary>
        /// Rebuilds both mask combo boxes for the given band, using entries in
        /// AvailableToneMask.xml that pass every filter. A node passes if it has no version pair or
        /// its start_version meets the device threshold. Its mode must suit the build type, and its
        /// band element must equal the requested band, compared in lower case. File, IO and XML
        /// errors replace the whole list with five built-in Cenelec masks. Both boxes end up on
        /// index 0.
        /// </summary>
        private void SetToneMaskList(string band)
        {
            int saveIndex = comboBox_TX_Mask.SelectedIndex;
            if (saveIndex < 0)
                saveIndex = 0;

            LocalToneMask[] maskList = null;
            List<LocalToneMask> listMaskList = new List<LocalToneMask>();
            XmlDocument doc = new XmlDocument();
            // With no resolver, external entities or DTDs that the file refers to are not fetched
            // while it loads.
            doc.XmlResolver = null;
            try
            {
                // The relative name is resolved against the process working directory. A missing
                // file raises an IOException, which leads to the fallback list.
                doc.Load("AvailableToneMask.xml");
                XmlNodeList nodes = doc.SelectNodes("//tonemask");
                for (int i = 0; i < nodes.Count; i++)
                {
                    XmlNode node = nodes[i];

                    bool match = false;
                    XmlNode startVersion = node.SelectSingleNode("start_version");
                    XmlNode endVersion = node.SelectSingleNode("end_version");
                    // A node missing either start_version or end_version is accepted whatever its
                    // start value.
                    if (startVersion == null || endVersion == null)
                    {
                        match = true;
                    }
                    else
                    {
                        uint start = ParseString(startVersion.InnerText);
                        uint end = ParseString(endVersion.InnerText);
                        if (start >= 0x05000000)        // Match for device version 5.0 or above
                        {
                            match = true;
                        }
                    }

                    if (match)
                    {
                        // The mode filter works as follows. "all" passes in any build, "debug"
                        // passes only in debug builds and "release" only in release builds. The
                        // value is lower-cased first, so "Debug" also counts.
                        match = false;
                        XmlNode modeNode = node.SelectSingleNode("mode");
                        if (modeNode != null)
                        {
                            string mode = modeNode.InnerText.ToLower();
                            if (mode.CompareTo("all") == 0)
                                match = true;
                            else if (System_GUI.Basic.IsDebugBuild && mode.CompareTo("debug") == 0)
                                match = true;
                            else if (!System_GUI.Basic.IsDebugBuild && mode.CompareTo("release") == 0)
                                match = true;
                        }
                        else if (modeNode == null && System_GUI.Basic.IsDebugBuild)
                        {
                            // A node with no mode element is shown only in debug builds.
                            match = true;
                        }
                    }
                    if (match)
                    {
                        match = false;
                        XmlNode bandNode = node.SelectSingleNode("band");
                        // A node without a band element counts as Cenelec. For example, a band
                        // element of "FCC" becomes "fcc" and passes only when the caller asked for
                        // "fcc".
                        string nodeBand = "cenelec";
                        if (bandNode != null)
                        {
                            nodeBand = bandNode.InnerText.ToLower();
                        }
                        if (band.ToLower().CompareTo(nodeBand) == 0)
                            match = true;
                    }

                    if (match)
                    {
                        string name = node.SelectSingleNode("name").InnerText;
                        if (name == null || name.Length == 0)
                        {
                            throw new System.Xml.XmlException("Bad tone mask name in AvailableToneMask.xml");
                        }

                        // Check to see if FCC mask is required
                        if (!Cenelec_FCC_Band && name.ToLower().Contains("fcc"))
                            continue;

                        // The comma-separated mask text must split into exactly 14 values; any
                        // other count is rejected with an XmlException, which switches to the
                        // fallback list.
                        ByteArray mask = new ByteArray(14);
                        string toneString = node.SelectSingleNode("mask").InnerText;

                        string[] byteArray = toneString.Split(new char[] { ',' });
                        if (byteArray.Length != 14)
                        {
                            throw new System.Xml.XmlException("Bad tone mask in AvailableToneMask.xml: " + Name);
                        }

                        // An empty map text also raises an XmlException and therefore falls back
                        // to the built-in list.
                        string map = node.SelectSingleNode("map").InnerText;
                        if (map == null || map.Length == 0)
                        {
                            throw new System.Xml.XmlException("Bad tone mask Map in AvailableToneMask.xml: " + Name);
                        }

                        for (int j = 0; j < byteArray.Length; j++)
                        {
                            // Whatever ParseString returns is cast to byte, which keeps only its
                            // low eight bits.
                            mask.Data[j] = (byte)ParseString(byteArray[j]);
                        }
                        listMaskList.Add(new LocalToneMask(name, mask, map));
                    }
                }
                maskList = listMaskList.ToArray();
            }
            catch (Exception ex)
            {
                // Only XML, IO and access errors switch to the fallback list; any other exception
                // propagates to the caller.
                if (!(ex is System.Xml.XmlException || ex is System.IO.IOException || ex is UnauthorizedAccessException))
                {
                    throw;
                }
                // The fallback list does not depend on the band argument or on Cenelec_FCC_Band,
                // so it holds the same Cenelec entries even when FCC was requested.
                maskList = new LocalToneMask[]
                {
                    new LocalToneMask("Cenelec A 36", 0x17,0x24,0xff,0xff,0xff,0xff,0x0f,0,0,0,0,0,0,0, "0x0000003F"),
                    new LocalToneMask("Cenelec A 25", 0x17,0x24,0xff,0xff,0x00,0xf8,0x0f,0,0,0,0,0,0,0, "0x0000003F"),
                    new LocalToneMask("Cenelec B",    0x3F,0x10,0xff,0xff,0x00,0x00,0x00,0,0,0,0,0,0,0, "0x00000007"),
                    new LocalToneMask("Cenelec BC",   0x3F,0x1A,0xff,0xff,0xff,0x03,0x00,0,0,0,0,0,0,0, "0x0000001F"),
                    new LocalToneMask("Cenelec BCD",  0x3F,0x20,0xff,0xff,0xff,0xff,0x00,0,0,0,0,0,0,0, "0x0000003F"),
                };
            }

            // Both boxes receive the same array in the same order. The mask handler and
            // SelectToneMask depend on equal indices in the two lists, since they copy an index
            // from one box to the other.
            comboBox_TX_Mask.Items.Clear();
            comboBox_RX_Mask.Items.Clear();
            comboBox_TX_Mask.Items.AddRange(maskList);
            comboBox_RX_Mask.Items.AddRange(maskList);
            // Once the constructor has attached the mask handler, these assignments also run it,
            // which can rewrite the TX tone map text.
            comboBox_TX_Mask.SelectedIndex = 0;
            comboBox_RX_Mask.SelectedIndex = 0;
        }

        /// <summary>
        /// Applies the TX data pattern presets. Outside test mode, only the TX band and mask boxes
        /// are re-enabled. In test mode, indices 2 to 6 force the Cenelec band, a fixed mask and
        /// modulation, a PPDU length, an inter-PPDU time of 10 and a tone map text, then lock those
        /// fields. For example, index 4 selects the "A 36" mask, BPSK and a PPDU length of 73. Any
        /// other index unlocks the parameter boxes.
        /// </summary>
        private void TX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            int selectedIndex = cb.SelectedIndex;
            if (TX_TestControl.TestMode == false)
            {
                comboBox_TX_Band.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
            }
            else if (selectedIndex == 2) // ROBO, A 36
            {
                // Band goes back to index 0 (Cenelec) first; the shared band handler rebuilds
                // the mask lists, and SelectToneMask then chooses from the new list.
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                // The preset values are written and locked so that the user cannot change them
                // while this preset is active.
                TX_TestControl.textBox_PPDU_Length.Text = "48";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x00000035";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 3) // ROBO, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "133";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 4) // BPSK, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("bpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "73";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003A";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 5) // QPSK, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("qpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "37";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000001F";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else if (TX_TestControl.comboBox_DataPattern.SelectedIndex == 6) // 8PSK, A 25
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 25");
                SelectModulation("8psk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
                TX_TestControl.textBox_PPDU_Length.Text = "37";
                TX_TestControl.textBox_PPDU_Length.Enabled = false;
                TX_TestControl.textBox_Inter_PPDU_Time.Text = "10";
                TX_TestControl.textBox_ToneMap.Text = "0x0000003D";
                TX_TestControl.textBox_ToneMap.Enabled = false;
            }
            else
            {
                // This is the non-preset case in test mode or any pattern outside 2 to 6. Band,
                // mask and modulation become editable again.
                comboBox_TX_Band.Enabled    = true;
                comboBox_RX_Band.Enabled    = true;    
                comboBox_TX_Mask.Enabled    = true;
                comboBox_RX_Mask.Enabled    = true;
                comboBox_Modulation.Enabled = true;

                // PPDU length and tone map stay editable only while TX test mode is on.
                if (TX_TestControl.TestMode == true)
                {
                    TX_TestControl.textBox_PPDU_Length.Enabled = true;
                    TX_TestControl.textBox_ToneMap.Enabled = true;
                }
                else
                {
                    TX_TestControl.textBox_PPDU_Length.Enabled = false;
                    TX_TestControl.textBox_ToneMap.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Applies the RX data pattern presets. Outside RX test mode, the RX band and mask stay
        /// locked if an active TX preset (TX test mode with index 2 to 6) has locked them, and are
        /// re-enabled otherwise. In RX test mode, indices 2 to 6 force the same band, mask and
        /// modulation as the TX presets but leave the test text boxes alone.
        /// </summary>
        private void RX_ComboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            int selectedIndex = cb.SelectedIndex;
            if (RX_TestControl.TestMode == false)
            {
                // Without this check, leaving RX test mode would unlock the RX band and mask even
                // though the TX preset still needs them fixed.
                if (TX_TestControl.TestMode && (TX_TestControl.comboBox_DataPattern.SelectedIndex >= 2 && TX_TestControl.comboBox_DataPattern.SelectedIndex <= 6))
                {
                    comboBox_RX_Band.Enabled = false;
                    comboBox_RX_Mask.Enabled = false;
                }
                else
                {
                    comboBox_RX_Band.Enabled = true;
                    comboBox_RX_Mask.Enabled = true;
                }
            }
            else if (selectedIndex == 2) // ROBO, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 3) // ROBO, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("robo");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 4) // BPSK, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("bpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 5) // QPSK, A 36
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 36");
                SelectModulation("qpsk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else if (selectedIndex == 6) // 8PSK, A 25
            {
                comboBox_TX_Band.SelectedIndex = 0;
                SelectToneMask("A 25");
                SelectModulation("8psk");
                comboBox_TX_Band.Enabled = false;
                comboBox_RX_Band.Enabled = false;
            }
            else
            {
                comboBox_RX_Band.Enabled = true;
                comboBox_TX_Band.Enabled = true;
                comboBox_RX_Mask.Enabled = true;
                comboBox_TX_Mask.Enabled = true;
            }
        }


        /// <summary>
        /// Selects the first mask whose display name contains the given text, ignoring case. For
        /// example, "A 36" matches "Cenelec A 36". The same index is set in the RX box, which
        /// relies on the two lists being identical, and both boxes are disabled. If nothing
        /// matches, the selection and enabled state stay as they were.
        /// </summary>
        void SelectToneMask(string mask)
        {
            for (int i = 0; i < comboBox_TX_Mask.Items.Count; i++)
            {
                string item = comboBox_TX_Mask.Items[i].ToString();
                if (item.ToLower().Contains(mask.ToLower()))
                {
                    comboBox_TX_Mask.SelectedIndex = i;
                    comboBox_RX_Mask.SelectedIndex = i;
                    comboBox_TX_Mask.Enabled = false;
                    comboBox_RX_Mask.Enabled = false;
                    break;
                }
            }
        }

        /// <summary>
        /// Selects the first modulation whose formatted enum name contains the text, ignoring case,
        /// then disables the box. Because the first match wins, enum order decides which item a
        /// short search text hits. Changing the selection runs
        /// comboBox_Modulation_SelectedIndexChanged, which updates the coherent modulation check
        /// boxes.
        /// </summary>
        void SelectModulation(string modulation)
        {
            for (int i = 0; i < comboBox_Modulation.Items.Count; i++)
            {
                string item = comboBox_Modulation.Items[i].ToString();
                if (item.ToLower().Contains(modulation.ToLower()))
                {
                    comboBox_Modulation.SelectedIndex = i;
                    comboBox_Modulation.Enabled = false;
                    break;
                }
            }
        }

        /// <summary>
        /// With AGC on, the manual gain is forced to index 0 and locked. With AGC off, the gain
        /// returns to _Gain, the value from the last device read, which is 0 before any read.
        /// </summary>
        private void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_AGC.Checked)
            {
                label_GainValue.Enabled = false;
                comboBox_GainValue.Enabled = false;
                comboBox_GainValue.SelectedIndex = 0;
            }
            else
            {
                label_GainValue.Enabled = true;
                comboBox_GainValue.Enabled = true;
                comboBox_GainValue.SelectedIndex = _Gain;
            }
        }

        /// <summary>
        /// Mirrors the selected index to the other mask box. The echo event fires only for the box
        /// whose index actually changes, and that nested call finds both boxes already equal, so it
        /// stops after one level. The tone map text follows the mask only for G3 devices and only
        /// when no TX preset (2 to 6) has set its own tone map.
        /// </summary>
        private void comboBox_Mask_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            if (cb != null)
            {
                int index = cb.SelectedIndex;
                comboBox_TX_Mask.SelectedIndex = index;
                comboBox_RX_Mask.SelectedIndex = index;

                // Update the Tone Map on the window as the Tone Mask has changed
                if ((BaseMessage.PLC_Type == PLC_Message_Library.DeviceType.G3)        &&
                    !(TX_TestControl.comboBox_DataPattern.SelectedIndex >= 2 &&
                      TX_TestControl.comboBox_DataPattern.SelectedIndex <= 6))
                {
                    // ToneMap is the text given to the entry, either from the XML map element or
                    // the fallback list.
                    LocalToneMask localMask = cb.Items[index] as LocalToneMask;
                    TX_TestControl.textBox_ToneMap.Text = localMask.ToneMap;
                }
            }
        }

        /// <summary>
        /// Ignores the hide event. The read runs on a background thread so that the blocking waits
        /// in UpdateDialog do not freeze the window, and IsBackground keeps the thread from holding
        /// the process open. SetParameters also calls this directly, with the form as sender, to
        /// re-read after writing.
        /// </summary>
        private void G3_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            if (!Visible) return;

            var form = sender as Form;
            if (form == null || !form.Visible) return;

            new Thread(() => UpdateDialog()) { Name = "Update G3 PHY Parameters Thread", IsBackground = true }.Start();
        }

        /// <summary>
        /// Reads, in this order, TX parameters, TX test, RX parameters and RX test, waiting for
        /// each reply before sending the next request. RX test comes last, so its handling sees the
        /// masks already set by the earlier replies. A timeout stops the remaining requests, but
        /// replies already received have been applied.
        /// </summary>
        void UpdateDialog()
        {
            try
            {
                Get_Info_Request getInfo = new Get_Info_Request();
                getInfo.TLV_Id = Get_Info_TLV_Id.P19012_PHYTX_GET;
                BasicForm._sendQueue.QueueMessage(getInfo);
                iBaseMessage res = BasicForm.WaitForResponse(getInfo.Id, typeof(Get_P19012_PHY_TX_Parameters), PLC_Message_Library.Origin.Device);
                UpdateData(res);

                Get_P19012_PHY_TX_Parameters tx = res as Get_P19012_PHY_TX_Parameters;

                getInfo.TLV_Id = Get_Info_TLV_Id.G3_PHY_TX_TEST_GET;
                BasicForm._sendQueue.QueueMessage(getInfo);
                res = BasicForm.WaitForResponse(getInfo.Id, typeof(Get_G3_PHY_TX_Test_Parameters), PLC_Message_Library.Origin.Device);
                UpdateData(res);

                getInfo.TLV_Id = Get_Info_TLV_Id.G3_PHY_RX_GET;
                BasicForm._sendQueue.QueueMessage(getInfo);
                res = BasicForm.WaitForResponse(getInfo.Id, typeof(Get_G3_PHY_RX_Parameters), PLC_Message_Library.Origin.Device);
                UpdateData(res);

                Get_G3_PHY_RX_Parameters rx = res as Get_G3_PHY_RX_Parameters;

                getInfo.TLV_Id = Get_Info_TLV_Id.G3_PHY_RX_TEST_GET;
                BasicForm._sendQueue.QueueMessage(getInfo);
                res = BasicForm.WaitForResponse(getInfo.Id, typeof(Get_G3_PHY_RX_Test_Parameters), PLC_Message_Library.Origin.Device);
                UpdateData(res);
            }
            catch (MessageTimeOutException)
            {
                ShowMessage("Unable to retrieve PHY parameters from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Lets UpdateData re-post itself to the UI thread through BeginInvoke.
        /// </summary>
        private delegate void UpdateDataDelegate(iBaseMessage msg);

        /// <summary>
        /// Copies one device reply into the controls. Each value goes both into a field and into
        /// the control's Tag, which becomes the baseline that GroupDataChanged compares with. Any
        /// exception raised while updating the controls is discarded.
        /// </summary>
        void UpdateData(iBaseMessage msg)
        {
            int index;
            Get_P19012_PHY_TX_Parameters param;
            Get_G3_PHY_TX_Test_Parameters test;

            Get_G3_PHY_RX_Parameters rx_param;
            Get_G3_PHY_RX_Test_Parameters rx_test;
            bool checkedValue;

            try
            {
                // When called from the reader thread, the call is queued to the UI thread and
                // returns at once, so the reader goes on to its next request without waiting for
                // the controls to update.
                if (InvokeRequired)
                {
                    BeginInvoke(new UpdateDataDelegate(UpdateData), msg);
                    return;
                }

                if (msg is Get_P19012_PHY_TX_Parameters)
                {
                    param = msg as Get_P19012_PHY_TX_Parameters;
                    // The returned index, not the raw device value, becomes the baseline that is
                    // stored in Tag.
                    _TX_Modulation = base.SetComboBox(comboBox_Modulation, (int)param.Modulation);
                    comboBox_Modulation.Tag = _TX_Modulation;

                    _Level = base.SetComboBox(comboBox_Level, (int)(param.TransmitLevel));
                    comboBox_Level.Tag = _Level;

                    // When the check box is hidden, the baseline is forced to false whatever the
                    // device reports, so a hidden box never counts as changed.
                    if (checkBox_TX_CoherentModulation.Visible)
                    {
                        checkBox_TX_CoherentModulation.Checked = checkedValue = (param.COH == CoherentModulation.COH_ON);
                        _TX_CoherentModulation = checkedValue;
                        checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                    }
                    else
                    {
                        checkBox_TX_CoherentModulation.Checked = checkedValue = false;
                        _TX_CoherentModulation = checkedValue;
                        checkBox_TX_CoherentModulation.Tag = _TX_CoherentModulation;
                    }

                    checkBox_TMR.Checked = checkedValue = (param.TMR == ToneMapRequestMode.TMR_ENABLE);
                    _TMR = checkedValue;
                    checkBox_TMR.Tag = _TMR;

                    // Only Cenelec_FCC_BAND maps to index 1 (FCC); any other band is shown as
                    // Cenelec.
                    index = 0;
                    if (param.BandSelection == BandSelection.Cenelec_FCC_BAND)
                    {
                        index = 1;
                    }
                    // The band is set before the mask because a band change rebuilds the mask
                    // lists. The mask search on the next line must run against the list for that
                    // band.
                    _TX_Band = base.SetComboBox(comboBox_TX_Band, index);
                    comboBox_TX_Band.Tag = _TX_Band;

                    // Calls this class's ByteArray overload, which matches entries by their bytes
                    // rather than by an index.
                    _TX_Mask = SetComboBox(comboBox_TX_Mask, param.ToneMask.ToneMaskArray);
                    comboBox_TX_Mask.Tag = _TX_Mask;
                    // Called directly because the setter raises no event when the index is
                    // unchanged. This still updates the other mask box and the tone map text.
                    comboBox_Mask_SelectedIndexChanged(comboBox_TX_Mask, null);
                }
                else if (msg is Get_G3_PHY_TX_Test_Parameters)
                {
                    test = msg as Get_G3_PHY_TX_Test_Parameters;
                    TX_TestControl.UpdateData(test);
                    // After the test control has loaded its values, the preset locks for the
                    // loaded pattern are applied again.
                    TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
                }
                else if (msg is Get_G3_PHY_RX_Parameters)
                {
                    rx_param = msg as Get_G3_PHY_RX_Parameters;

                    checkBox_AGC.Checked = checkedValue = (rx_param.AGC == AGC.ON);
                    _AGC = checkedValue;
                    checkBox_AGC.Tag = _AGC;

                    _Gain = base.SetComboBox(comboBox_GainValue, (int)rx_param.Gain);
                    comboBox_GainValue.Tag = _Gain;

                    if (checkBox_RX_CoherentModulation.Visible)
                    {
                        checkBox_RX_CoherentModulation.Checked = checkedValue = (rx_param.COH == CoherentModulation.COH_ON);
                        _RX_CoherentModulation = checkedValue;
                        checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                    }
                    else
                    {
                        checkBox_RX_CoherentModulation.Checked = checkedValue = false;
                        _RX_CoherentModulation = checkedValue;
                        checkBox_RX_CoherentModulation.Tag = _RX_CoherentModulation;
                    }

                    index = 0;
                    if (rx_param.BandSelection == BandSelection.Cenelec_FCC_BAND)
                    {
                        index = 1;
                    }
                    _RX_Band = base.SetComboBox(comboBox_RX_Band, index);
                    comboBox_RX_Band.Tag = _RX_Band;

                    _RX_Mask = SetComboBox(comboBox_RX_Mask, rx_param.ToneMask.ToneMaskArray);
                    comboBox_RX_Mask.Tag = _RX_Mask;
                    comboBox_Mask_SelectedIndexChanged(comboBox_RX_Mask, null);
                }
                else if (msg is Get_G3_PHY_RX_Test_Parameters)
                {
                    rx_test = msg as Get_G3_PHY_RX_Test_Parameters;
                    RX_TestControl.UpdateData(rx_test);
                    // Guards against an empty selection before the RX pattern handler reads the
                    // mask boxes.
                    if (comboBox_TX_Mask.SelectedIndex == -1)
                        comboBox_TX_Mask.SelectedIndex = 0;
                    if (comboBox_RX_Mask.SelectedIndex == -1)
                        comboBox_RX_Mask.SelectedIndex = 0;
                    RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
                }

                // After each reply, Apply is enabled according to
                // TX_TestControl.NonContinuousTest().
                button_Apply.Enabled = TX_TestControl.NonContinuousTest();

                // The parameter groups are locked while either test mode is on.
                if (TX_TestControl.TestMode == true || RX_TestControl.TestMode == true)
                {
                    groupBox_Transmit.Enabled = false;
                    groupBox_ReceiveParameters.Enabled = false;
                }
                else
                {
                    groupBox_Transmit.Enabled = true;
                    groupBox_ReceiveParameters.Enabled = true;
                }

            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// This is a helper function for the ANY PLC dialogs
        /// It's used fo setting the Tone Mask ComboBox a Tone Mask retrieved.
        /// the Tone Map determines how the OFDM tones are allocated, and also affects
        /// the transmit power.
        /// </summary>
        /// <param name="comboBox">The comboBox to set</param>
        /// <param name="mask">The ToneMask read from the PLC</param>
        /// <returns>The index which as been set in the combo box.</returns>
        int SetComboBox(ComboBox comboBox, ByteArray mask)
        {
            // Searches the boxes' LocalToneMask entries for the first one whose bytes equal the
            // received mask, comparing only up to the shorter of the two lengths. If none matches,
            // a message box reports the mask and index 0 is used.
            int index = 0;
            for (index = 0; index < comboBox.Items.Count; index++)
            {
                ByteArray maskEntry = (comboBox.Items[index] as LocalToneMask).Mask.ToneMaskArray;
                bool match = true;
                for (int i = 0; i < maskEntry.Length && i < mask.Length; i++)
                {
                    if (maskEntry.Data[i] != mask.Data[i])
                    {
                        match = false;
                        break;
                    }
                }

                if (match) break;
            }
            if (index >= comboBox.Items.Count)
            {
                BasicForm.BasicMessageBox("Tone Map received from the PLC was not found: " + string.Format("{0}", mask), "Bad Tone Map received");
                index = 0;  // Do not find the index, so set to default
            }

            comboBox.SelectedIndex = index;
            return index;
        }

        /// <summary>
        /// Enables Apply if the TX group, the TX test control, the RX group or the RX test control
        /// differs from its baseline. The checks stop at the first one that reports a change.
        /// </summary>
        void DataChanged(object sender, EventArgs e)
        {
            if (TX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (TX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (RX_DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else if (RX_TestControl.DataChanged())
            {
                button_Apply.Enabled = true;
            }
            else
            {
                button_Apply.Enabled = false;
            }
        }

        private bool TX_DataChanged()
        {
            return GroupDataChanged(groupBox_Transmit);
        }

        private bool RX_DataChanged()
        {
            return GroupDataChanged(groupBox_ReceiveParameters);
        }

        private delegate bool GroupDataChangedDelegate(GroupBox gb);

        /// <summary>
        /// Compares each control in the group with its Tag baseline. Controls whose Tag is null are
        /// skipped, and that covers labels and any control not yet loaded from the device. For
        /// example, if comboBox_Level.Tag holds 12 and the user picks index 15, the group counts as
        /// changed. The result is also written to button_Apply directly.
        /// </summary>
        private bool GroupDataChanged(GroupBox gb)
        {
            bool changed = false;

            if (InvokeRequired)
            {
                BeginInvoke(new GroupDataChangedDelegate(GroupDataChanged), gb);
            }
            else
            {
                foreach (Control componet in gb.Controls)
                {
                    if (componet is TextBox && componet.Tag != null)           // Ignore controls which do not have a setting, like Labels etc
                    {
                        TextBox tb = componet as TextBox;
                        uint a = 0;
                        // A text box baseline may be stored as a uint or as text, and text goes
                        // through ParseString before the comparison.
                        if (tb.Tag is uint)     a = (uint)tb.Tag;
                        else a = ParseString((string)tb.Tag);
                        uint b = ParseTextBox(tb);
                        if (a != b)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (componet is CheckBox && componet.Tag != null)
                    {
                        CheckBox cb = componet as CheckBox;
                        bool a = (bool)cb.Tag;
                        bool b = (bool)cb.Checked;
                        if (a != b)
                        {
                            changed = true;
                            break;
                        }
                    }
                    else if (componet is ComboBox && componet.Tag != null)
                    {
                        ComboBox cb = componet as ComboBox;
                        int a = (int)cb.Tag;
                        int b = cb.SelectedIndex;
                        if (a != b)
                        {
                            changed = true;
                            break;
                        }
                    }

                }
                button_Apply.Enabled = changed;
            }
            return changed;
        }

        /// <summary>
        /// Pairs enum names with enum values by position. The display text is the
        /// camel-case-formatted name and the Tag is the boxed value.
        /// </summary>
        void AddComboItems(ComboBox cb, Type type)
        {
            var names = System.Enum.GetNames(type);
            var values = System.Enum.GetValues(type);
            for (int i = 0; i < values.Length; i++)
            {
                ItemWithTag item = new ItemWithTag(ApplicationSuiteLibrary.Print.FormatCamelCase(names.GetValue(i).ToString()), (values.GetValue(i)));
                cb.Items.Add(item);
            }
        }

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Re-reads the device on a background thread, in the same way as when the dialog is
            // shown.
            new Thread(() => UpdateDialog()) { Name = "Update G3 PHY Parameters Thread", IsBackground = true }.Start();
        }

        private void button_Apply_Click(object sender, EventArgs e)
        {
            // Sends the changed groups and keeps the dialog open.
            SetParameters();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            bool exitNow = true;

            // Check if the data being modified
            DataChanged(null, null); // Update the button status and controls..
            if (button_Apply.Enabled)
            {
                System.Windows.Forms.DialogResult dr = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?",
                    "PHY Parameters Changed",
                    MessageBoxButtons.YesNo,
                    MessageBoxIcon.Question);

                // Answering No keeps the dialog open with the edits intact.
                if (dr == System.Windows.Forms.DialogResult.No)
                    exitNow = false;
            }

            if (exitNow)
            {
                Close();
            }
        }

        private void button_OK_Click(object sender, EventArgs e)
        {
            // The dialog closes even if a send failed; failures are reported in message boxes
            // inside SetParameters.
            SetParameters();
            Close();
        }

        /// <summary>
        /// Sends up to four Set messages on the calling thread, in this order: TX parameters, RX
        /// parameters, TX test and RX test. Each waits for a Status_Reply with a limit of 10000. A
        /// status other than OK throws, which skips the later groups and shows a message. If
        /// anything was attempted, the method waits one second and then re-reads the device so that
        /// the controls show what it actually holds.
        /// </summary>
        private void SetParameters()
        {
            bool changed = false;
            try
            {
                // The TX parameter message is also sent when only the TX test settings changed.
                if (TX_DataChanged() || TX_TestControl.DataChanged())
                {
                    changed = true;
                    Set_P19012_PHY_TX_Parameters param = new Set_P19012_PHY_TX_Parameters();

                    param.TMR = ToneMapRequestMode.TMR_DISABLE;
                    if (checkBox_TMR.Checked)
                    {
                        param.TMR = ToneMapRequestMode.TMR_ENABLE;
                    }

                    param.COH = CoherentModulation.COH_OFF;
                    if (checkBox_TX_CoherentModulation.Checked)
                    {
                        param.COH = CoherentModulation.COH_ON;
                    }

                    param.BandSelection = BandSelection.Cenelec_A_BAND;
                    if (comboBox_TX_Band.SelectedIndex == 1)
                    {
                        param.BandSelection = BandSelection.Cenelec_FCC_BAND;
                    }

                    ItemWithTag itemTag = comboBox_Modulation.SelectedItem as ItemWithTag;
                    param.Modulation = (P19012_Modulation)itemTag.Tag;
                    // The index is used as the level, which works because the level items are the
                    // numbers 0 to 32 in order.
                    param.TransmitLevel = (ushort)comboBox_Level.SelectedIndex;

                    LocalToneMask tm = comboBox_TX_Mask.SelectedItem as LocalToneMask;
                    // The mask sent is the ToneMask object of the selected entry, not bytes
                    // rebuilt from the display text.
                    param.ToneMask = tm.Mask;

                    BasicForm._sendQueue.QueueMessage(param);

                    iBaseMessage msg = BasicForm.WaitForResponse(param.Id, typeof(Status_Reply), PLC_Message_Library.Origin.Device, 10000);
                    Status_Reply status = msg as Status_Reply;
                    if (status.Status != StatusCode.OK)
                    {
                        throw new Exception("Set G3 PHY TX Parameter message failed.");
                    }
                }

                if (RX_DataChanged() || RX_TestControl.DataChanged())
                {
                    changed = true;
                    Set_G3_PHY_RX_Parameters param = new Set_G3_PHY_RX_Parameters();
                    param.AGC = AGC.OFF;
                    if (checkBox_AGC.Checked == true)
                    {
                        param.AGC = AGC.ON;
                    }
                    param.COH = CoherentModulation.COH_OFF;
                    if (checkBox_RX_CoherentModulation.Checked)
                    {
                        param.COH = CoherentModulation.COH_ON;
                    }
                    param.BandSelection = BandSelection.Cenelec_A_BAND;
                    if (comboBox_RX_Band.SelectedIndex == 1)
                    {
                        param.BandSelection = BandSelection.Cenelec_FCC_BAND;
                    }
                    // ROBO and block-level interleaver are always sent with these fixed values,
                    // because the dialog has no controls for them.
                    param.ROBO = ROBO.ROBO_MODES;
                    param.BLI = BlockLevelInterLeaver.BLI_ON;
                    // The gain box holds 0 to 7, and the index is cast straight to RX_GAIN.
                    param.Gain = (RX_GAIN)comboBox_GainValue.SelectedIndex;

                    LocalToneMask trx = comboBox_RX_Mask.SelectedItem as LocalToneMask;

                    param.ToneMask = trx.Mask;

                    BasicForm._sendQueue.QueueMessage(param);

                    iBaseMessage msg = BasicForm.WaitForResponse(param.Id, typeof(Status_Reply), PLC_Message_Library.Origin.Device, 10000);
                    Status_Reply status = msg as Status_Reply;
                    if (status.Status != StatusCode.OK)
                    {
                        throw new Exception("Set G3 PHY RX Parameter message failed.");
                    }
                }
                if (TX_TestControl.DataChanged())
                {
                    changed = true;
                    Set_G3_PHY_TX_Test_Parameters param = new Set_G3_PHY_TX_Test_Parameters();
                    TX_TestControl.SetMessageData(param);

                    BasicForm._sendQueue.QueueMessage(param);

                    iBaseMessage msg = BasicForm.WaitForResponse(param.Id, typeof(Status_Reply), PLC_Message_Library.Origin.Device, 10000);
                    Status_Reply status = msg as Status_Reply;
                    if (status.Status != StatusCode.OK)
                    {
                        throw new Exception("Set G3 PHY TX Test Parameter message failed.");
                    }
                    TX_TestControl.EnableTest();
                }
                if (RX_TestControl.DataChanged())
                {
                    changed = true;
                    Set_G3_PHY_RX_Test_Parameters param = new Set_G3_PHY_RX_Test_Parameters();
                    RX_TestControl.SetParameters(param);

                    BasicForm._sendQueue.QueueMessage(param);

                    iBaseMessage msg = BasicForm.WaitForResponse(param.Id, typeof(Status_Reply), PLC_Message_Library.Origin.Device, 10000);
                    Status_Reply status = msg as Status_Reply;
                    if (status.Status != StatusCode.OK)
                    {
                        throw new Exception("Set G3 PHY RX Test Parameter message failed.");
                    }

                    RX_TestControl.EnableTest();
                }
            }
            catch (MessageTimeOutException ex)
            {
                BasicForm.BasicMessageBox(ex.Message + "..  Unable to set PHY mode");
            }
            catch (Exception ex)
            {
                BasicForm.BasicMessageBox(ex.Message + "..  Unable to set PHY mode");
            }
            // This is set even when a send failed partway. The re-read then restores the controls
            // to the device values.
            if (changed)
            {
                // One second pause before re-reading after the writes.
                Thread.Sleep(1000);
                G3_PHY_Parameters_Dialog_VisibleChanged(this, null);    // Re-read the values and make the output reflect the status of the device
            }
        }
        
        private void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While the TX test control reports a modulation sweep, the modulation box is locked.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
        }

        /// <summary>
        /// Turning TX test on switches RX test off and clears TMR. It also fills in any zero-valued
        /// inter-PPDU time, PPDU count or PPDU length with a default. Turning it off restores TMR
        /// from its device baseline in Tag, or sets that Tag to false if no read has happened yet.
        /// Both pattern handlers then re-apply their locks for the new mode.
        /// </summary>
        private void TX_TestModeChanged(bool txTestMode)
        {
            if (txTestMode)
            {
                // For Safety
                RX_TestControl.TestMode = false;    // Cannot test both on at the same time.
                checkBox_TMR.Checked = false;

                if (ParseTextBox(TX_TestControl.textBox_Inter_PPDU_Time) == 0)
                {
                    TX_TestControl.textBox_Inter_PPDU_Time.Text = "1000";    // Some default valid value
                }
                if (ParseTextBox(TX_TestControl.textBox_Number_of_PPDU) == 0)
                {
                    TX_TestControl.textBox_Number_of_PPDU.Text = "1000";    // Some default valid value
                }
                if (ParseTextBox(TX_TestControl.textBox_PPDU_Length) == 0)
                {
                    TX_TestControl.textBox_PPDU_Length.Text = "100";    // Some default valid value
                }
            }
            else
            {
                if (checkBox_TMR.Tag != null)
                    checkBox_TMR.Checked = (bool)checkBox_TMR.Tag;
                else
                    checkBox_TMR.Tag = txTestMode;
            }
            // Both handlers run because the RX lock state depends on the TX test mode and the TX
            // pattern.
            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
        }

        /// <summary>
        /// Mirrors TX_TestModeChanged: entering RX test turns TX test and TMR off, and leaving it
        /// restores TMR from its baseline.
        /// </summary>
        private void RX_TestModeChanged(bool rxTestMode)
        {
            if (rxTestMode)
            {
                // For Safety
                TX_TestControl.TestMode = false;    // Cannot test both on at the same time.
                checkBox_TMR.Checked = false;
            }
            else
            {
                if (checkBox_TMR.Tag != null)
                    checkBox_TMR.Checked = (bool)checkBox_TMR.Tag;
                else
                    checkBox_TMR.Tag = rxTestMode;
            }
            TX_ComboBox_DataPattern_SelectedIndexChanged(TX_TestControl.comboBox_DataPattern, null);
            RX_ComboBox_DataPattern_SelectedIndexChanged(RX_TestControl.comboBox_Receive_Data_Pattern, null);
        }

        private void checkBox_RX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            // TX and RX coherent modulation are kept equal. The echo stops because CheckedChanged
            // fires only when the value actually changes.
            checkBox_TX_CoherentModulation.Checked = checkBox_RX_CoherentModulation.Checked;
        }

        private void checkBox_TX_CoherentModulation_CheckedChanged(object sender, EventArgs e)
        {
            checkBox_RX_CoherentModulation.Checked = checkBox_TX_CoherentModulation.Checked;
        }

        /// <summary>
        /// Mirrors the band index to both boxes and rebuilds the mask lists for that band. Setting
        /// the other box fires this handler again, nested inside the first call. For example,
        /// choosing FCC on TX sets RX to 1, and the nested call rebuilds the lists with "fcc"
        /// before the outer call rebuilds them again.
        /// </summary>
        private void comboBox_Band_SelectedIndexChanged(object sender, EventArgs e)
        {
            ComboBox cb = sender as ComboBox;
            comboBox_TX_Band.SelectedIndex = cb.SelectedIndex;
            comboBox_RX_Band.SelectedIndex = cb.SelectedIndex;

            int currentTxMask = comboBox_TX_Mask.SelectedIndex;
            // The flag must be set before SetToneMaskList runs, because that method reads it to
            // decide whether to keep masks named with "fcc".
            Cenelec_FCC_Band = false;
            string band = "cenelec";
            if (cb.SelectedIndex == 1)
            {
                Cenelec_FCC_Band = true;
                band = "fcc";
            }

            SetToneMaskList(band);

            if (currentTxMask > comboBox_TX_Mask.Items.Count)
            {
                comboBox_TX_Mask.SelectedIndex = 0;
                comboBox_RX_Mask.SelectedIndex = 0;
            }
        }

        /// <summary>
        /// These fields hold the values from the last device read (indices and flags) and mirror
        /// the Tags used as change baselines. Cenelec_FCC_Band instead tracks the current band
        /// choice for SetToneMaskList.
        /// </summary>
        private int _TX_Modulation;
        private int _Level;
        private int _TX_Mask;
        private bool _TMR;
        private bool _TX_CoherentModulation;
        private int _TX_Band;
        private bool Cenelec_FCC_Band = false;
        private bool _AGC;
        private int _Gain;
        private int _RX_Mask;
        private int _RX_Band;
        private bool _RX_CoherentModulation;

        /// <summary>
        /// ROBO and BPSK always show the coherent modulation check boxes. Other modulations show
        /// them only with the "coh" switch, and otherwise hide and clear them, so a hidden box is
        /// never sent as checked.
        /// </summary>
        private void comboBox_Modulation_SelectedIndexChanged(object sender, EventArgs e)
        {
            ItemWithTag itemTag = comboBox_Modulation.SelectedItem as ItemWithTag;
            P19012_Modulation mod = (P19012_Modulation)itemTag.Tag;

            if (mod == P19012_Modulation.ROBO || mod == P19012_Modulation.BPSK)
            {
                checkBox_TX_CoherentModulation.Visible = true;
                checkBox_RX_CoherentModulation.Visible = true;
            }
            else
            {
                if (_CLA.Exists("coh"))
                {
                    checkBox_TX_CoherentModulation.Visible = true;
                    checkBox_RX_CoherentModulation.Visible = true;
                }
                else
                {
                    checkBox_TX_CoherentModulation.Visible = false;
                    checkBox_RX_CoherentModulation.Visible = false;
                    checkBox_TX_CoherentModulation.Checked = false;
                    checkBox_RX_CoherentModulation.Checked = false;
                }
            }
        }
    }
}
