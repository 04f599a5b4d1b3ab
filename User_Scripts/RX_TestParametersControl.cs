/*
 * A user control for editing receive PHY test parameters: a test-mode checkbox, a data-pattern
 * combo box and a static byte text box. SetFieldVisibility must run first with a non-null form,
 * because it stores the form that most methods call through and attaches the input handlers.
 * UpdateData copies a device reply into both the controls and the cached _RX_ fields, DataChanged
 * compares the controls against that cache, and SetParameters copies the controls into an outgoing
 * message. EnableTest works on a worker thread, switching the device to repeater mode with a hard
 * reset when test mode is checked, then queuing link quality control messages.
 */
using System;
using System.Drawing;
using System.Text;
using System.Threading;
using System.Windows.Forms;

using A=ApplicationSuiteLibrary;
using BF = System_GUI.Basic.BasicForm;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using System_GUI;

namespace User_Scripts
{
    public partial class RX_TestParametersControl : UserControl
    {
        /// <summary>
        /// Raised by the checkbox handler with the new checked state, after the dependent controls
        /// have been enabled or disabled.
        /// </summary>
        public delegate void ControlEventStatusChanged(bool status);
        public event ControlEventStatusChanged RX_TestModeChanged;

        /// <summary>
        /// Values last loaded by UpdateData; DataChanged compares the controls against these to
        /// tell whether the user edited anything.
        /// </summary>
        private bool _RX_TestMode;
        private int _RX_DataPattern;
        private UInt32 _RX_Byte;

        private A.ApplicationForm _applicationForm;

        /// <summary>
        /// Raised by each input handler with that handler's sender, which is null when a handler is
        /// called directly rather than by the control.
        /// </summary>
        public EventHandler DataChangedEvent;

        public RX_TestParametersControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Handlers are attached here rather than in InitializeComponent, so none runs before
        /// _applicationForm is set; a null form shows a message and returns with no handlers
        /// attached.
        /// </summary>
        public void SetFieldVisibility(A.ApplicationForm form)
        {
            _applicationForm = form;

            if (_applicationForm == null)
            {
                StringBuilder sb = new StringBuilder();
                sb.AppendFormat("Form not a Applicatin Form");
                MessageBox.Show(sb.ToString());
                return;
            }

            this.checkBox_ReceiveTestMode.CheckedChanged += new System.EventHandler(this.checkBox_ReceiveTestMode_CheckedChanged);
            this.comboBox_Receive_Data_Pattern.SelectedIndexChanged += new System.EventHandler(this.comboBox_Receive_Data_Pattern_SelectedIndexChanged);
            this.textBox_ReceiveByte.TextChanged += new System.EventHandler(this.textBox_ReceiveByte_TextChanged);
            _applicationForm.ValidateNumericTextBox(this.textBox_ReceiveByte, true);


            // The direct call runs the unchecked branch, which disables the pattern and byte
            // inputs and selects the default pattern 2.
            checkBox_ReceiveTestMode_CheckedChanged(null, null);
            checkBox_ReceiveTestMode.Enabled = true;
            // The box starts unchecked, so this assignment raises no CheckedChanged; the initial
            // state comes from the direct call above.
            checkBox_ReceiveTestMode.Checked = false;
        }

        public bool TestMode
        {
            get { return checkBox_ReceiveTestMode.Checked; }
            set { checkBox_ReceiveTestMode.Checked = value; }
        }

        public void UpdateData(Get_G3_PHY_RX_Test_Parameters prtp)
        {			
			// Setting Checked can raise CheckedChanged, whose handler fills the combo and text box
			// from the old cached pattern and byte; the lines below then replace them with the
			// reply's values.
			this._RX_TestMode = checkBox_ReceiveTestMode.Checked = prtp.TestMode == PLC_Message_Library.TestMode.Enabled;
			this._RX_DataPattern = prtp.DataPattern;
			// Pattern 0 is treated as unset and becomes 2, the same default the checkbox handler
			// uses.
			if(_RX_DataPattern == 0) _RX_DataPattern = 2;

			_applicationForm.SetComboBox(this.comboBox_Receive_Data_Pattern, _RX_DataPattern);
            // Caches what SetText returns as the loaded byte, the value DataChanged compares the
            // parsed text box against.
            _RX_Byte = _applicationForm.SetText(this.textBox_ReceiveByte, (uint)prtp.StaticPattern, "0x{0:X2}");
		}

