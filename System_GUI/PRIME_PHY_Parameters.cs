/*
 * Shows and edits PRIME PHY settings as a panel of caption/value label pairs plus three modulation
 * radio buttons. Device reports reach the panel through the public SetValue, which moves to the UI
 * thread, dispatches on the exact message type and rewrites the matching labels and radio
 * selection. Choosing a modulation by hand starts a worker thread running SetPHYParameters, which
 * queues a PRIME TX parameter message and then a PRIME RX parameter message, waiting for a status
 * reply after each. The report path and the radio handlers share the _settingFromDevice flag,
 * which keeps a reported modulation from being treated as a user choice.
 */
using System;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using Dynamic_Forms;
using TX_PHY_FLAGS = PLC_Message_Library.PHY_TX_Flags;
using RX_PHY_FLAGS = PLC_Message_Library.PHY_RX_Flags;

namespace System_GUI
{
    /// <summary>
    /// Every control is created once in the constructor; later calls change only label text, radio
    /// Checked and Enabled state, visibility and repainting.
    /// </summary>
    class PRIME_PHY_Parameters : DynamicUserControl
    {
        private DynamicLabel _PRMLabel;
        private DynamicLabel _PRMValue;
        private DynamicLabel _TxRoboLabel;
        private DynamicLabel _TxRoboValue;
        private DynamicLabel _FecLabel;
        private DynamicLabel _FecValue;
        private DynamicLabel _ModulationLabel;
        private DynamicLabel _ModulationValue;
        private DynamicLabel _TxLevelLabel;
        private DynamicLabel _TxLevelValue;
        private DynamicLabel _RX_TestModeLabel;
        private DynamicLabel _TX_TestModeLabel;
        private DynamicLabel _RxRoboLabel;
        private DynamicLabel _RxRoboValue;
        private DynamicLabel _AGCLabel;
        private DynamicLabel _AGCValue;
        private DynamicLabel _GainLabel;
        private DynamicLabel _GainValue;
        private DynamicLabel _RX_TestMode;
        private DynamicLabel _TX_TestMode;
        private System.Windows.Forms.RadioButton radioButton_DQPSK = null;
        private System.Windows.Forms.RadioButton radioButton_DBPSK = null;
        private System.Windows.Forms.RadioButton radioButton_D8PSK = null;
        /// <summary>
        /// True only between the two assignments in the PRIME TX SetValue overload, so the
        /// CheckedChanged handlers can tell a device report from a user click. Both sides run on
        /// the UI thread, because SetValue always reaches its overloads through Invoke.
        /// </summary>
        private bool _settingFromDevice = false;
        /// <summary>
        /// Left margin in pixels for every control. Value labels sit 125 pixels further right, so
        /// all values line up in one column beside their captions.
        /// </summary>
        private int _offset = 30;

        public PRIME_PHY_Parameters()
        {
            // _row is the running y position. Each caption/value pair advances it by _deltaRow,
            // and section headers advance it by two rows to leave a gap. Starting at 24 with a
            // step of 18, the first header sits at y 24 and the DBPSK button at y 60.
            _row = 24;
            _deltaRow = 18;
            AutoSize = true;
            this.Name = "PRIME_PHY_Parameters_Panel";

            DynamicLabel label = new DynamicLabel("Choose PRIME PHY Modulation", _offset, _row, "PRIME_PHY_Modulation");
            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 16.0F, System.Drawing.FontStyle.Bold);
            this.Controls.Add(label);
            _row += _deltaRow * 2;

            // Each call places one button at the current row and returns the next row, so DBPSK,
            // DQPSK and D8PSK land at y 60, 78 and 96. All three sit directly in this control, so
            // WinForms treats them as one group, and checking one clears the others.
            _row = CreateRadioButton(out radioButton_DBPSK, "DBPSK+FEC", _row);
            _row = CreateRadioButton(out radioButton_DQPSK, "DQPSK+FEC", _row);
            _row = CreateRadioButton(out radioButton_D8PSK, "D8PSK+FEC", _row);
            radioButton_DQPSK.CheckedChanged += new EventHandler(radioButton_DQPSK_CheckedChanged);
            radioButton_DBPSK.CheckedChanged += new EventHandler(radioButton_DBPSK_CheckedChanged);
            radioButton_D8PSK.CheckedChanged += new EventHandler(radioButton_D8PSK_CheckedChanged);

