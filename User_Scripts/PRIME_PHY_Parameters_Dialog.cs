/*
 * Shows and edits the transmit and receive PHY parameters of the device on the current serial
 * port, with optional TX and RX test modes. When the form becomes visible or Refresh is pressed, a
 * background thread queues a parameter request, waits for a PHY_Parameters reply and hands it to
 * the UI thread, which fills the controls and records them as baseline fields. Each edit compares
 * the controls with those baselines to enable or disable Apply. Apply (from a worker thread) or OK
 * (directly) builds, for each changed side, either a plain parameter message or a test-mode
 * message, queues it and re-reads the device one second later.
 */
using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Attributes;
using PLC_Message_Library;
using static System_GUI.Basic.BasicForm;
using PLC_Host_Message_Library;
using DataPatternTypes = AutomatedTestMiddleware.Messages.DataPattern;

namespace User_Scripts
{
    public partial class PRIME_PHY_Parameters_Dialog : ApplicationForm
    {
        /// <summary>
        /// TX baselines from the last PHY_Parameters reply, set in UpdateData; TX_DataChanged
        /// compares the check boxes and the combo SelectedIndex values against them.
        /// </summary>
        bool _TX_ROBO;
        bool _PRM;
        int _TX_Modulation;
        bool _FEC;
        int _TransmitLevel;

        /// <summary>
        /// RX baselines compared by RX_DataChanged; _RX_GAIN is also the gain index restored when
        /// AGC is cleared.
        /// </summary>
        bool _RX_ROBO;
        bool _RX_AGC;
        int _RX_GAIN;

        #region Constructor