        public void UpdateData(PHY_Parameters pp)
        {
            // Here test mode comes from the TestMode bit of pp.Flags, and the cached state is
            // whatever SetCheck returns.
            this._RX_TestMode = _applicationForm.SetCheck(this.checkBox_ReceiveTestMode, (uint)pp.Flags, (uint)PHY_RX_Flags.TestMode);
            this._RX_DataPattern = pp.DataPatternRX;
            if (_RX_DataPattern == 0) _RX_DataPattern = 2;

            _applicationForm.SetComboBox(this.comboBox_Receive_Data_Pattern, _RX_DataPattern);
            _RX_Byte = _applicationForm.SetText(this.textBox_ReceiveByte, (uint)pp.StaticPatternRX, "0x{0:X2}");
        }

        /// <summary>
        /// True if the box is ticked now or the last loaded state had test mode on, so an unapplied
        /// uncheck still counts as active.
        /// </summary>
        public bool TestModeActive()
        {
            bool active = checkBox_ReceiveTestMode.Checked || _RX_TestMode;
            return active;
        }

        void DataChanged(object sender, EventArgs e)
        {
            if(DataChangedEvent != null)
                DataChangedEvent(sender, e);
        }

        /// <summary>
        /// Checks in order: no form means no change, a test-mode mismatch is a change, and pattern
        /// and byte are compared only when the loaded test mode is on, so edits made with test mode
        /// off are not reported.
        /// </summary>
        public bool DataChanged()
        {
            bool changed = false;

            if (_applicationForm == null)
            {
                changed = false;
            }
            else if (_RX_TestMode != this.checkBox_ReceiveTestMode.Checked)
            {
                changed = true;
            }
            else if (_RX_TestMode)
            {
                // Requires the combo's selected item to be an ItemWithTag holding an int tag.
                if (_RX_DataPattern != (int)((A.ItemWithTag)this.comboBox_Receive_Data_Pattern.SelectedItem).Tag)
                {
                    changed = true;
                }
                else if (_RX_Byte != _applicationForm.ParseTextBox(textBox_ReceiveByte))
                {
                  changed = true;
                }
            }

            return changed;
        }

        private void textBox_ReceiveByte_TextChanged(object sender, EventArgs e)
        {
            if (DataChangedEvent != null)
                DataChangedEvent(sender, e);
        }

        /// <summary>
        /// Only the USER pattern allows editing the byte; any other pattern disables it and resets
        /// its text to "0x00", which raises TextChanged and DataChangedEvent before this handler
        /// raises its own.
        /// </summary>
        private void comboBox_Receive_Data_Pattern_SelectedIndexChanged(object sender, EventArgs e)
        {
            A.ItemWithTag item = this.comboBox_Receive_Data_Pattern.SelectedItem as A.ItemWithTag;

            if ((int)item.Tag == (int)DataPatternType.USER)
            {
                label_ReceiveByte.Enabled = true;
                textBox_ReceiveByte.Enabled = true;
            }
            else
            {
                label_ReceiveByte.Enabled = false;
                textBox_ReceiveByte.Enabled = false;
                textBox_ReceiveByte.Text = "0x00";
            }

            if (DataChangedEvent != null)
                DataChangedEvent(sender, e);
        }
            
        /// <summary>
        /// Unchecked disables every pattern input; checked restores the cached pattern and byte
        /// into the controls, enables the combo, then reruns the pattern handler so the byte box's
        /// enabled state follows the selected pattern.
        /// </summary>
        private void checkBox_ReceiveTestMode_CheckedChanged(object sender, EventArgs e)
        {
            if (checkBox_ReceiveTestMode.Checked == false)
            {
				this.comboBox_Receive_Data_Pattern.Enabled = false;
				this.textBox_ReceiveByte.Enabled = false;
				this.label_ReceiveByte.Enabled = false;
				this.label_Reveice_DataPattern.Enabled = false;

				if (_RX_DataPattern == 0) _RX_DataPattern = 2;
				_applicationForm.SetComboBox(this.comboBox_Receive_Data_Pattern, _RX_DataPattern);                
			}
			else
			{
				// Check to see that a valid data pattern is in the control.
                if (_RX_DataPattern == 0)
                {
                    _RX_DataPattern = 2;                  
                }
                
                _applicationForm.SetComboBox(this.comboBox_Receive_Data_Pattern, _RX_DataPattern);
                _applicationForm.SetText(this.textBox_ReceiveByte, _RX_Byte, "0x{0:X2}");
                
				this.label_Reveice_DataPattern.Enabled = true;
				this.comboBox_Receive_Data_Pattern.Enabled = true;

				comboBox_Receive_Data_Pattern_SelectedIndexChanged(null, null);							
			}

            // Listeners are notified only after the controls' enabled states have been updated.
            if (RX_TestModeChanged != null)
                RX_TestModeChanged(checkBox_ReceiveTestMode.Checked);

            if (DataChangedEvent != null)
                DataChangedEvent(sender, e);
        }