            _row += _deltaRow*2;

            label = new DynamicLabel("PRIME PHY TX Parameters", _offset, _row, "PRIME_TX_Label");
            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 16.0F, System.Drawing.FontStyle.Bold);
            this.Controls.Add(label);
            _row += _deltaRow*2;
            _PRMLabel = new DynamicLabel("PRM Mode", _offset, _row, "PRM Mode Label");
            // Value labels read "unknown" until the first matching device report arrives through
            // SetValue.
            _PRMValue = new DynamicLabel("unknown", _offset + 125, _row, "PRM Mode Value");
            this.Controls.Add(_PRMLabel);
            this.Controls.Add(_PRMValue);
            _row += _deltaRow;
            _TxRoboLabel = new DynamicLabel("TX ROBO Mode", _offset, _row, "TX ROBO Mode Label");
            _TxRoboValue = new DynamicLabel("unknown", _offset + 125, _row, "TX ROBO Mode Value");
            this.Controls.Add(_TxRoboLabel);
            this.Controls.Add(_TxRoboValue);
            _row += _deltaRow;
            _FecLabel = new DynamicLabel("FEC", _offset, _row, "FEC Label");
            _FecValue = new DynamicLabel("unknown", _offset + 125, _row, "FEC Value");
            this.Controls.Add(_FecLabel);
            this.Controls.Add(_FecValue);
            _row += _deltaRow;
            _ModulationLabel = new DynamicLabel("Modulation", _offset, _row, "Modulation Label");
            _ModulationValue = new DynamicLabel("unknown", _offset + 125, _row, "Modulation Value");
            this.Controls.Add(_ModulationLabel);
            this.Controls.Add(_ModulationValue);
            _row += _deltaRow;
            _TxLevelLabel = new DynamicLabel("TX Level", _offset, _row, "TX Level Label");
            _TxLevelValue = new DynamicLabel("unknown", _offset + 125, _row, "TX Level Value");
            this.Controls.Add(_TxLevelLabel);
            this.Controls.Add(_TxLevelValue);
            _row += _deltaRow;
            _TX_TestModeLabel = new DynamicLabel("TX Test Mode", _offset, _row, "TX Test Mode Label");
            _TX_TestMode = new DynamicLabel("No", _offset + 125, _row, "TX Test Mode");
            this.Controls.Add(_TX_TestModeLabel);
            this.Controls.Add(_TX_TestMode);

            _row += _deltaRow * 2;

            label = new DynamicLabel("PRIME PHY RX Parameters", _offset, _row, "PRIME_RX_Label");
            label.Font = new System.Drawing.Font("Microsoft Sans Serif", 16.0F, System.Drawing.FontStyle.Bold);
            this.Controls.Add(label);
            _row += _deltaRow*2;
            _RxRoboLabel = new DynamicLabel("RX ROBO Mode", _offset, _row, "RX Robo Label");
            _RxRoboValue = new DynamicLabel("unknown", _offset + 125, _row, "RX Robo Value");
            this.Controls.Add(_RxRoboLabel);
            this.Controls.Add(_RxRoboValue);
            _row += _deltaRow;
            _AGCLabel = new DynamicLabel("AGC", _offset, _row, "AGC Label");
            _AGCValue = new DynamicLabel("unknown", _offset + 125, _row, "AGC Value");
            this.Controls.Add(_AGCLabel);
            this.Controls.Add(_AGCValue);
            _row += _deltaRow;
            _GainLabel = new DynamicLabel("Gain", _offset, _row, "Gain Label");
            _GainValue = new DynamicLabel("unknown", _offset + 125, _row, "Gain Value");
            this.Controls.Add(_GainLabel);
            this.Controls.Add(_GainValue);
            _row += _deltaRow;
            _RX_TestModeLabel = new DynamicLabel("RX Test Mode", _offset, _row, "RX Test Mode Label");
            _RX_TestMode = new DynamicLabel("No", _offset + 125, _row, "RX Test Mode");
            this.Controls.Add(_RX_TestModeLabel);
            this.Controls.Add(_RX_TestMode);
            _row += _deltaRow;
            // The panel stays hidden unless BaseMessage.PLC_Type is one of the two PRIME PHY
            // device types when it is constructed. SetValue shows it whenever any report arrives,
            // whatever the device type.
            Visible = false;

