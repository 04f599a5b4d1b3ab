/*
 * Builds a panel for FLEX LITE PHY modulation, with three radio buttons to choose a modulation and
 * labelled ON/OFF and value lines for the TX and RX parameters. SetValue receives device messages,
 * moves to the UI thread and dispatches on the exact message type to an overload that refreshes
 * the matching labels. When the user checks a radio button, a worker thread sends TX and then RX
 * parameter messages and waits for a status reply to each. The shared _settingFromDevice flag
 * stops a selection made from device data from being sent back. The panel is visible only when the
 * PLC type is HYBRID at construction time.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.Drawing;
using ApplicationSuiteLibrary;
using PLC_Message_Library;
using PLC_Host_Message_Library;
using Dynamic_Forms;
using System.Runtime.Remoting;

namespace System_GUI
{
    class LITE_PHY_Parameters : DynamicUserControl
    {
        /// <summary>
        /// X position of the label column; the value column sits 125 pixels to the right of it.
        /// </summary>
        int _offset = 30;
        RadioButton radioButton_DBPSK = null;
        RadioButton radioButton_DBPSK_4 = null;
        RadioButton radioButton_DBPSK_8 = null;
        /// <summary>
        /// True only while a TX-parameter message is being copied into the radio buttons; the
        /// CheckedChanged handlers send nothing while it is set.
        /// </summary>
        bool _settingFromDevice = false;
        DynamicLabel _PRMLabel;
        DynamicLabel _PRMValue;
        DynamicLabel _TxRoboLabel;
        DynamicLabel _TxRoboValue;
        DynamicLabel _FecLabel;
        DynamicLabel _FecValue;
        DynamicLabel _ModulationLabel;
        DynamicLabel _ModulationValue;
        DynamicLabel _TxLevelLabel;
        DynamicLabel _TxLevelValue;
        DynamicLabel _RxRoboLabel;
        DynamicLabel _RxRoboValue;
        DynamicLabel _AGCLabel;
        DynamicLabel _AGCValue;
        DynamicLabel _GainLabel;
        DynamicLabel _GainValue;
        DynamicLabel _TX_TestModeLabel;
        DynamicLabel _TX_TestModeValue;
        DynamicLabel _RX_TestModeLabel;
        DynamicLabel _RX_TestModeValue;


        public LITE_PHY_Parameters()
        {
            this.AutoSize = true;
            // Layout starts 24 pixels down and uses 18-pixel rows. The heading is at y=24, the
            // radio buttons at 60, 78 and 96, and the TX heading at 150.
            _row = 24;
            _deltaRow = 18;

            DynamicLabel ModulationLabel = new DynamicLabel("Choose FLEX LITE PHY Modulation", _offset, _row, "LITE_PHY_Modulation");
            ModulationLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16, FontStyle.Bold);
            Controls.Add(ModulationLabel);
            // Section headings are followed by a gap of two rows, so that the larger bold font
            // does not overlap the next line.
            _row += _deltaRow * 2;

            // CreateRadioButton returns the next free row, so each button lands one row below the
            // previous one.
            _row = CreateRadioButton(out radioButton_DBPSK, "DBPSK + FEC", _row);
            _row = CreateRadioButton(out radioButton_DBPSK_4, "DBPSK+1/4 Rep + FEC", _row);
            _row = CreateRadioButton(out radioButton_DBPSK_8, "DBPSK+1/8 Rep + FEC", _row);
            radioButton_DBPSK.CheckedChanged += new EventHandler(radioButton_DBPSK_CheckedChanged);
            radioButton_DBPSK_4.CheckedChanged += new EventHandler(radioButton_DBPSK_4_CheckedChanged);
            radioButton_DBPSK_8.CheckedChanged += new EventHandler(radioButton_DBPSK_8_CheckedChanged);
            _row += _deltaRow * 2;

            DynamicLabel TXLabel = new DynamicLabel("FLEX LITE PHY TX Parameters", _offset, _row, "LITE_TX_Label");
            TXLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16, FontStyle.Bold);
            Controls.Add(TXLabel);
            _row += _deltaRow * 2;

            _PRMLabel = new DynamicLabel("PRM Mode", _offset, _row, "PRM_ Mode Label");
            _PRMValue = new DynamicLabel("unknown", _offset + 125, _row, "PRM Mode Value");

            Controls.Add(_PRMLabel);
            Controls.Add(_PRMValue);
            _row += _deltaRow;
            _TxRoboLabel = new DynamicLabel("TX ROBO Mode", _offset, _row, "TX ROBO Mode Label");
            _TxRoboValue = new DynamicLabel("unknown", _offset + 125, _row, "TX ROBO Mode Value");
            Controls.Add(_TxRoboLabel);
            Controls.Add(_TxRoboValue);
            _row += _deltaRow;
            _FecLabel = new DynamicLabel("FEC", _offset, _row, "FEC Label");
            _FecValue = new DynamicLabel("unknown", _offset + 125, _row, "FEC Value");
            Controls.Add(_FecLabel);
            Controls.Add(_FecValue);
            _row += _deltaRow;
            _ModulationLabel = new DynamicLabel("Modulation", _offset, _row, "Modulation Label");
            _ModulationValue = new DynamicLabel("unknown", _offset + 125, _row, "Modulation Value");
            Controls.Add(_ModulationLabel);
            Controls.Add(_ModulationValue);
            _row += _deltaRow;
            _TxLevelLabel = new DynamicLabel("TX Level", _offset, _row, "TX Level Label");
            _TxLevelValue = new DynamicLabel("unknown", _offset + 125, _row, "TX Level Value");
            Controls.Add(_TxLevelLabel);
            Controls.Add(_TxLevelValue);
            _row += _deltaRow;
            _TX_TestModeLabel = new DynamicLabel("TX Test Mode", _offset, _row, "TX Test Mode Label");
            _TX_TestModeValue = new DynamicLabel("Off", _offset + 125, _row, "TX Test Mode Value");
            Controls.Add(_TX_TestModeLabel);
            Controls.Add(_TX_TestModeValue);

            _row += _deltaRow * 2;

            DynamicLabel RXLabel = new DynamicLabel("FLEX LITE PHY RX Parameters", _offset, _row, "LITE_RX_Label");
            RXLabel.Font = new System.Drawing.Font("Microsoft Sans Serif", 16, FontStyle.Bold);
            Controls.Add(RXLabel);
            _row += _deltaRow * 2;

            _RxRoboLabel = new DynamicLabel("RX ROBO Mode", _offset, _row, "RX Robo Label");
            _RxRoboValue = new DynamicLabel("unknown", _offset + 125, _row, "RX Robo Value");
            Controls.Add(_RxRoboLabel);
            Controls.Add(_RxRoboValue);
            _row += _deltaRow;
            _AGCLabel = new DynamicLabel("AGC", _offset, _row, "AGC Label");
            _AGCValue = new DynamicLabel("unknown", _offset + 125, _row, "AGC Value");
            Controls.Add(_AGCLabel);
            Controls.Add(_AGCValue);
            _row += _deltaRow;
            _GainLabel = new DynamicLabel("Gain", _offset, _row, "Gain Label");
            _GainValue = new DynamicLabel("unknown", _offset + 125, _row, "Gain Value");
            Controls.Add(_GainLabel);
            Controls.Add(_GainValue);
            _row += _deltaRow;
            _RX_TestModeLabel = new DynamicLabel("RX Test Mode", _offset, _row, "rX Test Mode Label");
            _RX_TestModeValue = new DynamicLabel("Off", _offset + 125, _row, "RX Test Mode Value");
            Controls.Add(_RX_TestModeLabel);
            Controls.Add(_RX_TestModeValue);

            // Hidden by default; only a HYBRID device shows this panel.
            Visible = false;
            if (BaseMessage.PLC_Type == DeviceType.HYBRID)
            {
                Visible = true;
            }
        }
        #region Radio Button Event Handlers
        private void radioButton_DBPSK_4_CheckedChanged(object sender, EventArgs e)
        {
            // CheckedChanged fires both on the button that is cleared and on the one that is
            // checked, so only a newly checked button sends anything. The send runs on its own
            // thread because SetPHYParameters blocks while it waits for replies.
            ThreadStart workerThreadStart = delegate { SetPHYParameters(ModulationType.DBPSK_1_4_REPETITION); };
            Thread workerThread;
            if (radioButton_DBPSK_4.Checked && !_settingFromDevice)
            {
                workerThread = new Thread(workerThreadStart);
                workerThread.Start();
            }
        }

        private void radioButton_DBPSK_CheckedChanged(object sender, EventArgs e)
        {
            ThreadStart workerThreadStart = delegate { SetPHYParameters(ModulationType.DBPSK); };
            Thread workerThread;
            if (radioButton_DBPSK.Checked && !_settingFromDevice)
            {
                workerThread = new Thread(workerThreadStart);
                workerThread.Start();
            }
        }

        private void radioButton_DBPSK_8_CheckedChanged(object sender, EventArgs e)
        {
            ThreadStart workerThreadStart = delegate { SetPHYParameters(ModulationType.DBPSK_1_8_REPETITION); };
            Thread workerThread;
            if (radioButton_DBPSK_8.Checked && !_settingFromDevice)
            {
                workerThread = new Thread(workerThreadStart);
                workerThread.Start();
            }
        }
        #endregion
        /// <summary>
        /// Places a radio button at the label column on the given row and uses the name as both
        /// control name and caption. Returns the y position of the following row.
        /// </summary>
        private int CreateRadioButton(out System.Windows.Forms.RadioButton radioButton, string name, int row)
        {

            radioButton = new System.Windows.Forms.RadioButton();
            radioButton.Location = new System.Drawing.Point(_offset, row);

            radioButton.AutoSize = true;
            radioButton.Name = name;
            radioButton.Text = name;
            Controls.Add(radioButton);
            return row + _deltaRow;
        }
        delegate void SetValue_Delegate(iBaseMessage msg, UserControl formOne, UserControl formTwo);
        /// <summary>
        /// Entry point for device messages. formOne and formTwo are hidden and this panel is shown,
        /// so only one of the three panels is visible at a time.
        /// </summary>
        public void SetValue(iBaseMessage msg, UserControl formOne, UserControl formTwo)
        {

          
            if (this.InvokeRequired)
            {
                // Invoke runs the same call again on the UI thread and waits for it to finish.
                this.Invoke(
                    new SetValue_Delegate(SetValue), new object[] { msg, formOne, formTwo});
            }
            else
            {
                formOne.Visible = false;
                formTwo.Visible = false;
                this.Visible = true;

                // Compares exact runtime types, so a subclass of a listed message type matches no
                // branch and only the button state below is updated.
                if (msg.GetType() == typeof(Set_PRIME_PHY_TX_Parameters))
                {
                    throw new NotImplementedException("Missing Set_PRIME_PHY_TX_Parameter Handling");
                }
                else if (msg.GetType() == typeof(Set_PRIME_PHY_RX_Parameters))
                {
                    throw new NotImplementedException("Missing Set_PRIME_PHY_RX_Parameters Handling");
                }
                else if (msg.GetType() == typeof(Set_PHY_TX_Parameters))
                {
                    SetValue((Set_PHY_TX_Parameters)msg);
                }
                else if (msg.GetType() == typeof(Set_PHY_RX_Parameters))
                {
                    SetValue((Set_PHY_RX_Parameters)msg);
                }
                else if (msg.GetType() == typeof(Set_PHY_TX_Test_Mode))
                {
                    SetValue((Set_PHY_TX_Test_Mode)msg);
                }
                else if (msg.GetType() == typeof(Set_PHY_RX_Test_Mode))
                {
                    SetValue((Set_PHY_RX_Test_Mode)msg);
                }
                // Runs for every message type, so the button state follows the current test-mode
                // flags after any update.
                EnableRadioButtons();
            }
        }


        private void EnableRadioButtons()
        {
            // While either PHY test mode is on, all three modulation buttons are disabled, so the
            // user cannot start a parameter change.
            if ((Basic.RX_PHY_TestEnabled == true) || (Basic.TX_PHY_TestEnabled == true))
            {
                radioButton_DBPSK_8.Enabled = false;
                radioButton_DBPSK_4.Enabled = false;
                radioButton_DBPSK.Enabled = false;
            }
            else
            {
                radioButton_DBPSK_8.Enabled = true;
                radioButton_DBPSK_4.Enabled = true;
                radioButton_DBPSK.Enabled = true;
            }
        }
        /// <summary>
        /// Checking a radio button here raises CheckedChanged; the handlers skip the send while
        /// _settingFromDevice is set, so the settings are not echoed back to the device.
        /// </summary>
        private void SetValue(Set_PHY_TX_Parameters ptp)
        {
            _settingFromDevice = true;
            // D8PSK checks the 1/8-repetition button, DBPSK checks the plain DBPSK button, and
            // DQPSK checks the 1/4-repetition button. Any other modulation leaves the current
            // selection unchanged.
            if (ptp.Modulation == ModulationType.D8PSK)
            {
                radioButton_DBPSK_8.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DBPSK)
            {
                radioButton_DBPSK.Checked = true;
            }
            else if (ptp.Modulation == ModulationType.DQPSK)
            {
                radioButton_DBPSK_4.Checked = true;
            }

            // Cleared right after the buttons are set; the label updates below raise no
            // CheckedChanged events.
            _settingFromDevice = false;

            // The flags are tested as a 16-bit mask, and each bit is shown independently as ON or
            // OFF.
            UInt16 flags = (UInt16)ptp.Flags;

            if ((flags & (UInt16)PHY_TX_Flags.PHY_TX_FLAG_PRM_MODE) != 0)
            {
                SetText(_PRMLabel, _PRMValue, "ON");
            }
            else
            {
                SetText(_PRMLabel, _PRMValue, "OFF");
            }

            if ((flags & (UInt16)PHY_TX_Flags.PHY_TX_FLAG_FEC_ENABLED) != 0)
            {
                SetText(_FecLabel, _FecValue, "ON");
            }
            else
            {
                SetText(_FecLabel, _FecValue, "OFF");
            }

            if ((flags & (UInt16)PHY_TX_Flags.PHY_TX_FLAG_ROBO_MODE) != 0)
            {
                SetText(_TxRoboLabel, _TxRoboValue, "ON");
            }
            else
            {
                SetText(_TxRoboLabel, _TxRoboValue, "OFF");
            }

            // Shows the enum name of the modulation as received, which can differ from the
            // radio-button captions.
            SetText(_ModulationLabel, _ModulationValue, ptp.Modulation.ToString());
            SetText(_TxLevelLabel, _TxLevelValue, Print.Enum(ptp.TransmitLevel));


            // The test-mode line reflects the application-wide Basic.TX_PHY_TestEnabled value, not
            // a field of this message.
            if (Basic.TX_PHY_TestEnabled)
            {
                SetText(_TX_TestModeLabel, _TX_TestModeValue, "ON");
            }
            else
            {
                SetText(_TX_TestModeLabel, _TX_TestModeValue, "OFF");
            }


            Refresh();
        }

        /// <summary>
        /// Fills the same TX lines and radio buttons as the TX-parameter overload, but from a
        /// test-mode message. Flags are tested as PHY_TX_Flags rather than as a raw 16-bit value.
        /// </summary>
        private void SetValue(Set_PHY_TX_Test_Mode pttm)
        {

            // Uses the same modulation-to-button mapping as the TX-parameter overload.
            if (pttm.Modulation == ModulationType.D8PSK)
            {
                radioButton_DBPSK_8.Checked = true;
            }
            else if (pttm.Modulation == ModulationType.DBPSK)
            {
                radioButton_DBPSK.Checked = true;
            }
            else if (pttm.Modulation == ModulationType.DQPSK)
            {
                radioButton_DBPSK_4.Checked = true;
            }

            if (((PHY_TX_Flags)pttm.Flags & PHY_TX_Flags.PHY_TX_FLAG_PRM_MODE) != 0)
            {
                SetText(_PRMLabel, _PRMValue, "ON");
            }
            else
            {
                SetText(_PRMLabel, _PRMValue, "OFF");
            }

            if (((PHY_TX_Flags)pttm.Flags & PHY_TX_Flags.PHY_TX_FLAG_FEC_ENABLED) != 0)
            {
                SetText(_FecLabel, _FecValue, "ON");
            }
            else
            {
                SetText(_FecLabel, _FecValue, "OFF");
            }

            if (((PHY_TX_Flags)pttm.Flags & PHY_TX_Flags.PHY_TX_FLAG_ROBO_MODE) != 0)
            {
                SetText(_TxRoboLabel, _TxRoboValue, "ON");
            }
            else
            {
                SetText(_TxRoboLabel, _TxRoboValue, "OFF");
            }

            SetText(_ModulationLabel, _ModulationValue, pttm.Modulation.ToString());
            SetText(_TxLevelLabel, _TxLevelValue, Print.Enum(pttm.TransmitLevel));

            // Again taken from the global TX test flag, so it can read OFF even while a test-mode
            // message is being shown.
            if (Basic.TX_PHY_TestEnabled)
            {
                SetText(_TX_TestModeLabel, _TX_TestModeValue, "ON");
            }
            else
            {
                SetText(_TX_TestModeLabel, _TX_TestModeValue, "OFF");
            }

            Refresh();
        }

        /// <summary>
        /// Updates only the RX lines: the ROBO and AGC flag bits, the gain, and the global RX test
        /// state.
        /// </summary>
        private void SetValue(Set_PHY_RX_Test_Mode prtm)
        {
            UInt16 flags = (UInt16)prtm.Flags;

            if ((flags & (UInt16)PHY_RX_Flags.PHY_RX_FLAG_ROBO_MODE) != 0)
            {
                SetText(_RxRoboLabel, _RxRoboValue, "ON");
            }
            else
            {
                SetText(_RxRoboLabel, _RxRoboValue, "OFF");
            }

            if ((flags & (UInt16)PHY_RX_Flags.PHY_RX_FLAG_AGC) != 0)
            {
                SetText(_AGCLabel, _AGCValue, "ON");
            }
            else
            {
                SetText(_AGCLabel, _AGCValue, "OFF");
            }

            // Gain is printed through Print.Enum rather than as a raw number.
            SetText(_GainLabel, _GainValue, Print.Enum(prtm.Gain));

            if (Basic.RX_PHY_TestEnabled)
            {
                SetText(_RX_TestModeLabel, _RX_TestModeValue, "ON");
            }
            else
            {
                SetText(_RX_TestModeLabel, _RX_TestModeValue, "OFF");
            }

            Refresh();
        }
        
        /// <summary>
        /// Same RX line updates as the test-mode overload, taken from an RX-parameter message.
        /// </summary>
        private void SetValue(Set_PHY_RX_Parameters prp)
        {
            UInt16 flags = (UInt16)prp.Flags;

            if ((flags & (UInt16)PHY_RX_Flags.PHY_RX_FLAG_ROBO_MODE) != 0)
            {
                SetText(_RxRoboLabel, _RxRoboValue, "ON");
            }
            else
            {
                SetText(_RxRoboLabel, _RxRoboValue, "OFF");
            }

            if ((flags & (UInt16)PHY_RX_Flags.PHY_RX_FLAG_AGC) != 0)
            {
                SetText(_AGCLabel, _AGCValue, "ON");
            }
            else
            {
                SetText(_AGCLabel, _AGCValue, "OFF");
            }

            SetText(_GainLabel, _GainValue, Print.Enum(prp.Gain));

            if (Basic.RX_PHY_TestEnabled)
            {
                SetText(_RX_TestModeLabel, _RX_TestModeValue, "ON");
            }
            else
            {
                SetText(_RX_TestModeLabel, _RX_TestModeValue, "OFF");
            }

            Refresh();
        }

        /// <summary>
        /// Runs on a worker thread started by a radio-button handler. Sends a TX and then an RX
        /// parameter message and checks the reply to each. Does nothing until the main form has
        /// finished initializing, or while a PHY test is active.
        /// </summary>
        private void SetPHYParameters(ModulationType modulation)
        {
            if (Basic.BasicForm.InitializedComplete && !Basic.PHY_TestActive)
            {
                try
                {
                    Set_PHY_TX_Parameters txPhyParms = new Set_PHY_TX_Parameters();
                    txPhyParms.Modulation = modulation;
                    txPhyParms.TransmitLevel = TransmitLevelDB.TX_LEVEL_RESERVED_0;
                    // The TX message always carries FEC and ROBO enabled with a fixed transmit
                    // level; only the modulation comes from the chosen button.
                    txPhyParms.Flags = PHY_TX_Flags.PHY_TX_FLAG_FEC_ENABLED | PHY_TX_Flags.PHY_TX_FLAG_ROBO_MODE;
                    Basic.BasicForm._sendQueue.QueueMessage(txPhyParms);

                    // Blocks until a DiagnositcStatus reply for PHY_TX_PARAMS arrives from the
                    // PLC; a timeout raises MessageTimeOutException.
                    BaseMessage txMsg = Basic.BasicForm.WaitForResponse(DiagMessageId.PHY_TX_PARAMS, typeof(DiagnositcStatus), Origin.PLC) as BaseMessage;
                    DiagnositcStatus txStatus = txMsg as DiagnositcStatus;
                    // A missing reply or any status other than success only shows an error; the RX
                    // step still runs afterwards.
                    if (txStatus == null || txStatus.Status != StatusCode.STATUS_SUCCESS)
                    {
                        Basic.BasicForm.DisplayMessage("Error seting FLEX LITE PHY TX parameters");
                    }

                    Set_PHY_RX_Parameters rxPhyParms = new Set_PHY_RX_Parameters();
                    // The RX message carries only the ROBO flag, so AGC is off in what is sent.
                    rxPhyParms.Flags = PHY_RX_Flags.PHY_RX_FLAG_ROBO_MODE;
                    Basic.BasicForm._sendQueue.QueueMessage(rxPhyParms);
                    BaseMessage rxMsg = Basic.BasicForm.WaitForResponse(DiagMessageId.PHY_RX_PARAMS, typeof(DiagnositcStatus), Origin.PLC) as BaseMessage;
                    DiagnositcStatus rxStatus = rxMsg as DiagnositcStatus;
                    // Same check as the TX step, using the PHY_RX_PARAMS reply.
                    if (rxStatus == null || rxStatus.Status != StatusCode.STATUS_SUCCESS)
                    {
                        Basic.BasicForm.DisplayMessage("Error seting FLEX LITE PHY RX parameters");
                    }
                }
                catch (MessageTimeOutException time)
                {
                    // A timeout ends the sequence, so if the TX wait times out the RX message is
                    // never queued.
                    Basic.BasicForm.DisplayMessage(time.Message);
                }
            }
        }
    }
}
