/*
 * Provides a Windows Forms panel for editing the PHY transmit-test parameters of a PLC device,
 * moving values between the on-screen controls, a set of saved fields and device messages.
 * UpdateData fills both the controls and the saved fields from a received parameter message,
 * SetMessageData copies the controls into an outgoing message, and DataChanged compares controls
 * with saved fields to decide whether a save is needed. The CheckedChanged and
 * SelectedIndexChanged handlers keep the enabled state of dependent fields in line with the
 * test-mode, continuous, sweep, zero-crossing and data-pattern choices. SetFieldVisibility must
 * run once after construction, because it stores the ApplicationForm used by every parse and set
 * call and wires most handlers. EnableTest starts a worker thread that may switch the device to
 * point-to-point mode and then queues a link-quality report.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using static System_GUI.Basic;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;

namespace User_Scripts
{
    /// <summary>
    /// User control hosting one group box of transmit-test fields; its visibility, enable state and
    /// saved values depend on the static BaseMessage device type and firmware version.
    /// </summary>
    public class TX_TestParametersControl : UserControl
    {
        /// <summary>
        /// Delegate definition for status changed event handlers.
        /// </summary>
        /// <param name="status"></param>
        public delegate void ControlEventStatusChanged(bool status);

        #region Public Definitions
        /// <summary>
        /// This event is raised when the TX_TestMode checkbox is changed.
        /// To determine the value of the checkbox, query the TestMode property.
        /// </summary>
        [Description("Signals when the Active Checkbox changes state"),
        Category("User-Defined Action")]
        public event ControlEventStatusChanged TX_TestModeChanged;

        /// <summary>
        /// Signals when the Sweep_MCS status changes.
        /// </summary>
        [Description("Notification that the Sweep_MCS check box changed state."),
        Category("User-Defined Action")]
        public event ControlEventStatusChanged Sweep_MCS_Changed;

        /// <summary>
        /// Raised when any of the edit fields change.
        /// </summary>
        public EventHandler DataChangedEvent;

        /// <summary>
        /// Application form of the form that is using this control.
        /// </summary>
        public ApplicationForm _applicationForm { get; set; }
         #endregion

        #region Local Definitions

        #region Customer Usage Saved Values
        /// <summary>
        /// Values last loaded by an UpdateData overload. They are what the controls revert to when
        /// test mode is turned off, and DataChanged compares the controls against them, so they
        /// change only on a device read, not on user edits.
        /// </summary>
        private bool _TX_TestMode = false;
        private int _PPDU_Length = 0;
        private bool _Sweep_MCS = false;
        private int _Inter_PPDU_Time = 0;
        private bool _Sweep_PPDU_Length = false;
        private int _NumberOfPPDU = 0;
        private bool _Continuous = false;
        private int _TX_DataPattern = 0;
        /// <summary>
        /// Kept as uint so it can be compared directly with the uint returned by SetText for the
        /// hex byte field.
        /// </summary>
        private uint _TX_Byte = 0;
        private int _ZeroCrossingDelay = 0;
        private bool _ZeroCrossingEnable = false;
        private uint _ToneMap = 0;
        #endregion
        #endregion

        #region Controls
        private GroupBox groupBox_TransmitTest;
        private Label label_Byte;
        private Label label_DataPatterm;
        private Label label_Number_of_PPDU;
        private Label label_Inter_PPDU_Time;
        private Label label_PPDU_Length;
        private ToolTip toolTip_PHY_TransmitTest;
        /// <summary>
        /// The data-pattern combo box is expected to hold ItemWithTag entries whose Tag is an int;
        /// several methods cast SelectedItem and Tag on that basis.
        /// </summary>
        public ComboBox comboBox_DataPattern;
        public TextBox textBox_PPDU_Length;
        public TextBox textBox_Inter_PPDU_Time;
        public Label label_ZeroCrossingDelay;
        public Label label_ToneMap;
        public TextBox textBox_ToneMap;
        public TextBox textBox_Byte;
        public CheckBox checkBox_Continuous;
        public CheckBox checkBox_Sweep_PPDU_Length;
        public CheckBox checkBox_Sweep_MCS;
        public TextBox textBox_Number_of_PPDU;
        public CheckBox checkBox_TestMode;
        public CheckBox checkBox_ZeroCrossing;
        public TextBox textBox_ZeroCrossingDelay;
        #endregion

        /// <summary>
        /// Designer container; it owns the tooltip so Dispose can release it.
        /// </summary>
        private IContainer components = null;

        /// <summary>
        /// Only builds the controls; handlers other than the zero-crossing one are not attached
        /// until SetFieldVisibility runs, so state changes before then do not cascade.
        /// </summary>
        public TX_TestParametersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Set the visibility of certain fields depending on device.
        /// Must be used during initialization of form using this control.
        /// </summary>
        /// <param name="form">Form using this control.</param>
        public void SetFieldVisibility(ApplicationForm form)
        {
            // Stored first because the later handlers, DataChanged, SetMessageData and UpdateData
            // all call through this form.
            _applicationForm = form;

            // In the designer every optional field is shown so it can be laid out; device checks
            // are skipped because BaseMessage is not set up there.
            if (DesignMode)
            {
                label_ToneMap.Visible = true;
                textBox_ToneMap.Visible = true;
                label_ZeroCrossingDelay.Visible = true;
                checkBox_ZeroCrossing.Visible = true;
                textBox_ZeroCrossingDelay.Visible = true;
            }
            else
            {
                // OFDM devices show the tone map but keep it read-only, and show the zero-crossing
                // fields.
                if (BaseMessage.PLC_Type == DeviceType.DEVICE_OFDM_PLC)
                {
                    label_ToneMap.Visible = true;
                    textBox_ToneMap.Visible = true;
                    label_ToneMap.Enabled = false;
                    textBox_ToneMap.Enabled = false;
                    label_ZeroCrossingDelay.Visible = true;
                    checkBox_ZeroCrossing.Visible = true;
                    textBox_ZeroCrossingDelay.Visible = true;
                }
                else if (BaseMessage.PLC_Type != DeviceType.DEVICE_G3_CBX)
                {
                    label_ZeroCrossingDelay.Visible = false;
                    checkBox_ZeroCrossing.Visible = false;
                    textBox_ZeroCrossingDelay.Visible = false;
                    label_ToneMap.Visible = false;
                    textBox_ToneMap.Visible = false;
                }
                else if (BaseMessage.FirmwareVersion >= 83886080)
                {
                    label_ToneMap.Visible = true;
                    textBox_ToneMap.Visible = true;
                    label_ToneMap.Enabled = false;
                    textBox_ToneMap.Enabled = false;
                    label_ZeroCrossingDelay.Visible = true;
                    checkBox_ZeroCrossing.Visible = true;
                    textBox_ZeroCrossingDelay.Visible = true;
                }

                // Without an ApplicationForm the method stops here, so no handlers are wired and
                // no numeric validation is attached; the visibility set above still applies.
                if (_applicationForm == null)
                {
                    StringBuilder title = new StringBuilder();
                    title.AppendFormat("Form not a Applicatin Form");
                    MessageBox.Show(title.ToString());
                    return;
                }

                // Set before the handlers are attached, so this assignment does not trigger the
                // test-mode handler.
                checkBox_TestMode.Checked = false;
                label_ToneMap.Enabled = false;
                textBox_ToneMap.Enabled = false;

                // Called directly to apply the test-mode-off state, which restores saved values,
                // disables the dependent fields and raises TX_TestModeChanged once.
                checkBox_TestMode_CheckedChanged(checkBox_TestMode, null);

                // Subscribed only after the initial state is applied; from here on, any
                // programmatic change to these controls, including those made by UpdateData, runs
                // the handlers.
                checkBox_TestMode.CheckedChanged += checkBox_TestMode_CheckedChanged;
                checkBox_Continuous.CheckedChanged += checkBox_Continuous_CheckedChanged;
                checkBox_Sweep_MCS.CheckedChanged += checkBox_Sweep_MCS_CheckedChanged;
                checkBox_Sweep_PPDU_Length.CheckedChanged += checkBox_Sweep_PPDU_Length_CheckedChanged;
                comboBox_DataPattern.SelectedIndexChanged += comboBox_DataPattern_SelectedIndexChanged;

                // Add data changed tracking alerts.
                foreach (Control item in Controls)
                {
                    if (item is GroupBox || item is UserControl)
                    {
                        foreach (Control subItem in item.Controls)
                        {
                            if (subItem is TextBox)
                            {
                                TextBox tb = subItem as TextBox;
                                // TextChanged also fires for programmatic text changes, so loading
                                // data from the device raises DataChangedEvent as well as user
                                // edits do.
                                tb.TextChanged += DataChanged;
                                // Attaches the form's numeric validation to each text box,
                                // including the hex tone map and byte fields.
                                _applicationForm.ValidateNumericTextBox(tb, true);
                            }
                            else if (subItem is ComboBox)
                            {
                                ComboBox cb = subItem as ComboBox;
                                cb.SelectedIndexChanged += DataChanged;
                            }
                            else if (subItem is CheckBox)
                            {
                                CheckBox cb = subItem as CheckBox;
                                cb.CheckedChanged += DataChanged;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Forwards every tracked control change to whoever assigned DataChangedEvent; with no
        /// subscriber the change is ignored.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            if (DataChangedEvent != null)
            {
                DataChangedEvent(sender, e);
            }
        }

        /// <summary>
        /// Setting this raises CheckedChanged only when the value actually differs, and only then
        /// runs the test-mode handler once it is wired.
        /// </summary>
        public bool TestMode
        {
            get { return checkBox_TestMode.Checked; }
            set { checkBox_TestMode.Checked = value; }
        }

        /// <summary>
        /// Central enable-state handler. Turning test mode off reloads the saved values into the
        /// controls and disables everything but the test-mode box; turning it on enables all fields
        /// and then reapplies the narrower rules of the other handlers.
        /// </summary>
        private void checkBox_TestMode_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBox_TestMode.Checked)
            {
                // Setting these checkboxes can run their own handlers, which change enable states;
                // that does not matter because the loop below disables the fields afterwards.
                checkBox_Continuous.Checked = _Continuous;
                checkBox_Sweep_MCS.Checked = _Sweep_MCS;
                checkBox_Sweep_PPDU_Length.Checked = _Sweep_PPDU_Length;
                checkBox_ZeroCrossing.Checked = _ZeroCrossingEnable;
       
                // A stored pattern of 0 is replaced by 2 before selecting, so the combo box gets a
                // pattern value other than 0.
                if (_TX_DataPattern == 0) _TX_DataPattern = 2; // Default.
                _applicationForm.SetComboBox(comboBox_DataPattern, _TX_DataPattern);
                textBox_Byte.Text = _TX_Byte.ToString();

                textBox_Inter_PPDU_Time.Text = _Inter_PPDU_Time.ToString();
                textBox_Number_of_PPDU.Text = _NumberOfPPDU.ToString();
                textBox_PPDU_Length.Text = _PPDU_Length.ToString();

                textBox_ZeroCrossingDelay.Text = _ZeroCrossingDelay.ToString();

                // Disables every field, labels included, except the test-mode box so the user can
                // switch test mode back on.
                foreach (Control ctrl in groupBox_TransmitTest.Controls)
                {
                    if (ctrl != checkBox_TestMode)
                    {
                        ctrl.Enabled = false;
                    }
                }
            }
            else
            {
                // Everything is enabled first, and the two handler calls below then disable what
                // the continuous and data-pattern states exclude; reversing the order would leave
                // those fields enabled.
                foreach (Control ctrl in groupBox_TransmitTest.Controls)
                {
                    ctrl.Enabled = true;
                }

                // Called directly because the assignment of _Continuous further down raises
                // CheckedChanged only if the value changes.
                checkBox_Continuous_CheckedChanged(checkBox_Continuous, null);
                comboBox_DataPattern_SelectedIndexChanged(comboBox_DataPattern, null);

                // Sset the Zero Crossing check box.
                checkBox_ZeroCrossing.Checked = _ZeroCrossingEnable;
                // Sset the Zero Crossing edit box.
                textBox_ZeroCrossingDelay.Text = _ZeroCrossingDelay.ToString();

                // Set the Continuous check box.
                checkBox_Continuous.Checked = _Continuous;

                // G3_CBX with firmware at or above 0x05000000 and OFDM devices take the same path:
                // zero crossing is enabled, and its handler then decides between the inter-PPDU
                // time and the delay field.
                if (BaseMessage.PLC_Type == DeviceType.DEVICE_G3_CBX && BaseMessage.FirmwareVersion >= 0x05000000)
                {
                    label_ZeroCrossingDelay.Enabled = true;
                    checkBox_ZeroCrossing.Enabled = true;
                    textBox_ZeroCrossingDelay.Enabled = _ZeroCrossingEnable;
                    checkBox_ZeroCrossing_CheckedChanged(null, null);
                }
                else if (BaseMessage.PLC_Type == DeviceType.DEVICE_OFDM_PLC)
                {
                    label_ZeroCrossingDelay.Enabled = true;
                    checkBox_ZeroCrossing.Enabled = true;
                    textBox_ZeroCrossingDelay.Enabled = _ZeroCrossingEnable;
                    checkBox_ZeroCrossing_CheckedChanged(null, null);
                }
                else
                {
                    // Other devices have no zero-crossing support, so the controls are hidden
                    // rather than disabled.
                    label_ZeroCrossingDelay.Visible = false;
                    checkBox_ZeroCrossing.Visible = false;
                    textBox_ZeroCrossingDelay.Visible = false;
                }
            }

            // Raised on both paths, after all enable states are settled, so subscribers see the
            // final layout.
            if (TX_TestModeChanged != null)
            {
                TX_TestModeChanged(checkBox_TestMode.Checked);
            }
        }

        /// <summary>
        /// Sweeping PPDU length makes the fixed length meaningless, so its field is disabled and
        /// reset to the saved value while the count and inter-PPDU time become editable.
        /// </summary>
        private void checkBox_Sweep_PPDU_Length_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_Sweep_PPDU_Length.Checked)
            {
                textBox_PPDU_Length.Enabled = false;
                label_PPDU_Length.Enabled = false;
                textBox_PPDU_Length.Text = _PPDU_Length.ToString(); // Return to original text.
                // The number of PPDU is used by sweep PPDU.

                label_Inter_PPDU_Time.Enabled = true;
                textBox_Inter_PPDU_Time.Enabled = true;

                textBox_Number_of_PPDU.Enabled = true;
                label_Number_of_PPDU.Enabled = true;
            }
            else
            {
                // Length is re-enabled only in test mode, because with test mode off every field
                // is meant to stay disabled.
                if (checkBox_TestMode.Checked)
                {
                    label_PPDU_Length.Enabled = true;
                    textBox_PPDU_Length.Enabled = true;
                }

                // Unchecking always disables the count field here, even when Sweep MCS is checked.
                label_Number_of_PPDU.Enabled = false;
                textBox_Number_of_PPDU.Enabled = false;

            }
        }

        /// <summary>
        /// The byte field is editable only when the selected pattern's Tag is 1; no selection, or
        /// an item that is not an ItemWithTag, leaves it disabled.
        /// </summary>
        private void comboBox_DataPattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            ItemWithTag tag = comboBox_DataPattern.SelectedItem as ItemWithTag;
            if (tag == null)
            {
                label_Byte.Enabled = false;
                textBox_Byte.Enabled = false;
            }
            else if (((int)tag.Tag) == 1)
            {
                label_Byte.Enabled = true;
                textBox_Byte.Enabled = true;
            }
            else
            {
                label_Byte.Enabled = false;
                textBox_Byte.Enabled = false;
            }
        }

        /// <summary>
        /// The event is raised before the enable changes. When Sweep PPDU Length is unchecked, the
        /// count field simply follows this box; when it is checked, that handler already keeps the
        /// count enabled.
        /// </summary>
        private void checkBox_Sweep_MCS_CheckedChanged(object sender, EventArgs e)
        {
            if (Sweep_MCS_Changed != null)
            {
                Sweep_MCS_Changed(checkBox_Sweep_MCS.Checked);
            }
            if (!checkBox_Sweep_PPDU_Length.Checked)
            {
                label_Number_of_PPDU.Enabled = checkBox_Sweep_MCS.Checked;
                textBox_Number_of_PPDU.Enabled = checkBox_Sweep_MCS.Checked;
            }
        }

        /// <summary>
        /// Sweeps only apply to continuous transmission. Unchecking continuous clears and disables
        /// both sweep boxes, which runs their handlers, and the count field then depends on test
        /// mode; checking it frees the sweeps and locks the count to its saved value.
        /// </summary>
        private void checkBox_Continuous_CheckedChanged(object sender, EventArgs e)
        {
            if (!checkBox_Continuous.Checked)
            {
                checkBox_Sweep_MCS.Checked = false;
                checkBox_Sweep_MCS.Enabled = false;
                checkBox_Sweep_PPDU_Length.Checked = false;
                checkBox_Sweep_PPDU_Length.Enabled = false;
                if (checkBox_TestMode.Checked)
                {
                    label_Number_of_PPDU.Enabled = true;
                    textBox_Number_of_PPDU.Enabled = true;
                }
                else
                {
                    label_Number_of_PPDU.Enabled = false;
                    textBox_Number_of_PPDU.Enabled = false;
                }
            }
            else
            {
                checkBox_Sweep_MCS.Enabled = true;
                checkBox_Sweep_PPDU_Length.Enabled = true;
                label_Number_of_PPDU.Enabled = false;
                textBox_Number_of_PPDU.Enabled = false;
                textBox_Number_of_PPDU.Text = _NumberOfPPDU.ToString();
            }
        }

        /// <summary>
        /// If reading host, test mode is active if current setting or at time of read.
        /// </summary>
        /// <returns></returns>
        public bool TestModeActive()
        {
            // True if either the box is checked now or the last device read reported test mode
            // enabled.
            bool testMode = checkBox_TestMode.Checked || _TX_TestMode;
            return testMode;
        }

        /// <summary>
        /// Determine if user has selected a non-continuous transmit test mode.
        /// </summary>
        /// <returns></returns>
        public bool NonContinuousTest()
        {
            // True only for a checked test mode with continuous unchecked.
            bool nonMode = checkBox_TestMode.Checked && !checkBox_Continuous.Checked;
            return nonMode;
        }

        #region Data saving processing
        /// <summary>
        /// Determine if the user has changed any of the values read from the device.
        /// </summary>
        /// <returns>True if data has changed - will force a save function.</returns>
        public bool DataChanged()
        {
            // Compares the controls with the saved values. Once the test-mode flag matches, the
            // remaining fields are compared only when the saved flag is on, and the first
            // difference found stops the chain.
            bool bDataChanged = false;
            if (_applicationForm == null)
            {
                bDataChanged = false;
            }
            else if (_TX_TestMode != checkBox_TestMode.Checked)
            {
                bDataChanged = true;
            }
            else if (_TX_TestMode)
            {
                if (_PPDU_Length != _applicationForm.ParseTextBox(textBox_PPDU_Length))
                {
                    bDataChanged = true;
                }
                else if (_Sweep_MCS != checkBox_Sweep_MCS.Checked)
                {
                    bDataChanged = true;
                }
                else if (_Inter_PPDU_Time != _applicationForm.ParseTextBox(textBox_Inter_PPDU_Time))
                {
                    bDataChanged = true;
                }
                else if (_Sweep_PPDU_Length != checkBox_Sweep_PPDU_Length.Checked)
                {
                    bDataChanged = true;
                }
                else if (_NumberOfPPDU != _applicationForm.ParseTextBox(textBox_Number_of_PPDU))
                {
                    bDataChanged = true;
                }
                else if (_Continuous != checkBox_Continuous.Checked)
                {
                    bDataChanged = true;
                }
                else if (_TX_DataPattern != (int)((ItemWithTag)comboBox_DataPattern.SelectedItem).Tag)
                {
                    bDataChanged = true;
                }
                else if (_TX_Byte != (uint)_applicationForm.ParseTextBox(textBox_Byte))
                {
                    bDataChanged = true;
                }
                else if (_ToneMap != _applicationForm.ParseTextBox(textBox_ToneMap))
                {
                    bDataChanged = true;
                }
                else if (checkBox_TestMode.Checked && !checkBox_Continuous.Checked) // non continuous mode do not save data
                {
                    bDataChanged = true;
                }
            }

            // The zero-crossing check runs separately from the chain above, so on supporting
            // devices it can report a change even with test mode off.
            if (_applicationForm != null && (BaseMessage.PLC_Type == DeviceType.DEVICE_OFDM_PLC))
            {
                if (_ZeroCrossingDelay != _applicationForm.ParseTextBox(textBox_ZeroCrossingDelay))
                {
                    bDataChanged = true;
                }
                else if (_ZeroCrossingEnable != checkBox_ZeroCrossing.Checked)
                {
                    bDataChanged = true;
                }
            }
            else if (_applicationForm != null && BaseMessage.PLC_Type == DeviceType.DEVICE_G3_CBX && BaseMessage.FirmwareVersion >= 0x05000000)
            {
                if (_ZeroCrossingDelay != _applicationForm.ParseTextBox(textBox_ZeroCrossingDelay))
                {
                    bDataChanged = true;
                }
                else if (_ZeroCrossingEnable != checkBox_ZeroCrossing.Checked)
                {
                    bDataChanged = true;
                }
            }
            return bDataChanged;
        }

        /// <summary>
        /// Used to set message data prior to sending to device.
        /// </summary>
        public void SetMessageData(Set_PHY_TX_Test_Mode ptp)
        {
            // Flags are only ORed in and never cleared, so any bits the message already holds stay
            // set; the caller passes in a message whose flags it controls.
            if (checkBox_TestMode.Checked)
            {
                ptp.Flags |= PHY_Flags.TEST_ENABLED;
            }

            if (checkBox_Sweep_MCS.Checked)
            {
                ptp.Flags |= PHY_Flags.SWEEP_MCS;
            }

            if (checkBox_Sweep_PPDU_Length.Checked)
            {
                ptp.Flags |= PHY_Flags.SWEEP_PPDU;
            }

            if (checkBox_Continuous.Checked)
            {
                ptp.Flags |= PHY_Flags.CONTINUOUS_TX;
            }

            // The tone map text is converted into the message's subband form.
            ptp.Subbands = new Subbands(_applicationForm.ParseTextBox(textBox_ToneMap));

            // In an unchecked context the ushort cast wraps, for example 70000 becomes 4464, so
            // values above 65535 are not rejected here.
            ptp.PPDU_Length = (ushort)_applicationForm.ParseTextBox(textBox_PPDU_Length);
            ptp.Inter_PPDU_Time = _applicationForm.ParseTextBox(textBox_Inter_PPDU_Time);
            ptp.Number_Of_PPDU = (ushort)_applicationForm.ParseTextBox( textBox_Number_of_PPDU);

            // Needs a selected ItemWithTag, as in DataChanged; the pattern value is then narrowed
            // to a byte.
            ItemWithTag t = comboBox_DataPattern.SelectedItem as ItemWithTag;
            int pattern = (int)t.Tag;
            ptp.DataPattern = (byte)pattern;

            // The byte cast keeps the low eight bits, so 0x1FF becomes 0xFF.
            ptp.StaticPattern = (byte)_applicationForm.ParseTextBox(textBox_Byte);

            // With zero crossing on, the Inter_PPDU_Time field carries the zero-crossing delay
            // instead of the inter-PPDU time set above.
            if (BaseMessage.PLC_Type == DeviceType.DEVICE_OFDM_PLC)
            {
                if (checkBox_ZeroCrossing.Checked)
                {
                    ptp.Flags |= PHY_Flags.ZERO_CROSSING;
                    ptp.Inter_PPDU_Time = _applicationForm.ParseTextBox(textBox_ZeroCrossingDelay);
                }
            }
            else if (BaseMessage.PLC_Type == DeviceType.DEVICE_G3_CBX && BaseMessage.FirmwareVersion >= 0x05000000)
            {
                if (checkBox_ZeroCrossing.Checked)
                {
                    ptp.Flags |= PHY_Flags.ZERO_CROSSING;
                    ptp.Inter_PPDU_Time = _applicationForm.ParseTextBox(textBox_ZeroCrossingDelay);
                }
            }
        }

        /// <summary>
        /// Used to set message data prior to sending to device.
        /// </summary>
        public void SetMessageData(Set_G3_PHY_TX_Test_Parameters ptp)
        {
            // Defaults to disabled so the message always gets an explicit mode, whatever it held
            // before.
            ptp.TestMode = PLC_Message_Library.TestMode.G3_TX_TEST_MODE_DISABLED;
            if (checkBox_TestMode.Checked)
            {
                ptp.TestMode = PLC_Message_Library.TestMode.G3_TX_TEST_MODE_ENABLED;
            }

            ptp.Sweep_MCS = checkBox_Sweep_MCS.Checked;
            ptp.Sweep_PPDU = checkBox_Sweep_PPDU_Length.Checked;
            ptp.Continuous = checkBox_Continuous.Checked;

            // Unlike the other message, the tone map goes in as the parsed number.
            ptp.ToneMap = _applicationForm.ParseTextBox(textBox_ToneMap);

            ptp.PPDU_Length = (ushort)_applicationForm.ParseTextBox(textBox_PPDU_Length);
            // This message takes the inter-PPDU time as a ushort, so values above 65535 wrap in an
            // unchecked context.
            ptp.Inter_PPDU_Time = (ushort)_applicationForm.ParseTextBox(textBox_Inter_PPDU_Time);
            ptp.Number_PPDU = (ushort)_applicationForm.ParseTextBox(textBox_Number_of_PPDU);

            ItemWithTag i = comboBox_DataPattern.SelectedItem as ItemWithTag;
            int pattern = (int)i.Tag;
            ptp.DataPattern = (byte)pattern;

            ptp.StaticPattern = (byte)_applicationForm.ParseTextBox(textBox_Byte);

            // Both zero-crossing fields are sent for every device type; on devices without zero
            // crossing the controls were set to unchecked and "0" by UpdateData.
            ptp.ZeroCrossingEnabled = checkBox_ZeroCrossing.Checked;
            ptp.ZeroCrossingDelay = (ushort)_applicationForm.ParseTextBox(textBox_ZeroCrossingDelay);
        }

        /// <summary>
        /// Entry point from the host.
        /// </summary>
        public void UpdateData(Get_G3_PHY_TX_Test_Parameters pttp)
        {
            // The chained assignments update both the checkbox and the saved field, so a read
            // leaves DataChanged seeing no difference for these values; once handlers are wired,
            // each real change also runs its handler and DataChangedEvent.
            _TX_TestMode = checkBox_TestMode.Checked = pttp.TestMode == PLC_Message_Library.TestMode.G3_TX_TEST_MODE_ENABLED;
            // SetText writes the value into the box and returns it, and the returned value becomes
            // the saved value.
            _PPDU_Length = (int)_applicationForm.SetText(textBox_PPDU_Length, pttp.PPDU_Length);

            _Sweep_MCS = checkBox_Sweep_MCS.Checked = pttp.Sweep_MCS;
            _Inter_PPDU_Time = (int)_applicationForm.SetText(textBox_Inter_PPDU_Time, pttp.Inter_PPDU_Time);
            _Sweep_PPDU_Length = checkBox_Sweep_PPDU_Length.Checked = pttp.Sweep_PPDU;

            _NumberOfPPDU = (int)_applicationForm.SetText(textBox_Number_of_PPDU, pttp.Number_PPDU);
            _Continuous = checkBox_Continuous.Checked = pttp.Continuous;

            // The tone map is updated only when the device reports test mode on; otherwise both
            // the box and _ToneMap keep their previous contents.
            if (_TX_TestMode)
            {
                // Formatted as eight hex digits, so 255 is shown as 0x000000FF.
                _ToneMap = _applicationForm.SetText(textBox_ToneMap, pttp.ToneMap, "0x{0:X8}");
            }

            _TX_DataPattern = (int)pttp.DataPattern;
            if (_TX_DataPattern == 0) _TX_DataPattern = 2; // Default.
            _applicationForm.SetComboBox(comboBox_DataPattern, _TX_DataPattern);

            // Shown as two hex digits, so 10 becomes 0x0A.
            _TX_Byte = _applicationForm.SetText(textBox_Byte, pttp.StaticPattern, "0x{0:X2}");

            if (BaseMessage.PLC_Type == DeviceType.DEVICE_OFDM_PLC)
            {
                _ZeroCrossingEnable = checkBox_ZeroCrossing.Checked = pttp.ZeroCrossingEnabled;
                _ZeroCrossingDelay = (int)_applicationForm.SetText(textBox_ZeroCrossingDelay, pttp.ZeroCrossingDelay);
            }
            else if (BaseMessage.PLC_Type == DeviceType.DEVICE_G3_CBX && BaseMessage.FirmwareVersion >= 0x05000000)
            {
                _ZeroCrossingEnable = checkBox_ZeroCrossing.Checked = pttp.ZeroCrossingEnabled;
                _ZeroCrossingDelay = (int)_applicationForm.SetText(textBox_ZeroCrossingDelay, pttp.ZeroCrossingDelay);
            }
            else
            {
                // Devices without zero-crossing support get cleared values so that DataChanged and
                // SetMessageData read consistent defaults.
                _ZeroCrossingEnable = false;
                checkBox_ZeroCrossing.Checked = false;
                textBox_ZeroCrossingDelay.Text = "0";
            }



            // trigger other updates
            checkBox_TestMode_CheckedChanged(null, null);
        }

        /// <summary>
        /// Entry point from the host.
        /// </summary>
        public void UpdateData(PHY_Parameters pp)
        {
            // Update these but they are disabled.
            _TX_TestMode = _applicationForm.SetCheck(checkBox_TestMode, (uint)pp.Flags, (uint)PHY_Flags.TEST_ENABLED);
            // SetCheck tests the given flag mask against pp.Flags, sets the checkbox and returns
            // the bool saved here; the same pattern is used for each flag below.
            _PPDU_Length = (int)_applicationForm.SetText(textBox_PPDU_Length, pp.PPDU_Length);

            // Update these but they are disabled.
            _Sweep_MCS = _applicationForm.SetCheck(checkBox_Sweep_MCS, (uint)pp.Flags, (uint)PHY_Flags.SWEEP_MCS);
            _Inter_PPDU_Time = (int)_applicationForm.SetText(textBox_Inter_PPDU_Time, pp.Inter_PPDU_Time);

            // Update these but they are disabled.
            _Sweep_PPDU_Length = _applicationForm.SetCheck(checkBox_Sweep_PPDU_Length, (uint)pp.Flags, (uint)PHY_Flags.SWEEP_PPDU);
            _NumberOfPPDU = (int)_applicationForm.SetText(textBox_Number_of_PPDU, pp.Number_Of_PPDU);

            // Update these but they are disabled.
            _Continuous = _applicationForm.SetCheck(checkBox_Continuous, (uint)pp.Flags, (uint)PHY_Flags.CONTINUOUS_TX);

            // As in the G3 overload, the tone map is updated only when test mode is reported on.
            if (_TX_TestMode)
            {
                // No format string is given here, unlike the G3 overload's eight-digit hex.
                _ToneMap = _applicationForm.SetText(textBox_ToneMap, pp.Subbands.ToUInt32());
            }


            // DataPatternTX gets the same 0-to-2 replacement as the other read path before it
            // selects the combo entry.
            _TX_DataPattern = (int)pp.DataPatternTX;
            if (_TX_DataPattern == 0) _TX_DataPattern = 2; // Default.
            _applicationForm.SetComboBox(comboBox_DataPattern, _TX_DataPattern);

            _TX_Byte = _applicationForm.SetText(textBox_Byte, pp.StaticPatternTX, "0x{0:X2}");

            // Not currently supported
            _ZeroCrossingEnable = false;
            // This message carries no zero-crossing fields, so they are reset on every read.
            checkBox_ZeroCrossing.Checked = false;
            textBox_ZeroCrossingDelay.Text = "0";
            
            // trigger other updates
            checkBox_TestMode_CheckedChanged(null, null);
        }
        #endregion

        /// <summary>
        /// Switch the device to point-to-point mode if needed and enable link quality reporting.
        /// Requested by test calls from the user.
        /// </summary>
        public void EnableTest()
        {
            // The work runs on its own thread because SetPointToPoint waits for a response and
            // sleeps for over two seconds, which would otherwise block the UI.
            ThreadStart ts = (() =>
            {
                // The link-quality report is queued only when a mode change was attempted; if the
                // device is already point-to-point or star, or test mode is off, nothing is sent.
                if (SetPointToPoint())
                {
                    EnableLinkQualityReport();
                }
            });

            Thread threadET = new Thread(ts) { Name = "Enabling TX PHY Test Thread" };
            threadET.Start();
        }

        /// <summary>
        /// This is used when the EnableTest function is called.
        /// </summary>
        public void EnableLinkQualityReport()
        {
            // Builds the control mask from the test-mode box; both branches use a report interval
            // of 3.
            Link_Quality_Control tp = new Link_Quality_Control();
            if (checkBox_TestMode.Checked)
            {
                tp.ControlMask = LinkQualityControlMask.Rx_Rep_Disable | LinkQualityControlMask.Tx_Rep_Disable
                    | LinkQualityControlMask.Tone_Map_Enable;
                tp.ReportInterval = 3;
            }
            else
            {
                tp.ControlMask = LinkQualityControlMask.Disable_All;
                tp.ReportInterval = 3;
            }

            // Queued on the shared send queue; this method does not wait for a reply.
            BasicForm._sendQueue.QueueMessage(tp);
        }

        /// <summary>
        /// Check if device is in point-to-point.  If not then set the
        /// device to point-to-point mode.  It will also send a request system
        /// information request to store current values.
        /// </summary>
        /// <returns>Return true if changed mode (and will redetect).</returns>
        private bool SetPointToPoint()
        {
            // Only acts when test mode is checked and the device is neither point-to-point nor
            // star; in all other cases it returns false without sending anything.
            bool changed = false;
            if (checkBox_TestMode.Checked && (BaseMessage.PLC_Mode != DeviceMode.NETWORK_MODE_POINT_TO_POINT && BaseMessage.PLC_Mode != DeviceMode.NETWORK_MODE_STAR))
            {
                Request_System_Information request = new Request_System_Information();
                // Set before the request is sent, so the method returns true even if the wait
                // times out or the reply is not System_Information.
                changed = true;
                BasicForm._sendQueue.QueueMessage(request);
                try
                {
                    // Blocks until a reply with the request's id arrives; a timeout is caught
                    // below and any other exception propagates to the calling thread.
                    iBaseMessage m = BasicForm.WaitForResponse(request.Id);

                    if (m is System_Information)
                    {
                        System_Information rsi = m as System_Information;

                        // Copies the identity and reply settings from the current system
                        // information so that only the device mode changes to point-to-point.
                        Load_Configuration lastConfig = new Load_Configuration();
                        lastConfig.DeviceMode = DeviceMode.NETWORK_MODE_POINT_TO_POINT;
                        lastConfig.AppyReply = rsi.ApplyRpy;
                        lastConfig.AutoMode = rsi.AutoMode;
                        lastConfig.SerialNumberLength = rsi.PLC_SerialNumberLength;
                        lastConfig.SerialNumber = rsi.PLC_SerialNumber;
                        lastConfig.EUI = rsi.EUI;

                        BasicForm._sendQueue.QueueMessage(lastConfig);

                        // The short pause comes between queuing the configuration and the reset
                        // request, and the two-second pause after the reset comes before the
                        // caller queues anything further.
                        Thread.Sleep(100);

                        // Issues a shutdown with the LOAD_DEFAULT_SETTINGS reset type after the
                        // new configuration.
                        Request_Shut_Down loadDefaults = new Request_Shut_Down() { ResetType = ResetType.LOAD_DEFAULT_SETTINGS };
                        BasicForm._sendQueue.QueueMessage(loadDefaults);

                        Thread.Sleep(2000);
                    }
                }
                catch (MessageTimeOutException)
                {
                    MessageBox.Show("Unable to set the mode to Point-to-Point mode.", "Mode Change Failed", 
                        MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return (changed);
        }

        /// <summary>
        /// The sender is not used, so the method is also called directly with nulls. With zero
        /// crossing on, the inter-PPDU time is forced to 0 and locked while the delay becomes
        /// editable; with it off, the saved inter-PPDU time returns and the delay is reset to 0 and
        /// locked.
        /// </summary>
        private void checkBox_ZeroCrossing_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_ZeroCrossing.Checked)
            {
                label_Inter_PPDU_Time.Enabled = false;
                textBox_Inter_PPDU_Time.Enabled = false;
                textBox_Inter_PPDU_Time.Text = "0";
                textBox_ZeroCrossingDelay.Enabled = true;
                label_ZeroCrossingDelay.Enabled = true;
            }
            else
            {
                label_Inter_PPDU_Time.Enabled = true;
                textBox_Inter_PPDU_Time.Enabled = true;
                textBox_Inter_PPDU_Time.Text = _Inter_PPDU_Time.ToString();

                textBox_ZeroCrossingDelay.Enabled = false;
                textBox_ZeroCrossingDelay.Text = "0";
                label_ZeroCrossingDelay.Enabled = false;
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            // Releases the designer container, and with it the tooltip, only on an explicit
            // dispose; the base class disposes the child controls.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Designer layout. The sweep boxes start disabled, the tone map and zero-crossing fields
        /// start hidden, and only the zero-crossing handler is wired here; SetFieldVisibility wires
        /// the rest and adjusts visibility.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            groupBox_TransmitTest = new GroupBox();
            textBox_ToneMap = new TextBox();
            label_ToneMap = new Label();
            textBox_ZeroCrossingDelay = new TextBox();
            label_ZeroCrossingDelay = new Label();
            checkBox_ZeroCrossing = new CheckBox();
            textBox_Byte = new TextBox();
            label_Byte = new Label();
            label_DataPatterm = new Label();
            comboBox_DataPattern = new ComboBox();
            checkBox_Continuous = new CheckBox();
            checkBox_Sweep_PPDU_Length = new CheckBox();
            checkBox_Sweep_MCS = new CheckBox();
            textBox_Number_of_PPDU = new TextBox();
            label_Number_of_PPDU = new Label();
            textBox_Inter_PPDU_Time = new TextBox();
            label_Inter_PPDU_Time = new Label();
            textBox_PPDU_Length = new TextBox();
            label_PPDU_Length = new Label();
            checkBox_TestMode = new CheckBox();
            toolTip_PHY_TransmitTest = new ToolTip(components);
            groupBox_TransmitTest.SuspendLayout();
            SuspendLayout();
            // 
            // groupBox_TransmitTest
            // 
            groupBox_TransmitTest.BackColor = Color.White;
            groupBox_TransmitTest.Controls.Add(textBox_ToneMap);
            groupBox_TransmitTest.Controls.Add(label_ToneMap);
            groupBox_TransmitTest.Controls.Add(textBox_ZeroCrossingDelay);
            groupBox_TransmitTest.Controls.Add(label_ZeroCrossingDelay);
            groupBox_TransmitTest.Controls.Add(checkBox_ZeroCrossing);
            groupBox_TransmitTest.Controls.Add(textBox_Byte);
            groupBox_TransmitTest.Controls.Add(label_Byte);
            groupBox_TransmitTest.Controls.Add(label_DataPatterm);
            groupBox_TransmitTest.Controls.Add(comboBox_DataPattern);
            groupBox_TransmitTest.Controls.Add(checkBox_Continuous);
            groupBox_TransmitTest.Controls.Add(checkBox_Sweep_PPDU_Length);
            groupBox_TransmitTest.Controls.Add(checkBox_Sweep_MCS);
            groupBox_TransmitTest.Controls.Add(textBox_Number_of_PPDU);
            groupBox_TransmitTest.Controls.Add(label_Number_of_PPDU);
            groupBox_TransmitTest.Controls.Add(textBox_Inter_PPDU_Time);
            groupBox_TransmitTest.Controls.Add(label_Inter_PPDU_Time);
            groupBox_TransmitTest.Controls.Add(textBox_PPDU_Length);
            groupBox_TransmitTest.Controls.Add(label_PPDU_Length);
            groupBox_TransmitTest.Controls.Add(checkBox_TestMode);
            groupBox_TransmitTest.Location = new Point(3, 2);
            groupBox_TransmitTest.Name = "groupBox_TransmitTest";
            groupBox_TransmitTest.Size = new Size(332, 190);
            groupBox_TransmitTest.TabIndex = 3;
            groupBox_TransmitTest.TabStop = false;
            groupBox_TransmitTest.Text = "PHY Transmit Test";
            // 
            // textBox_ToneMap
            // 
            textBox_ToneMap.Location = new Point(92, 132);
            textBox_ToneMap.Name = "textBox_ToneMap";
            textBox_ToneMap.Size = new Size(73, 20);
            textBox_ToneMap.TabIndex = 17;
            textBox_ToneMap.Text = "0xFFFFFFFF";
            textBox_ToneMap.Visible = false;
            // 
            // label_ToneMap
            // 
            label_ToneMap.AutoSize = true;
            label_ToneMap.Location = new Point(10, 136);
            label_ToneMap.Name = "label_ToneMap";
            label_ToneMap.Size = new Size(82, 13);
            label_ToneMap.TabIndex = 16;
            label_ToneMap.Text = "Tone Map (hex)";
            label_ToneMap.Visible = false;
            // 
            // textBox_ZeroCrossingDelay
            // 
            textBox_ZeroCrossingDelay.Location = new Point(273, 159);
            textBox_ZeroCrossingDelay.Name = "textBox_ZeroCrossingDelay";
            textBox_ZeroCrossingDelay.RightToLeft = RightToLeft.Yes;
            textBox_ZeroCrossingDelay.Size = new Size(49, 20);
            textBox_ZeroCrossingDelay.TabIndex = 15;
            textBox_ZeroCrossingDelay.Text = "0";
            textBox_ZeroCrossingDelay.Visible = false;
            // 
            // label_ZeroCrossingDelay
            // 
            label_ZeroCrossingDelay.AutoSize = true;
            label_ZeroCrossingDelay.Location = new Point(144, 163);
            label_ZeroCrossingDelay.Name = "label_ZeroCrossingDelay";
            label_ZeroCrossingDelay.Size = new Size(124, 13);
            label_ZeroCrossingDelay.TabIndex = 14;
            label_ZeroCrossingDelay.Text = "Zero Crossing Delay (ms)";
            label_ZeroCrossingDelay.Visible = false;
            // 
            // checkBox_ZeroCrossing
            // 
            checkBox_ZeroCrossing.AutoSize = true;
            checkBox_ZeroCrossing.BackColor = Color.White;
            checkBox_ZeroCrossing.Location = new Point(13, 163);
            checkBox_ZeroCrossing.Name = "checkBox_ZeroCrossing";
            checkBox_ZeroCrossing.Size = new Size(127, 17);
            checkBox_ZeroCrossing.TabIndex = 13;
            checkBox_ZeroCrossing.Text = "Enable Zero Crossing";
            checkBox_ZeroCrossing.UseVisualStyleBackColor = false;
            checkBox_ZeroCrossing.Visible = false;
            checkBox_ZeroCrossing.CheckedChanged += new EventHandler(checkBox_ZeroCrossing_CheckedChanged);
            // 
            // textBox_Byte
            // 
            textBox_Byte.Location = new Point(273, 132);
            textBox_Byte.Name = "textBox_Byte";
            textBox_Byte.RightToLeft = RightToLeft.Yes;
            textBox_Byte.Size = new Size(47, 20);
            textBox_Byte.TabIndex = 10;
            textBox_Byte.Tag = "0";
            textBox_Byte.Text = "0";
            // 
            // label_Byte
            // 
            label_Byte.AutoSize = true;
            label_Byte.Location = new Point(207, 136);
            label_Byte.Name = "label_Byte";
            label_Byte.Size = new Size(54, 13);
            label_Byte.TabIndex = 12;
            label_Byte.Text = "Byte (hex)";
            // 
            // label_DataPatterm
            // 
            label_DataPatterm.AutoSize = true;
            label_DataPatterm.Location = new Point(144, 106);
            label_DataPatterm.Name = "label_DataPatterm";
            label_DataPatterm.Size = new Size(67, 13);
            label_DataPatterm.TabIndex = 11;
            label_DataPatterm.Text = "Data Pattern";
            // 
            // comboBox_DataPattern
            // 
            comboBox_DataPattern.BackColor = Color.White;
            comboBox_DataPattern.FormattingEnabled = true;
            comboBox_DataPattern.Location = new Point(217, 104);
            comboBox_DataPattern.Name = "comboBox_DataPattern";
            comboBox_DataPattern.Size = new Size(103, 21);
            comboBox_DataPattern.TabIndex = 4;
            // 
            // checkBox_Continuous
            // 
            checkBox_Continuous.AutoSize = true;
            checkBox_Continuous.BackColor = Color.White;
            checkBox_Continuous.Location = new Point(13, 106);
            checkBox_Continuous.Name = "checkBox_Continuous";
            checkBox_Continuous.Size = new Size(79, 17);
            checkBox_Continuous.TabIndex = 5;
            checkBox_Continuous.Text = "Continuous";
            checkBox_Continuous.UseVisualStyleBackColor = false;
            // 
            // checkBox_Sweep_PPDU_Length
            // 
            checkBox_Sweep_PPDU_Length.AutoSize = true;
            checkBox_Sweep_PPDU_Length.BackColor = Color.White;
            checkBox_Sweep_PPDU_Length.Enabled = false;
            checkBox_Sweep_PPDU_Length.Location = new Point(13, 74);
            checkBox_Sweep_PPDU_Length.Name = "checkBox_Sweep_PPDU_Length";
            checkBox_Sweep_PPDU_Length.Size = new Size(113, 17);
            checkBox_Sweep_PPDU_Length.TabIndex = 7;
            checkBox_Sweep_PPDU_Length.Text = "Sweep PPDU Len";
            checkBox_Sweep_PPDU_Length.UseVisualStyleBackColor = false;
            // 
            // checkBox_Sweep_MCS
            // 
            checkBox_Sweep_MCS.AutoSize = true;
            checkBox_Sweep_MCS.BackColor = Color.White;
            checkBox_Sweep_MCS.Enabled = false;
            checkBox_Sweep_MCS.Location = new Point(13, 46);
            checkBox_Sweep_MCS.Name = "checkBox_Sweep_MCS";
            checkBox_Sweep_MCS.Size = new Size(85, 17);
            checkBox_Sweep_MCS.TabIndex = 6;
            checkBox_Sweep_MCS.Text = "Sweep MCS";
            checkBox_Sweep_MCS.UseVisualStyleBackColor = false;
            // 
            // textBox_Number_of_PPDU
            // 
            textBox_Number_of_PPDU.BackColor = Color.White;
            textBox_Number_of_PPDU.Location = new Point(276, 71);
            textBox_Number_of_PPDU.Name = "textBox_Number_of_PPDU";
            textBox_Number_of_PPDU.RightToLeft = RightToLeft.Yes;
            textBox_Number_of_PPDU.Size = new Size(44, 20);
            textBox_Number_of_PPDU.TabIndex = 3;
            textBox_Number_of_PPDU.Tag = "0";
            textBox_Number_of_PPDU.Text = "0";
            toolTip_PHY_TransmitTest.SetToolTip(textBox_Number_of_PPDU, "Number of PPDU Packets per test");
            // 
            // label_Number_of_PPDU
            // 
            label_Number_of_PPDU.AutoSize = true;
            label_Number_of_PPDU.Location = new Point(144, 75);
            label_Number_of_PPDU.Name = "label_Number_of_PPDU";
            label_Number_of_PPDU.Size = new Size(131, 13);
            label_Number_of_PPDU.TabIndex = 5;
            label_Number_of_PPDU.Text = "Number of PPDU / setting";
            toolTip_PHY_TransmitTest.SetToolTip(label_Number_of_PPDU, "Number of PPDU Packets per test");
            // 
            // textBox_Inter_PPDU_Time
            // 
            textBox_Inter_PPDU_Time.BackColor = Color.White;
            textBox_Inter_PPDU_Time.Location = new Point(276, 44);
            textBox_Inter_PPDU_Time.Name = "textBox_Inter_PPDU_Time";
            textBox_Inter_PPDU_Time.RightToLeft = RightToLeft.Yes;
            textBox_Inter_PPDU_Time.Size = new Size(44, 20);
            textBox_Inter_PPDU_Time.TabIndex = 2;
            textBox_Inter_PPDU_Time.Tag = "0";
            textBox_Inter_PPDU_Time.Text = "0";
            toolTip_PHY_TransmitTest.SetToolTip(textBox_Inter_PPDU_Time, "This value is multiplied by 10 us by the PLC");
            // 
            // label_Inter_PPDU_Time
            // 
            label_Inter_PPDU_Time.AutoSize = true;
            label_Inter_PPDU_Time.Location = new Point(144, 47);
            label_Inter_PPDU_Time.Name = "label_Inter_PPDU_Time";
            label_Inter_PPDU_Time.Size = new Size(122, 13);
            label_Inter_PPDU_Time.TabIndex = 3;
            label_Inter_PPDU_Time.Text = "Inter-PPDU Time (10 us)";
            toolTip_PHY_TransmitTest.SetToolTip(label_Inter_PPDU_Time, "Time between PPDU packets");
            // 
            // textBox_PPDU_Length
            // 
            textBox_PPDU_Length.BackColor = Color.White;
            textBox_PPDU_Length.Location = new Point(276, 17);
            textBox_PPDU_Length.Name = "textBox_PPDU_Length";
            textBox_PPDU_Length.RightToLeft = RightToLeft.Yes;
            textBox_PPDU_Length.Size = new Size(44, 20);
            textBox_PPDU_Length.TabIndex = 1;
            textBox_PPDU_Length.Tag = "0";
            textBox_PPDU_Length.Text = "0";
            toolTip_PHY_TransmitTest.SetToolTip(textBox_PPDU_Length, "The size in bytes of the PPDU data packet");
            // 
            // label_PPDU_Length
            // 
            label_PPDU_Length.AutoSize = true;
            label_PPDU_Length.Location = new Point(144, 21);
            label_PPDU_Length.Name = "label_PPDU_Length";
            label_PPDU_Length.Size = new Size(112, 13);
            label_PPDU_Length.TabIndex = 1;
            label_PPDU_Length.Text = "PPDU Payload (bytes)";
            toolTip_PHY_TransmitTest.SetToolTip(label_PPDU_Length, "PHY Protocol Data Unit");
            // 
            // checkBox_TestMode
            // 
            checkBox_TestMode.AutoSize = true;
            checkBox_TestMode.BackColor = Color.White;
            checkBox_TestMode.Location = new Point(13, 19);
            checkBox_TestMode.Name = "checkBox_TestMode";
            checkBox_TestMode.Size = new Size(130, 17);
            checkBox_TestMode.TabIndex = 0;
            checkBox_TestMode.Text = "Enable TX Test Mode";
            checkBox_TestMode.UseVisualStyleBackColor = false;
            // 
            // TX_TestParametersControl
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            BackColor = Color.White;
            Controls.Add(groupBox_TransmitTest);
            Name = "TX_TestParametersControl";
            Size = new Size(339, 195);
            groupBox_TransmitTest.ResumeLayout(false);
            groupBox_TransmitTest.PerformLayout();
            ResumeLayout(false);
        }
        #endregion
    }
}