            if (BaseMessage.PLC_Type == DeviceType.PRIME_PHY_1 || BaseMessage.PLC_Type == DeviceType.PRIME_PHY)
            {
                Visible = true;
            }
        }

        /// <summary>
        /// CheckedChanged fires for both the button losing and the button gaining the check;
        /// testing Checked sends one request per change. Setting Checked from SetValue raises it
        /// too when the selection changes; the handlers skip the send while _settingFromDevice is
        /// set, so a reported modulation is not echoed back to the device.
        /// </summary>
        void radioButton_DQPSK_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_DQPSK.Checked && !_settingFromDevice)
            {
                // The send runs on its own thread because SetPHYParameters blocks in
                // WaitForResponse for two replies. Running it here would freeze the UI until both
                // replies arrive or time out.
                System.Threading.Thread t = new System.Threading.Thread(() => SetPHYParameters(TX_Modulation_Type.DQPSK));
                t.Start();
            }
        }

        private void radioButton_DBPSK_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_DBPSK.Checked && !_settingFromDevice)
            {
                System.Threading.Thread t = new System.Threading.Thread(() => SetPHYParameters(TX_Modulation_Type.DBPSK));
                t.Start();
            }
        }

        private void radioButton_D8PSK_CheckedChanged(object sender, EventArgs e)
        {
            if (radioButton_D8PSK.Checked && !_settingFromDevice)
            {
                System.Threading.Thread t = new System.Threading.Thread(() => SetPHYParameters(TX_Modulation_Type.D8PSK));
                t.Start();
            }
        }

        /// <summary>
        /// Sets both the button's Text and its Name to the caption. It returns row + _deltaRow so
        /// the constructor can chain calls and keep the layout cursor moving.
        /// </summary>
        private int CreateRadioButton(out System.Windows.Forms.RadioButton radioButton, string name, int row)
        {
            radioButton = new System.Windows.Forms.RadioButton();
            radioButton.Location = new System.Drawing.Point(_offset, row);
            radioButton.AutoSize = true;
            radioButton.Name = name;
            radioButton.Text = name;
            this.Controls.Add(radioButton);
            return row + _deltaRow;
        }

        private delegate void SetValueDelegate(iBaseMessage msg, System.Windows.Forms.UserControl formOne, System.Windows.Forms.UserControl formTwo);
        /// <summary>
        /// Entry point for device reports, callable from any thread. The two controls passed in are
        /// hidden and this panel is shown in their place. Dispatch compares exact types, so a
        /// subclass of a listed message matches no branch. A message of any other type still
        /// switches the panels but changes no labels.
        /// </summary>
        public void SetValue(iBaseMessage msg, System.Windows.Forms.UserControl formOne, System.Windows.Forms.UserControl formTwo)
        {
            if (InvokeRequired)
            {
                // Invoke re-enters this method on the UI thread and blocks the caller until it
                // finishes. The return keeps the calling thread from touching any controls.
                Invoke(new SetValueDelegate(SetValue), msg, formOne, formTwo);
                return;
            }

            formOne.Visible = false;
            formTwo.Visible = false;
            Visible = true;

            Type type = msg.GetType();
            if (type == typeof(Set_PRIME_PHY_TX_Parameters))
            {
                SetValue((Set_PRIME_PHY_TX_Parameters)msg);
            }
            else if (type == typeof(Set_PRIME_PHY_RX_Parameters))
            {
                SetValue((Set_PRIME_PHY_RX_Parameters)msg);
            }
            else if (type == typeof(Set_PHY_TX_Parameters))
            {
                SetValue((Set_PHY_TX_Parameters)msg);
            }
            else if (type == typeof(Set_PHY_RX_Parameters))
            {
                SetValue((Set_PHY_RX_Parameters)msg);
            }
            else if (type == typeof(Set_PHY_TX_Test_Mode))
            {
                SetValue((Set_PHY_TX_Test_Mode)msg);
            }
            else if (type == typeof(Set_PHY_RX_Test_Mode))
            {
                SetValue((Set_PHY_RX_Test_Mode)msg);
            }
        }

        /// <summary>
        /// Fills the RX section from a PRIME RX report. Here RX Test Mode is written as Off, while
        /// the generic RX overloads read it from Basic.RX_PHY_TestEnabled.
        /// </summary>
        private void SetValue(Set_PRIME_PHY_RX_Parameters prp)
        {
            SetText(_RxRoboLabel, _RxRoboValue, Print.Enum(prp.ROBO));
            SetText(_AGCLabel, _AGCValue, Print.Enum(prp.AGC));
            SetText(_GainLabel, _GainValue, Print.Enum(prp.Gain));

            SetText(_RX_TestModeLabel, _RX_TestMode, "Off");

            EnableRadioButtons();
        }

        /// <summary>
        /// Locks the modulation choice while either PHY test flag is set. Each report overload
        /// calls this last, so the buttons follow the latest flags.
        /// </summary>
        private void EnableRadioButtons()
        {
            if (Basic.RX_PHY_TestEnabled || Basic.TX_PHY_TestEnabled)
            {
                radioButton_DQPSK.Enabled = false;
                radioButton_D8PSK.Enabled = false;
                radioButton_DBPSK.Enabled = false;
            }
            else
            {
                radioButton_DQPSK.Enabled = true;
                radioButton_D8PSK.Enabled = true;
                radioButton_DBPSK.Enabled = true;
            }
        }

        private void SetValue(Set_PRIME_PHY_TX_Parameters ptp)
        {
            // The flag wraps only the Checked assignments, which raise CheckedChanged
            // synchronously on this thread while the flag is still set. If the modulation matches
            // none of the three types, no button changes and the previous selection stays.
            _settingFromDevice = true;
            if (ptp.Modulation == TX_Modulation_Type.D8PSK)
            {
                radioButton_D8PSK.Checked = true;
            }
            else if (ptp.Modulation == TX_Modulation_Type.DBPSK)
            {
                radioButton_DBPSK.Checked = true;
            }
            else if (ptp.Modulation == TX_Modulation_Type.DQPSK)
            {
                radioButton_DQPSK.Checked = true;
            }
            _settingFromDevice = false;

            SetText(_PRMLabel, _PRMValue, Print.Enum(ptp.PRM));
            SetText(_TxRoboLabel, _TxRoboValue, Print.Enum(ptp.ROBO));
            SetText(_FecLabel, _FecValue, Print.Enum(ptp.FEC));
            SetText(_ModulationLabel, _ModulationValue, ptp.Modulation.ToString());
            SetText(_TxLevelLabel, _TxLevelValue, Print.Enum(ptp.TransmitLevel));

            // The TX test label follows the global Basic.TX_PHY_TestEnabled flag, not any field of
            // the message.
            if (Basic.TX_PHY_TestEnabled)
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "On");
            }
            else
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "Off");
            }

            EnableRadioButtons();
            // Refresh repaints now instead of waiting for the next paint cycle.
            this.Refresh();
        }

        /// <summary>
        /// Generic PHY TX report: the same labels are filled from bits of Flags instead of separate
        /// enum fields. Each test masks Flags with one flag value and shows On for any nonzero
        /// result. For example, Flags with only the FEC bit set gives PRM Off, ROBO Off and FEC On.
        /// </summary>
        private void SetValue(Set_PHY_TX_Parameters ptp)
        {
            if (ptp.Modulation == ModulationType.D8PSK)
            {
                radioButton_D8PSK.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DBPSK)
            {
                radioButton_DBPSK.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DQPSK)
            {
                radioButton_DQPSK.Checked = true;
            }

            if (((int)ptp.Flags & (int)TX_PHY_FLAGS.TX_PRM_ENABLED) != 0)
            {
                SetText(_PRMLabel, _PRMValue, "On");
            }
            else
            {
                SetText(_PRMLabel, _PRMValue, "Off");
            }
            if (((int)ptp.Flags & (int)TX_PHY_FLAGS.PHY_TX_FLAG_ROBO_MODE) != 0)
            {
                SetText(_TxRoboLabel, _TxRoboValue, "On");
            }
            else
            {
                SetText(_TxRoboLabel, _TxRoboValue, "Off");
            }
            if (((int)ptp.Flags & (int)TX_PHY_FLAGS.TX_FEC_ENABLED) != 0)
            {
                SetText(_FecLabel, _FecValue, "On");
            }
            else
            {
                SetText(_FecLabel, _FecValue, "Off");
            }
            SetText(_ModulationLabel, _ModulationValue, ptp.Modulation.ToString());
            SetText(_TxLevelLabel, _TxLevelValue, Print.Enum(ptp.TransmitLevel));

            if (Basic.TX_PHY_TestEnabled)
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "On");
            }
            else
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "Off");
            }
            EnableRadioButtons();
            this.Refresh();
        }

        /// <summary>
        /// Test-mode TX report with the same layout as the generic TX overload. Here each bit test
        /// compares the masked value with the mask itself, and the ROBO label is driven by the
        /// literal mask 256.
        /// </summary>
        private void SetValue(Set_PHY_TX_Test_Mode ptp)
        {
            if (ptp.Modulation == ModulationType.D8PSK)
            {
                radioButton_D8PSK.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DBPSK)
            {
                radioButton_DBPSK.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DQPSK)
            {
                radioButton_DQPSK.Checked = true;
            }

            if (((int)ptp.Flags & (int)TX_PHY_FLAGS.TX_PRM_ENABLED) == (int)TX_PHY_FLAGS.TX_PRM_ENABLED)
            {
                SetText(_PRMLabel, _PRMValue, "On");
            }
            else
            {
                SetText(_PRMLabel, _PRMValue, "Off");
            }
            if (((int)ptp.Flags & 256) == 256)
            {
                SetText(_TxRoboLabel, _TxRoboValue, "On");
            }
            else
            {
                SetText(_TxRoboLabel, _TxRoboValue, "Off");
            }
            if (((int)ptp.Flags & (int)TX_PHY_FLAGS.TX_FEC_ENABLED) == (int)TX_PHY_FLAGS.TX_FEC_ENABLED)
            {
                SetText(_FecLabel, _FecValue, "On");
            }
            else
            {
                SetText(_FecLabel, _FecValue, "Off");
            }
            SetText(_ModulationLabel, _ModulationValue, ptp.Modulation.ToString());
            SetText(_TxLevelLabel, _TxLevelValue, Print.Enum(ptp.TransmitLevel));

            if (Basic.TX_PHY_TestEnabled)
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "On");
            }
            else
            {
                SetText(_TX_TestModeLabel, _TX_TestMode, "Off");
            }

            EnableRadioButtons();
            this.Refresh();
        }

        /// <summary>
        /// Generic RX report: ROBO and AGC come from bits of Flags, Gain from its enum, and the RX
        /// test label from the global Basic.RX_PHY_TestEnabled flag.
        /// </summary>
        private void SetValue(Set_PHY_RX_Parameters prp)
        {
            if (((int)prp.Flags & (int)RX_PHY_FLAGS.RX_PHY_ROBO) != 0)
            {
                SetText(_RxRoboLabel, _RxRoboValue, "On");
            }
            else
            {
                SetText(_RxRoboLabel, _RxRoboValue, "Off");
            }
            if (((int)prp.Flags & (int)RX_PHY_FLAGS.RX_PHY_AGC_ON) != 0)
            {
                SetText(_AGCLabel, _AGCValue, "On");
            }
            else
            {
                SetText(_AGCLabel, _AGCValue, "Off");
            }
            if (Basic.RX_PHY_TestEnabled)
            {
                SetText(_RX_TestModeLabel, _RX_TestMode, "On");
            }
            else
            {
                SetText(_RX_TestModeLabel, _RX_TestMode, "Off");
            }
            SetText(_GainLabel, _GainValue, Print.Enum(prp.Gain));
            EnableRadioButtons();
            this.Refresh();
        }

        /// <summary>
        /// Same mapping as the generic RX overload, applied to a test-mode RX message.
        /// </summary>
        private void SetValue(Set_PHY_RX_Test_Mode prp)
        {
            if (((int)prp.Flags & (int)RX_PHY_FLAGS.RX_PHY_ROBO) == (int)RX_PHY_FLAGS.RX_PHY_ROBO)
            {
                SetText(_RxRoboLabel, _RxRoboValue, "On");
            }
            else
            {
                SetText(_RxRoboLabel, _RxRoboValue, "Off");
            }
            if (((int)prp.Flags & (int)RX_PHY_FLAGS.RX_PHY_AGC_ON) == (int)RX_PHY_FLAGS.RX_PHY_AGC_ON)
            {
                SetText(_AGCLabel, _AGCValue, "On");
            }
            else
            {
                SetText(_AGCLabel, _AGCValue, "Off");
            }

            SetText(_GainLabel, _GainValue, Print.Enum(prp.Gain));
            if (Basic.RX_PHY_TestEnabled)
            {
                SetText(_RX_TestModeLabel, _RX_TestMode, "On");
            }
            else
            {
                SetText(_RX_TestModeLabel, _RX_TestMode, "Off");
            }
            EnableRadioButtons();
            this.Refresh();
        }

        /// <summary>
        /// Runs on a worker thread started by a radio handler. It does nothing before the main form
        /// reports initialization complete, or while a PHY test is active. The TX message carries
        /// the chosen modulation with fixed FEC on, ROBO off, level 100 and PRM off. The RX message
        /// sets ROBO off, AGC on and automatic gain. So any manual modulation change also resets
        /// these other settings.
        /// </summary>
        private void SetPHYParameters(TX_Modulation_Type modulation)
        {
            if (Basic.BasicForm.InitializedComplete && !Basic.PHY_TestActive)
            {
                try
                {
                    Set_PRIME_PHY_TX_Parameters m = new Set_PRIME_PHY_TX_Parameters();
                    m.Modulation = modulation;
                    m.FEC = FEC.FEC_ON;
                    m.ROBO = ROBO.ROBO_OFF;
                    m.TransmitLevel = TransmitLevelDB.TransmitLevel_100;
                    m.PRM = PRM.PRM_OFF;
                    Basic.BasicForm._sendQueue.QueueMessage(m);
                    // Blocks until a Status_Reply tagged with the PRIME TX parameters id arrives.
                    // A missing reply or any status other than STATUS_OK only shows an error, and
                    // the RX step still runs.
                    BaseMessage response = Basic.BasicForm.WaitForResponse(HostMessageId.PRIME_PHY_TX_PARAMETERS, typeof(Status_Reply), Origin.SM) as BaseMessage;
                    Status_Reply reply = response as Status_Reply;
                    if (reply == null || reply.Status != StatusCode.STATUS_OK)
                    {
                        Basic.BasicForm.DisplayMessage("Error seting PRIME PHY TX parameters");
                    }

                    Set_PRIME_PHY_RX_Parameters prp = new Set_PRIME_PHY_RX_Parameters();
                    prp.ROBO = ROBO.ROBO_OFF;
                    prp.AGC = AGC.AGC_ON;
                    prp.Gain = RX_GAIN.Gain_Auto;
                    Basic.BasicForm._sendQueue.QueueMessage(prp);
                    // This wait is keyed on the RX message's own Id.
                    response = Basic.BasicForm.WaitForResponse(prp.Id, typeof(Status_Reply), Origin.SM) as BaseMessage;
                    reply = response as Status_Reply;
                    if (reply == null || reply.Status != StatusCode.STATUS_OK)
                    {
                        Basic.BasicForm.DisplayMessage("Error seting PRIME PHY RX parameters");
                    }
                }
                catch (MessageTimeOutException ex)
                {
                    // A timeout in either wait ends the whole sequence, so after a TX timeout the
                    // RX message is never queued. Only MessageTimeOutException is caught here.
                    Basic.BasicForm.DisplayMessage(ex.Message);
                }
            }
        }
    }
}