        public PRIME_PHY_Parameters_Dialog()
        {
            InitializeComponent();

            // Each entry pairs its display text with a DataPattern value through ItemWithTag, and
            // both test controls get the same three entries in the same order.
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Static", DataPatternTypes.STATIC_DATA));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Ramp Data", DataPatternTypes.RAMP_DATA));
            TX_TestControl.comboBox_DataPattern.Items.Add(new ItemWithTag("Prime Cert Data", DataPatternTypes.PRIME_CERT_DATA));

            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Static", DataPatternTypes.STATIC_DATA));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Ramp Data", DataPatternTypes.RAMP_DATA));
            RX_TestControl.comboBox_Receive_Data_Pattern.Items.Add(new ItemWithTag("Prime Cert Data", DataPatternTypes.PRIME_CERT_DATA));

            // The tone map and zero-crossing fields are hidden, and zero crossing is left
            // unchecked with a delay of "0", so these fields keep fixed values while they cannot
            // be edited.
            this.TX_TestControl.label_ToneMap.Visible = false;
            this.TX_TestControl.label_ToneMap.Enabled = false;
            this.TX_TestControl.textBox_ToneMap.Visible = false;
            this.TX_TestControl.textBox_ToneMap.Enabled = false;

            this.TX_TestControl.checkBox_ZeroCrossing.Visible = false;
            this.TX_TestControl.checkBox_ZeroCrossing.Checked = false;
            this.TX_TestControl.label_ZeroCrossingDelay.Visible = false;
            this.TX_TestControl.textBox_ZeroCrossingDelay.Visible = false;
            this.TX_TestControl.textBox_ZeroCrossingDelay.Text = "0";

            TX_TestControl.SetFieldVisibility(this);
            RX_TestControl.SetFieldVisibility(this);

            // Title Bar Text
            Text = Text + String.Format(" - {0}", _currentSerialPort.PortName);

            // add event handlers to detect data changed
            foreach (Control c in this.Controls)
            {
                // Only direct children of group boxes and user controls are wired here; the test
                // controls' own DataChangedEvent is subscribed separately below.
                if (c is GroupBox || c is UserControl)
                {
                    foreach (Control c2 in c.Controls)
                    {
                        if (c2 is TextBox)
                        {
                            TextBox tb = c2 as TextBox;
                            tb.TextChanged += new EventHandler(DataChanged);
                            ValidateNumericTextBox(tb, true);
                        }
                        else if (c2 is ComboBox)
                        {
                            ComboBox cb = c2 as ComboBox;
                            cb.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (c2 is CheckBox)
                        {
                            CheckBox cb = c2 as CheckBox;
                            cb.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }
            // These handlers keep the TX and RX test modes from both being on and lock modulation
            // and FEC while an MCS sweep is selected.
            this.TX_TestControl.TX_TestModeChanged += new TX_TestParametersControl.ControlEventStatusChanged(TX_TestModeChanged);
            this.TX_TestControl.Sweep_MCS_Changed += new TX_TestParametersControl.ControlEventStatusChanged(Sweep_MCS_Changed);
            this.TX_TestControl.DataChangedEvent += new EventHandler(DataChanged);
            this.RX_TestControl.RX_TestModeChanged += new RX_TestParametersControl.ControlEventStatusChanged(RX_TestModeChanged);
            this.RX_TestControl.DataChangedEvent += new EventHandler(DataChanged);

            // Called once with null arguments to build the modulation list before any device reply
            // arrives; the handler does not use its arguments.
            checkBox_Robo_CheckedChanged(null, null);
        }

        #endregion

        /// <summary>
        /// Apply is enabled when either side differs from its baseline; RX is only checked when TX
        /// is unchanged, since one difference is enough.
        /// </summary>
        void DataChanged(object sender, EventArgs e)
        {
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

        void button_OK_Click(object sender, EventArgs e)
        {
            // The parameters are sent on the UI thread before Close, so nothing is posted back
            // to a form that is already closing.
            SetParameters();
            Close();
        }

        /// <summary>
        /// Always does its work on the UI thread: when called from Apply's worker it reposts itself
        /// with BeginInvoke and returns at once, so the worker ends without waiting.
        /// </summary>
        private void SetParameters()
        {
            if (InvokeRequired)
            {
                MethodInvoker mi = () => SetParameters();
                BeginInvoke(mi);
                return;
            }

            bool dataWritten = false;

            if (TX_DataChanged())
            {
                dataWritten = true;
                // Outside test mode a plain parameter message is sent; the modulation and level
                // combo indices are cast directly to ModulationType and TransmitLevelDB, so item
                // positions stand for enum values.
                if (!TX_TestControl.TestModeActive())
                {
                    // TX Parameters
                    Set_PHY_TX_Parameters phyTX = new Set_PHY_TX_Parameters();
                    if (checkBox_FEC.Checked)
                        phyTX.Flags |= PHY_TX_Flags.FEC_ENABLE;
                    if (checkBox_Robo.Checked)
                        phyTX.Flags |= PHY_TX_Flags.ROBO;
                    if (checkBox_PRM.Checked)
                        phyTX.Flags |= PHY_TX_Flags.PRM;
                    phyTX.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                    phyTX.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                    
                    _sendQueue.QueueMessage(phyTX);
                }
                else
                {
                    // The test-mode message carries the same settings but uses PHY_Flags instead
                    // of PHY_TX_Flags for its flag bits.
                    Set_PHY_TX_Test_Mode phyTestTX = new Set_PHY_TX_Test_Mode();
                    #region TX Data
                    TX_TestControl.SetMessageData(phyTestTX); // This sets the DataLength. This must be set first so the MessageSize can be calculated correctly.
                    if (checkBox_Robo.Checked)
                        phyTestTX.Flags |= PHY_Flags.ROBO;
                    if (checkBox_PRM.Checked)
                        phyTestTX.Flags |= PHY_Flags.PRM;
                    if (checkBox_FEC.Checked)
                        phyTestTX.Flags |= PHY_Flags.FEC_ENABLE;
                    phyTestTX.Modulation = (ModulationType)comboBox_Modulation.SelectedIndex;
                    phyTestTX.TransmitLevel = (TransmitLevelDB)comboBox_Level.SelectedIndex;
                    #endregion

                    // The test control is told to start only after the message has been queued.
                    _sendQueue.QueueMessage(phyTestTX);
                    
                    // Turn on TX Test Mode
                    TX_TestControl.EnableTest();
                }
            }

            if (RX_DataChanged())
            {
                dataWritten = true;
                // The RX side follows the same pattern, with the gain combo index cast directly to
                // RX_GAIN.
                if (!RX_TestControl.TestModeActive())
                {
                    // RX Parameters
                    Set_PHY_RX_Parameters phyRX = new Set_PHY_RX_Parameters();
                    if (checkBox_AGC.Checked)
                        phyRX.Flags |= PHY_RX_Flags.USE_AGC;
                    if(checkBox_Receive_ROBO.Checked)
                        phyRX.Flags |= PHY_RX_Flags.ROBO;
                    phyRX.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;

                    _sendQueue.QueueMessage(phyRX);
                }
                else
                {
                    Set_PHY_RX_Test_Mode phyTestRX = new Set_PHY_RX_Test_Mode();
                    RX_TestControl.SetParameters(phyTestRX); // sets dataLength

                    if (checkBox_AGC.Checked)
                        phyTestRX.Flags |= PHY_RX_Flags.USE_AGC;
                    if (checkBox_Receive_ROBO.Checked)
                        phyTestRX.Flags |= PHY_RX_Flags.ROBO;
                    phyTestRX.Gain = (RX_GAIN)comboBox_Gain.SelectedIndex;

                    _sendQueue.QueueMessage(phyTestRX); 

                    // Turn on RX Test Mode
                    RX_TestControl.EnableTest();
                }
            }
            // update the dialog and load the original parameters back if data was written
            if (dataWritten && !Disposing)
            {
                // Sleeps one second on the UI thread, then re-reads the device; passing this as a
                // Form sender satisfies the visibility check, and the reply resets the baselines
                // and the Apply state.
                Thread.Sleep(1000);
                PRIME_PHY_Parameters_Dialog_VisibleChanged(this, null);
            }
        }

        void button_Apply_Click(object sender, EventArgs e)
        {
            // The worker only hands SetParameters to the UI thread; IsBackground keeps it from
            // holding the process open.
            Thread t = new Thread(() => SetParameters()) { Name = "Phy Set Parameter Thread", IsBackground = true };
            t.Start();
        }

        void button_Refresh_Click(object sender, EventArgs e)
        {
            // Refresh reuses the visibility handler with this as sender, so it only re-reads while
            // the form is visible.
            PRIME_PHY_Parameters_Dialog_VisibleChanged(this, null);
        }

        void button_Cancel_Click(object sender, EventArgs e)
        {
            bool checkExit = true;

            // The prompt appears only when something differs from the baselines; answering No
            // keeps the dialog open, and closing sends nothing, so an active test mode stays on.
            if (checkExit && (TX_DataChanged() || RX_DataChanged()))
            {
                DialogResult dataChangedResult = MessageBox.Show(this, "The PHY Parameters have been changed.\r\nAre you sure you want to exit?", "PHY Parameters Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);
                if (dataChangedResult == System.Windows.Forms.DialogResult.No)
                {
                    checkExit = false;
                }
            }

            if (checkExit)
            {
                // leave the PHY in test mode
                Close();
            }
        }

        private void checkBox_Robo_CheckedChanged(object sender, EventArgs e)
        {
            // ROBO and PRM exclude each other: checking ROBO clears PRM.
            if (checkBox_Robo.Checked)
                checkBox_PRM.Checked = false;

            // Indices above 2 fall back to 0 before the list is rebuilt, for example index 5
            // becomes 0.
            if (comboBox_Modulation.SelectedIndex > 2)
                comboBox_Modulation.SelectedIndex = 0;

            int selected = comboBox_Modulation.SelectedIndex;
            comboBox_Modulation.Items.Clear();
            
            // Each TX_Modulation_Type value is listed unless its PRIME_Modulation_DataAttribute
            // rejects it; a value qualifies when it is ROBO-only with ROBO checked or when
            // DeviceTypeValid("PRIME") is true. A value with no attribute stays valid under its
            // Print.Enum name, and with several attributes the last one decides validity.
            foreach (TX_Modulation_Type value in Enum.GetValues(typeof(TX_Modulation_Type)))
            {
                FieldInfo finfo = typeof(TX_Modulation_Type).GetField(value.ToString());
                PRIME_Modulation_DataAttribute[] attributes = (PRIME_Modulation_DataAttribute[])finfo.GetCustomAttributes(typeof(PRIME_Modulation_DataAttribute), false);
                string name = Print.Enum(value);
                bool valid = true;

                foreach (PRIME_Modulation_DataAttribute attribute in attributes)
                {
                    valid = (attribute.ROBO_Only && checkBox_Robo.Checked) || attribute.DeviceTypeValid("PRIME");
                    // A non-empty Description replaces the enum name as the display text.
                    if (attribute.Description.Length > 0)
                        name = attribute.Description;
                }

                if(valid)
                    comboBox_Modulation.Items.Add(name);
            }

            // An index beyond the rebuilt list is reset to the first entry.
            if (selected >= comboBox_Modulation.Items.Count)
                selected = 0;
            comboBox_Modulation.SelectedIndex = selected;
        }

        private void PRIME_PHY_Parameters_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // Request the PHY Parameters
            Form f = sender as Form;
            // Only a visible Form sender starts a refresh; the wait for the reply happens on a
            // background thread so the UI is not blocked.
            if (f != null && f.Visible)
            {
                Thread t = new Thread(() => UpdateDialog()) { Name = "Update PRIME PHY Parameters Thread", IsBackground = true };
                t.Start();
            }
        }

        private void UpdateDialog()
        {
            try
            {
                Request_PHY_Parameters getPhyParameters = new Request_PHY_Parameters();

                _sendQueue.QueueMessage(getPhyParameters);
                iBaseMessage r;
                // A timeout surfaces as MessageTimeOutException and is reported through
                // ShowMessage; other exceptions from the request are not caught here.
                r = WaitForResponse(getPhyParameters.Id, typeof(PHY_Parameters));

                UpdateData(r);
            }
            catch (MessageTimeOutException)
            {
                string caption = "Message Time Out";
                string message = "Unable to retrieve PHY parameters from the device.";
                ShowMessage(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Hand);
            }
        }

        private delegate void UpdateDataDelegate(iBaseMessage msg);

        /// <summary>
        /// Invoke marshals synchronously to the UI thread, so the worker waits until the controls
        /// are filled; a message that is not PHY_Parameters is ignored and every exception is
        /// swallowed.
        /// </summary>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                {
                    Invoke(new UpdateDataDelegate(UpdateData), msg);
                    return;
                }
                PHY_Parameters phyParam = msg as PHY_Parameters;

                if (phyParam != null)
                {
                    // Each control and its baseline are set together so that afterwards
                    // DataChanged finds no difference; TX and RX flag bits are both read from the
                    // same Flags value.
                    _TX_ROBO = SetCheck(checkBox_Robo, (uint)phyParam.Flags, (uint)PHY_TX_Flags.ROBO);
                    _PRM = SetCheck(checkBox_PRM, (uint)phyParam.Flags, (uint)PHY_TX_Flags.PRM);
                    _TX_Modulation = SetComboBox(comboBox_Modulation, (int)phyParam.Modulation);
                    _FEC = SetCheck(checkBox_FEC, (uint)phyParam.Flags, (uint)PHY_TX_Flags.FEC_ENABLE);
                    _TransmitLevel = SetComboBox(comboBox_Level, (int)phyParam.TransmitLevel);
                    TX_TestControl.UpdateData(phyParam);

                    _RX_ROBO = SetCheck(checkBox_Receive_ROBO, (uint)phyParam.Flags, (uint)PHY_RX_Flags.ROBO);
                    _RX_AGC = SetCheck(checkBox_AGC, (uint)phyParam.Flags, (uint)PHY_RX_Flags.USE_AGC);
                    _RX_GAIN = SetComboBox(comboBox_Gain, (int)phyParam.GainValue);
                    RX_TestControl.UpdateData(phyParam);

                    PHY_SystemParameters.UpdateData(phyParam);

                    // Setting controls raises the change handlers while the baselines are only
                    // partly updated, so Apply's final state comes from this line, from
                    // NonContinuousTest rather than from the comparison.
                    button_Apply.Enabled = TX_TestControl.NonContinuousTest();
                }
            }
            catch (Exception)
            {
                // ignore errors trying to get data while changing devices
            }
        }

        // returns whether any TX field was changed
        bool TX_DataChanged()
        {
            // The else-if chain stops at the first difference; the test control's own fields are
            // checked last.
            bool dataChanged = false;
            if (_TX_ROBO != checkBox_Robo.Checked)
                dataChanged = true;
            else if (_PRM != checkBox_PRM.Checked)
                dataChanged = true;
            else if (_TX_Modulation != comboBox_Modulation.SelectedIndex)
                dataChanged = true;
            else if (_FEC != checkBox_FEC.Checked)
                dataChanged = true;
            else if (_TransmitLevel != comboBox_Level.SelectedIndex)
                dataChanged = true;
            else if (TX_TestControl.DataChanged())
                dataChanged = true;

            return dataChanged;
        }

        // returns whether any RX field was changed
        bool RX_DataChanged()
        {
            // Same first-difference check for RX: ROBO, AGC, gain index, then the RX test control.
            bool dataChanged = false;
            if (_RX_ROBO != checkBox_Receive_ROBO.Checked)
                dataChanged = true;
            else if (_RX_AGC != checkBox_AGC.Checked)
                dataChanged = true;
            else if (_RX_GAIN != comboBox_Gain.SelectedIndex)
                dataChanged = true;
            else if (RX_TestControl.DataChanged())
                dataChanged = true;

            return dataChanged;
        }

        #region UI Helper Methods
        private void checkBox_PRM_CheckedChanged(object sender, EventArgs e)
        {
            // PRM disables modulation and level, but their selected indices are still sent by
            // SetParameters.
            if (checkBox_PRM.Checked)
            {
                comboBox_Modulation.Enabled = false;
                comboBox_Level.Enabled = false;
            }
            else
            {
                comboBox_Modulation.Enabled = true;
                comboBox_Level.Enabled = true;
            }
        }

        private void checkBox_AGC_CheckedChanged(object sender, EventArgs e)
        {
            // With AGC checked, gain is locked at index 0; clearing AGC restores the baseline
            // _RX_GAIN, not the user's last choice, for example baseline 3 gives back index 3.
            comboBox_Gain.Enabled = !checkBox_AGC.Checked;
            label_Gain.Enabled = !checkBox_AGC.Checked;
            if (checkBox_AGC.Checked)
                comboBox_Gain.SelectedIndex = 0;
            else
                comboBox_Gain.SelectedIndex = _RX_GAIN;
        }

        private void Sweep_MCS_Changed(bool sweep_MCS_Status)
        {
            // While an MCS sweep is selected, modulation and FEC cannot be edited.
            comboBox_Modulation.Enabled = !sweep_MCS_Status;
            checkBox_FEC.Enabled = !sweep_MCS_Status;
        }

        private void TX_TestModeChanged(bool txTestMode)
        {
            // Turning one side's test mode on turns the other side's off; turning it off changes
            // nothing.
            if (txTestMode)
                RX_TestControl.TestMode = false;
        }

        private void RX_TestModeChanged(bool rxTestMode)
        {
            if (rxTestMode)
                TX_TestControl.TestMode = false;
        }
        #endregion
    }
}