        public void SetParameters(Set_G3_PHY_RX_Test_Parameters prp)
        {
            // Disabled is written first, so the field is always set explicitly, then overridden
            // when the box is checked.
            prp.TestMode = PLC_Message_Library.TestMode.Disabled;
            if (checkBox_ReceiveTestMode.Checked)
                prp.TestMode = PLC_Message_Library.TestMode.Enabled;

            A.ItemWithTag item = this.comboBox_Receive_Data_Pattern.SelectedItem as A.ItemWithTag;

            prp.DataPattern = (byte)(int)item.Tag;
            // The cast keeps only the low byte, so a parsed 0x1FF is sent as 0xFF.
            prp.StaticPattern = (byte)_applicationForm.ParseTextBox(this.textBox_ReceiveByte);
        }

        public void SetParameters(Set_PHY_RX_Test_Mode prp)
        {
            // The flag is only ORed in; an unchecked box leaves whatever bits prp.Flags already
            // holds.
            if (checkBox_ReceiveTestMode.Checked)
                prp.Flags |= PHY_RX_Flags.TestMode;

            A.ItemWithTag item = this.comboBox_Receive_Data_Pattern.SelectedItem as A.ItemWithTag;
            prp.DataPattern = (byte)(int)item.Tag;
            prp.StaticPattern = (byte)_applicationForm.ParseTextBox(this.textBox_ReceiveByte);
        }

        public void EnableTest()
        {
            // Both steps sleep or wait for a reply, so they run off the calling thread; the mode
            // switch completes before link quality reporting is configured.
            Thread t = new Thread(delegate()
            {
                SetPointToPoint();
                EnableLinkQualityReport();
            });

            t.Name = "Enabling TX PHY Test Thread";
            t.Start();
        }

        public void EnableLinkQualityReport()
        {
            Link_Quality_Control lqr = new Link_Quality_Control();
            // Reporting is first disabled with a 5 interval; only in test mode is it re-enabled
            // 500 ms later, reusing the same message object.
            lqr.ControlMask = LinkQualityControlMask.Disable_All;
            lqr.ReportInterval = 5;

            BF._sendQueue.QueueMessage(lqr);

            if (this.checkBox_ReceiveTestMode.Checked)
            {
                Thread.Sleep(500);

                lqr.ControlMask = LinkQualityControlMask.Enable_All;
                lqr.ReportInterval = 5;
                BF._sendQueue.QueueMessage(lqr);
            }
        }

        /// <summary>
        /// Acts only when test mode is checked and the device is neither repeater nor proxy;
        /// returns true whenever the request was sent, even if it timed out or the reply was
        /// another type.
        /// </summary>
        private bool SetPointToPoint()
        {
            bool mod = false;

            if ((checkBox_ReceiveTestMode.Checked) && (BaseMessage.PLC_Mode != DeviceMode.DeviceRepeater) && (BaseMessage.PLC_Mode != DeviceMode.DeviceProxy))
            {
                Request_System_Information rsi = new Request_System_Information();
                mod = true;

                BF._sendQueue.QueueMessage(rsi);
                try
                {
                    // A timeout lands in the catch below; a reply of any other type falls through
                    // with no configuration sent.
                    A.iBaseMessage reply = BF.WaitForResponse(rsi.Id);
                    if (reply is System_Information)
                    {
                        System_Information si = reply as System_Information;

                        Load_Configuration lc = new Load_Configuration();
                        lc.DeviceMode = DeviceMode.DeviceRepeater;
                        lc.AppyReply = true;
                        lc.AutoMode = AutoMode.AutoModeWithConfig;;
                        lc.SerialNumberLength = 6;
                        lc.SerialNumber = new byte[] { 1, 2, 3, 4, 5, 6 };
                        lc.EUI = new byte[] { 6, 5, 4, 3, 2, 1 };
                        BF._sendQueue.QueueMessage(lc);

                        // Waits 100 ms after queuing the configuration before the hard reset, then
                        // 2 s after the reset before returning.
                        System.Threading.Thread.Sleep(100);

                        Request_Shut_Down rsd = new Request_Shut_Down();
                        rsd.ResetType = ResetType.HardReset;
                        BF._sendQueue.QueueMessage(rsd);

                        System.Threading.Thread.Sleep(2000);
                    }
                }

                catch (A.MessageTimeOutException)
                {
                    MessageBox.Show("Unable to set the mode to Point-to-Point mode.", "Mode Change Failed", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }

            return mod;
        }
    }
}
