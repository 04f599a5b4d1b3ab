/*
 * Shows and edits a device's system configuration: device mode, host and diagnostic serial ports,
 * an 8-byte extended address and two PHY flags. When the form becomes visible, or Refresh is
 * pressed, a background thread queries the device for PHY TX parameters and system information. It
 * marshals the results onto the UI thread, where they become both the displayed values and the
 * baseline fields. Every edit reruns the change checks against that baseline to decide whether
 * Apply is enabled. OK and Apply send up to three load messages in a fixed order, each waiting for
 * a Success or No_Change status, then request a soft reset and reload the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using System.Threading;
using System.Media;

using System_GUI;
using static System_GUI.Basic;

using ApplicationSuiteLibrary;

using PLC_Message_Library;
using PLC_Host_Message_Library;

using PLC_Attributes;

namespace User_Scripts
{

    public class G3_Load_Config_Dialog : ApplicationForm
    {
        /// <summary>
        /// Baseline values from the last successful device read, compared against the controls to
        /// detect edits. This one holds the combo box index of the device mode, not the mode value
        /// itself.
        /// </summary>
        private int _deviceMode;
        private bool _hostPort_SCIA;
        private bool _hostPort_SCIB;
        private bool _diagPort_SCIA;
        private bool _diagPort_SCIB;
        /// <summary>
        /// Starts empty, so before the first read any non-empty address text counts as a change.
        /// </summary>
        private string _longAddress = "";
        private bool _TMR;
        private bool _COH;

        #region DEVICE MODES

        /// <summary>
        /// Combo box entry pairing a display text with the numeric DeviceMode value that
        /// SetParameters casts back to DeviceMode.
        /// </summary>
        private class ModeItem
        {
            private string description;
            private int val;

            public ModeItem(string desc, int value)
            {
                // Every occurrence of "G3 " is removed from the printed enum name before it is
                // shown.
                Description = desc.Replace("G3 ", "");
                Value = value;
            }

            public string Description
            {
                get { return description; }
                set { description = value; }
            }
            public int Value
            {
                get { return val; }
                set { val = value; }
            }

            /// <summary>
            /// The combo box calls ToString to get the text it displays.
            /// </summary>
            public override string ToString()
            {
                return Description;
            }
        }

        #endregion

        #region FORMS

        public G3_Load_Config_Dialog()
        {
            // Required for Windows Form Designer support
            InitializeComponent();

            // The FLEX OFDM device type replaces the designer title, and the serial port name is
            // appended in either case.
            if(PLC_Host_Message_Library.System_Information.DeviceType == DeviceType.PLC_G3_FLEX_OFDM)
            {
                this.Text = "FLEX OFDM System Configuration";
            }

            this.Text += String.Format(" - {0}", BasicForm._currentSerialPort.PortName);

            // Only controls nested one level inside group boxes are wired here. The device mode
            // combo box sits directly on the form and is wired separately below.
            foreach (Control c in this.Controls)
            {
                if (c is GroupBox)
                {
                    foreach (Control control in c.Controls)
                    {
                        if (control is TextBox)
                        {
                            TextBox tb = control as TextBox;
                            tb.TextChanged += new EventHandler(DataChanged);
                        }
                        else if (control is MaskedTextBox)
                        {
                            MaskedTextBox mtb = control as MaskedTextBox;
                            mtb.TextChanged += new EventHandler(DataChanged);
                        }
                        else if (control is ComboBox)
                        {
                            ComboBox cb = control as ComboBox;
                            cb.SelectedIndexChanged += new EventHandler(DataChanged);
                        }
                        else if (control is CheckBox)
                        {
                            CheckBox cb = control as CheckBox;
                            cb.CheckedChanged += new EventHandler(DataChanged);
                        }
                    }
                }
            }

            // Below this firmware version threshold the PHY group is disabled, and PHY_DataChanged
            // and SetParameters skip the PHY flags with the same test.
            if (BaseMessage.FirmwareVersion < 83886080u)
            {
                this.groupBox_PHY.Enabled = false;
            }

            // check for hidden coherent mod flag
            // -coh isn't in the std cmd-line parser
            CommandLineArguments cmd = new CommandLineArguments();

            // Without the "coh" argument, the coherent modulation box is hidden and forced off, so
            // it cannot cause a change or send coherent mode.
            if (cmd.Exists("coh"))
            {
                this.checkBox_COH.Visible = true;
            }
            else
            {
                this.checkBox_COH.Visible = false;
                this.checkBox_COH.Checked = false;
            }

            comboBox_DeviceMode.SelectedIndexChanged += new EventHandler(DataChanged);
                      
            maskedTextBox_LongAddress.KeyPress += new KeyPressEventHandler(TextBox_Hex_Mask);

            // The list order sets the combo index stored in _deviceMode, and the second argument
            // is the DeviceMode value sent to the device. For example, index 2 maps to value 7.
            ModeItem[] modes =
            {
                new ModeItem(Print.Enum(DeviceMode.Magnet_Control), 0),
                new ModeItem(Print.Enum(DeviceMode.Is_Root), 3),
                new ModeItem(Print.Enum(DeviceMode.Is_Coordinator_Host), 7),
                new ModeItem(Print.Enum(DeviceMode.Is_Coordinator), 4)
            };
            comboBox_DeviceMode.Items.AddRange(modes);
        }
        #endregion

        #region DATA CHANGED HANDLER
        /// <summary>
        /// Shared handler for every tracked control, so Apply is enabled only while some field
        /// differs from the baseline.
        /// </summary>
        private void DataChanged(object sender, EventArgs e)
        {
            button_Apply.Enabled = DataChanged();
        }

        /// <summary>
        /// The checks are chained with else-if and stop at the first group that differs, because
        /// only a yes or no answer is needed.
        /// </summary>
        private bool DataChanged()
        {
            bool changed = false;

            if (SystemDataChanged())
            {
                changed = true;
            }
            else if (PortsDataChanged())
            {
                changed = true;
            }
            else if (AddressDataChanged())
            {
                changed = true;
            }
            else if (PHY_DataChanged())
            {
                changed = true;
            }

            return (changed);
        }

        private bool PHY_DataChanged()
        {
            bool changed = false;

            // On firmware below the threshold the PHY flags never count as changed, even if the
            // boxes differ.
            if (BaseMessage.FirmwareVersion >= 83886080u)
            {
                if (_TMR != this.checkBox_TMR.Checked)
                {
                    changed = true;
                }
                else if (_COH != this.checkBox_COH.Checked)
                {
                    changed = true;
                }
            }

            return (changed);
        }

        private bool AddressDataChanged()
        {
            bool changed = false;

            // Any nonzero result means the text differs. The mask's '>' forces uppercase, which
            // matches the uppercase hex written by FormatArray, so an unedited address compares
            // equal.
            if (_longAddress.CompareTo(this.maskedTextBox_LongAddress.Text) != 0)
            {
                changed = true;
            }

            return (changed);
        }

        private bool PortsDataChanged()
        {
            bool changed = false;

            if (_diagPort_SCIA != this.checkBox_Diag_SCIA.Checked)
            {
                changed = true;
            }
            else if (_diagPort_SCIB != this.checkBox_Diag_SCIB.Checked)
            {
                changed = true;
            }
            else if (_hostPort_SCIA != this.checkBox_Host_SCIA.Checked)
            {
                changed = true;
            }
            else if (_hostPort_SCIB != this.checkBox_Host_SCIB.Checked)
            {
                changed = true;
            }
            return (changed);
        }

        private bool SystemDataChanged()
        {
            bool changed = false;

            // Compares combo indexes, not device mode values, because the baseline is stored as an
            // index.
            if (_deviceMode != comboBox_DeviceMode.SelectedIndex)
            {
                changed = true;
            }
            return (changed);
        }
        #endregion 

        #region CHECKBOXES HANDLERS

        /// <summary>
        /// Each host and diag pair is kept mutually exclusive. Checking SCI-A unchecks SCI-B, and
        /// unchecking SCI-A checks SCI-B. The partner's own handler then sets SCI-A to the value it
        /// already has, so the back-and-forth stops.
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
        #endregion

        #region BUTTON HANDLERS
        /// <summary>
        /// The dialog closes only if SetParameters does not throw. A timeout is caught inside
        /// SetParameters, so after the timeout message the dialog still closes.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            try
            {
                SetParameters();
                this.Close();
            }
            catch (Exception)
            {
                // The failure has already been shown to the user; the dialog stays open.
            }
        }

        /// <summary>
        /// Rejected statuses are reported by SetParameters before it throws, so the exception is
        /// swallowed here.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            try
            {
                SetParameters();
            }
            catch (Exception)
            {
                // The failure has already been shown to the user.
            }
        }

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Passing the form itself lets the cast in the visibility handler succeed, which
            // starts a reload thread while the form is visible.
            G3_Load_Config_Dialog_VisibleChanged(this, null);
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Asks for confirmation only when some field differs from the baseline. Otherwise the
            // dialog closes straight away.
            if (DataChanged())
            {
                DialogResult response = MessageBox.Show("Configuration data has changed.\r\nDo you want to cancel?", "Data Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Question);

                if (response == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                this.Close();	
            }            
        }
        #endregion

        #region PARAMETERS
        /// <summary>
        /// Sends only the message groups whose fields changed, in the order system mode, ports,
        /// then address and PHY. A rejected or missing reply shows an error and throws, which skips
        /// the remaining messages and the reset. A MessageTimeOutException is caught here instead.
        /// </summary>
        private void SetParameters()
        {
            if (DataChanged())
            {
                try
                {
                    // Handle system mode changes
                    if (SystemDataChanged())
                    {
                        // Only the device mode comes from the dialog. The other fields are filled
                        // with fixed values.
                        Load_Configuration load_config = new Load_Configuration();

                        ModeItem item = comboBox_DeviceMode.SelectedItem as ModeItem;
                        // Magnet_Control is the fallback when no item is selected.
                        load_config.DeviceMode = DeviceMode.Magnet_Control;
                        if (item != null)
                        {
                            load_config.DeviceMode = (DeviceMode)item.Value;
                        }
                        load_config.AppyReply = false;
                        load_config.AutoMode = AutoMode.Auto_Off;
                        load_config.SerialNumberLength = 0;
                        load_config.SerialNumber = new ByteArray(16);
                        load_config.EUI = new ByteArray(6);

                        BasicForm._sendQueue.QueueMessage(load_config);

                        Status_Reply statusReply = BasicForm.WaitForResponse(load_config.Id) as Status_Reply;
                        // A null reply, from a missing or mistyped response, is treated the same
                        // as a failing status. Success and No_Change are the only accepted
                        // outcomes.
                        if ((statusReply == null) ||
                            ((statusReply.Status != StatusCode.Success) && (statusReply.Status != StatusCode.No_Change)))
                        {
                            string error = String.Format("Unable to set the System Configuration.\r\nStatus Code = {0}.", (statusReply == null) ? "No Reply" : Print.Enum(statusReply.Status));
                            this.ShowMessage(error, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(error);
                        }
                    }        
        
                    // Handle host/diag port changes
                    if (PortsDataChanged())
                    {
                        Load_Port_Configuration portCfg = new Load_Port_Configuration();

                        // Because the checkbox handlers keep each pair exclusive, testing SCI-A
                        // alone is enough to pick the port.
                        if (checkBox_Host_SCIA.Checked)
                        {
                            portCfg.DataPort = PLC_Message_Library.Port.SCI_A;
                        }
                        else
                        {
                            portCfg.DataPort = PLC_Message_Library.Port.SCI_B;
                        }

                        if (checkBox_Diag_SCIA.Checked)
                        {
                            portCfg.DiagPort = PLC_Message_Library.Port.SCI_A;
                        }
                        else
                        {
                            portCfg.DiagPort = PLC_Message_Library.Port.SCI_B;
                        }

                        BasicForm._sendQueue.QueueMessage(portCfg);

                        Status_Reply statusReply = BasicForm.WaitForResponse(portCfg.Id) as Status_Reply;
                        if ((statusReply == null) ||
                            ((statusReply.Status != StatusCode.Success) && (statusReply.Status != StatusCode.No_Change)))
                        {
                            string error = String.Format("Unable to set the System Port Settings.\r\nStatus Code = {0}.", (statusReply == null) ? "No Reply" : Print.Enum(statusReply.Status));
                            this.ShowMessage(error, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(error);
                        }
                    }

                    Load_G3_Configuration g3Cfg = null;
                    // Change the address or PHY state (Coherent mode / TMR)
                    if (AddressDataChanged() || PHY_DataChanged())
                    {
                        g3Cfg = new Load_G3_Configuration();
                        // The address is always sent with this message, even when only a PHY flag
                        // changed, so it carries the current text, split at ':' into bytes.
                        g3Cfg.LongAddress = (ByteArray)ParseToByteArray(maskedTextBox_LongAddress.Text, ':', 8, 8);

                        // On firmware below the threshold the COH and TMR fields are left unset.
                        if (BaseMessage.FirmwareVersion >= 83886080u)
                        {
                            g3Cfg.COH = CoherentModulation.DQPSK;
                            // Coherent mode is sent only if the box is both checked and visible.
                            if (checkBox_COH.Checked && checkBox_COH.Visible)
                            {
                                g3Cfg.COH = CoherentModulation.coherentDQPSK;
                            }

                            // The TMR box is inverted. Checked sends Not_Required and unchecked
                            // sends Enabled, which matches the read-back in UpdateData.
                            g3Cfg.TMR = ToneMapRequestMode.Enabled;
                            if (checkBox_TMR.Checked)
                            {
                                g3Cfg.TMR = ToneMapRequestMode.Not_Required;
                            }
                        }

                        BasicForm._sendQueue.QueueMessage(g3Cfg);

                        Status_Reply statusReply = BasicForm.WaitForResponse(g3Cfg.Id) as Status_Reply;
                        if ((statusReply == null) ||
                            ((statusReply.Status != StatusCode.Success) && (statusReply.Status != StatusCode.No_Change)))
                        {
                            string error = String.Format("Unable to set the System G3 Configuration Settings.\r\nStatus Code = {0}.", (statusReply == null) ? "No Reply" : Print.Enum(statusReply.Status));
                            this.ShowMessage(error, "Set Configuration Failure", MessageBoxButtons.OK, MessageBoxIcon.Error);
                            throw new Exception(error);
                        }
                    }

                    // Send reset request
                    Request_Shut_Down resetRequest = new Request_Shut_Down();
                    // The reset is queued without waiting for a reply. The 250 ms pause happens on
                    // the calling thread before the dialog reloads.
                    resetRequest.ResetType = ResetType.Soft;
                    BasicForm._sendQueue.QueueMessage(resetRequest);

                    Thread.Sleep(250);

                    // Update the dialog
                    G3_Load_Config_Dialog_VisibleChanged(this, null);
                }
                catch (MessageTimeOutException)
                {
                    this.ShowMessage("Unable to set the System Configuration.\r\nThe response timed out.", "Message Timeout", MessageBoxButtons.OK, MessageBoxIcon.Error);
                }
            }
        }
        #endregion
        #region UPDATE STUFF

        /// <summary>
        /// Runs the device queries on a background thread so the blocking waits do not freeze the
        /// UI. Hiding the form, or a sender that is not a Form, starts nothing.
        /// </summary>
        private void G3_Load_Config_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            Form form = (sender as Form);
            if (form != null)
            {
                ThreadStart function = delegate()
                {
                    this.UpdateDialog();
                };

                if (form.Visible)
                {
                    Thread thread = new Thread(function);

                    thread.Name = "Update G3 System Configuration Parameters Thread";
                    thread.IsBackground = true;
                    thread.Start();
                }
            }
        }


        /// <summary>
        /// Runs on a worker thread and reaches controls only through SetCheckbox and UpdateData,
        /// which marshal to the UI thread. The PHY query must come first, because the COH
        /// visibility it sets is read by UpdateData.
        /// </summary>
        private void UpdateDialog()
        {
            try
            {
                // Get the TX phy to determine the current mode of the PHY
                Get_Info_Request requestPhy = new Get_Info_Request();
                requestPhy.TLV_Id = Get_Info_TLV_Id.G3_PHY_TX_Parameters;
                BasicForm._sendQueue.QueueMessage(requestPhy);

                iBaseMessage msg = BasicForm.WaitForResponse(requestPhy.Id, typeof(Get_G3_PHY_TX_Parameters), Origin.PLC);

                Get_G3_PHY_TX_Parameters phy_reply = msg as Get_G3_PHY_TX_Parameters;
                // Either coherent modulation mode shows the COH box. Otherwise, only the "coh"
                // command-line argument makes it visible.
                if (phy_reply.Modulation == G3_Modulation.COHERENT_DBPSK ||
                    phy_reply.Modulation == G3_Modulation.coherentDQPSK)
                {
                    SetCheckbox(checkBox_COH, true);
                }
                else
                {
                    // check for hidden command-line flag
                    CommandLineArguments cmd = new CommandLineArguments();
                    if (cmd.Exists("coh"))
                    {
                        SetCheckbox(checkBox_COH, true);
                    }
                    else
                    {
                        SetCheckbox(checkBox_COH, false); 
                    }
                }

                Request_System_Information request = new Request_System_Information();
                BasicForm._sendQueue.QueueMessage(request);

                msg = BasicForm.WaitForResponse(request.Id,
                                            typeof(System_Information_G3),
                                            Origin.PLC);

                // Hands the system information to UpdateData, which loads the controls and resets
                // the baseline.
                UpdateData(msg);
            }
            catch (MessageTimeOutException)
            {
                this.ShowMessage("Unable to retrieve System Information from the device.", "Message Time Out", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        private delegate void SetCheckboxDelegate(CheckBox cb, bool value);

        /// <summary>
        /// The value sets visibility, not the check state. Hiding the box also unchecks it.
        /// BeginInvoke queues the call without waiting for the UI thread.
        /// </summary>
        private void SetCheckbox(CheckBox cb, bool value)
        {
            if (cb.InvokeRequired)
            {
                cb.BeginInvoke(new SetCheckboxDelegate(SetCheckbox), new object[] { cb, value });
            }
            else
            {                
                cb.Visible = value;
                if (!value)
                {
                    cb.Checked = false;
                }
            }
        }

        private delegate void UpdateDataDelegate(iBaseMessage msg);

        /// <summary>
        /// Invoke blocks the worker until the UI thread has applied the data. Any exception while
        /// filling controls is swallowed, leaving the previous values.
        /// </summary>
        private void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (this.InvokeRequired)
                {
                    // We're not in the UI thread, so we need to call Invoke
                    this.Invoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                }
                else
                {
                    System_Information_G3 response = msg as System_Information_G3;
                    if (response != null)
                    {
                        label_DeviceType.Text = Print.Enum(response.Type);
                        // Swap little endian to big endian
                        Array.Reverse(response.Firmware_Version);
                        label_FW_Version.Text = FormatArray(response.Firmware_Version, ".", response.Firmware_Version.Length).TrimStart('0');

                        if(response.HardwareRevision == 0)
                        {
                            label_HardwareRev.Text = "pre Rev. D";
                        }
                        else
                        {
                            // A nonzero revision is shown as the character with that code, so 69
                            // becomes "Rev. E".
                            label_HardwareRev.Text = String.Format("Rev. {0}", (char)response.HardwareRevision);
                        }


                        // Converts the device mode value into a combo index by scanning the items.
                        // Reporting mode 7 gives index 2. If no item matches, the index ends one
                        // past the last item.
                        _deviceMode = 0;
                        foreach (ModeItem item in comboBox_DeviceMode.Items)
                        {
                            if (item.Value == (int)(response.Mode))
                            {
                                break;
                            }
                            _deviceMode++;
                        }
                        SetComboBox(comboBox_DeviceMode, _deviceMode);

                        // Each returned flag becomes the baseline that PortsDataChanged compares
                        // against the matching checkbox.
                        _hostPort_SCIA = SetEnumCheck(this.checkBox_Host_SCIA, (uint)response.DataPort, (uint)PLC_Message_Library.Port.SCI_A);
                        _hostPort_SCIB = SetEnumCheck(this.checkBox_Host_SCIB, (uint)response.DataPort, (uint)PLC_Message_Library.Port.SCI_B);
                        _diagPort_SCIA = SetEnumCheck(this.checkBox_Diag_SCIA, (uint)response.DiagPort, (uint)PLC_Message_Library.Port.SCI_A);
                        _diagPort_SCIB = SetEnumCheck(this.checkBox_Diag_SCIB, (uint)response.DiagPort, (uint)PLC_Message_Library.Port.SCI_B);


                        // Update address
                        _longAddress = this.maskedTextBox_LongAddress.Text = FormatArray(response.LongAddress.Data, ":", 8);
                        // The address text is written to the control and saved as the baseline in
                        // one assignment.
                        _TMR = SetEnumCheck(this.checkBox_TMR, (uint)response.TMR, (uint)ToneMapRequestMode.Not_Required);

                        if(this.checkBox_COH.Visible)
                        {
                            // Read back only when the box is visible. A hidden box gives a false
                            // baseline and is unchecked.
                            _COH = SetEnumCheck(this.checkBox_COH, (uint)response.COH, (uint)CoherentModulation.coherentDQPSK);
                        }
                        else
                        {
                            _COH = checkBox_COH.Checked = false;
                        }

                        // Filling the controls fires DataChanged, so Apply is disabled last, once
                        // the baseline and controls agree.
                        button_Apply.Enabled = false;
                    }
                }
            }
            catch (Exception)
            {
            }
        }
        #endregion 
        #region ARRAY PARSING
        /// <summary>
        /// Starts from an all-zero array and fills it field by field from the hex text. Empty or
        /// unparsable fields stay zero. For example, "12:zz:" with 3 gives {0x0012, 0, 0}.
        /// </summary>
        private WordArray ParseToWordArray(string data, char seperator, int requiredBytes)
        {
            // Setup the base array
            UInt16[] words = new UInt16[requiredBytes];
            for (int i = 0; i < requiredBytes; i++)
            {
                words[i] = 0;
            }
            // Split the array into seperate bytes
            string[] fields = data.Split(seperator);
            // Fill in the data
            for (int i = 0; i < fields.Length; i++)
            {
                string inputField = fields[i].Trim();
                if (inputField.Length == 0)
                {
                    words[i] = 0;
                }
                else
                {
                    try
                    {
                        words[i] = Convert.ToUInt16(inputField, 16);
                    }
                    catch (Exception)
                    {
                        words[i] = 0;
                    }
                }
            }
            return (new WordArray(words));
        }

        /// <summary>
        /// Writes each word as four uppercase hex digits followed by the separator, then drops the
        /// trailing separator. {0x1234, 0x00AB} with ":" gives "1234:00AB".
        /// </summary>
        private string FormatArray(UInt16[] dataArray, string seperator)
        {
            StringBuilder sb = new StringBuilder();

            for (int i = 0; i < dataArray.Length; i++)
            {
                UInt16 hexValue = dataArray[i];
                sb.AppendFormat("{0:X4}", hexValue);
                sb.Append(seperator);
            }
            sb.Remove(sb.Length - 1, 1); // Remove the last seperator

            return (sb.ToString());
        }

        /// <summary>
        /// Formats the first size bytes as two uppercase hex digits joined by the separator, so 8
        /// bytes with ":" fill the address mask. A size larger than the array yields "Invalid
        /// Array", and a size of 0 means 6 bytes.
        /// </summary>
        private string FormatArray(byte[] dataArray, string seperator, int size)
        {
            StringBuilder sb = new StringBuilder();

            if (size > dataArray.Length)
            {
                sb.Append("Invalid Array");
            }
            else
            {
                // If size is 0 use the 6byte array
                if (size == 0)
                {
                    size = 6;
                }
                for (int i = 0; i < size; i++)
                {
                    byte hexValue = dataArray[i];
                    sb.AppendFormat("{0:X2}", hexValue);
                    sb.Append(seperator);
                }
                sb.Remove(sb.Length - 1, 1); // Remove the last seperator
            }

            return (sb.ToString());
        }
        #endregion

        #region SET VALUE

        /// <summary>
        /// Both overloads write the value into the control and return it unchanged, so a caller can
        /// set the text and a baseline field in one assignment.
        /// </summary>
        private uint SetText(TextBox textBox, uint amount)
        {
            textBox.Text = amount.ToString();
            return amount;
        }
        private uint SetText(MaskedTextBox textBox, string format, uint amount)
        {
            // The format string decides the display. For example, "{0:X4}" with 255 shows "00FF".
            textBox.Text = String.Format(format, amount);
            return amount;
        }
        #endregion

        #region DISPOSE
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion

        #region Windows Form Designer generated code

        /// <summary>
        /// Designer layout. The address mask is eight pairs of '&amp;' characters separated by ':',
        /// with '&gt;' forcing uppercase and '#' as the prompt. The port checkbox exclusivity
        /// handlers are attached here, before the constructor adds DataChanged, so they run first
        /// on each change.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(G3_Load_Config_Dialog));
            this.label1 = new System.Windows.Forms.Label();
            this.label_DeviceType = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.label_FW_Version = new System.Windows.Forms.Label();
            this.label3 = new System.Windows.Forms.Label();
            this.label_HardwareRev = new System.Windows.Forms.Label();
            this.comboBox_DeviceMode = new System.Windows.Forms.ComboBox();
            this.label5 = new System.Windows.Forms.Label();
            this.groupBox_Port = new System.Windows.Forms.GroupBox();
            this.checkBox_Diag_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Diag_SCIA = new System.Windows.Forms.CheckBox();
            this.label7 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.checkBox_Host_SCIB = new System.Windows.Forms.CheckBox();
            this.checkBox_Host_SCIA = new System.Windows.Forms.CheckBox();
            this.groupBox_Address = new System.Windows.Forms.GroupBox();
            this.maskedTextBox_LongAddress = new System.Windows.Forms.MaskedTextBox();
            this.label19 = new System.Windows.Forms.Label();
            this.button_OK = new System.Windows.Forms.Button();
            this.button_Apply = new System.Windows.Forms.Button();
            this.button_Refresh = new System.Windows.Forms.Button();
            this.button_Cancel = new System.Windows.Forms.Button();
            this.groupBox_PHY = new System.Windows.Forms.GroupBox();
            this.checkBox_COH = new System.Windows.Forms.CheckBox();
            this.checkBox_TMR = new System.Windows.Forms.CheckBox();
            this.groupBox_Port.SuspendLayout();
            this.groupBox_Address.SuspendLayout();
            this.groupBox_PHY.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(5, 11);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(68, 13);
            this.label1.TabIndex = 0;
            this.label1.Text = "Device Type";
            // 
            // label_DeviceType
            // 
            this.label_DeviceType.AutoSize = true;
            this.label_DeviceType.Location = new System.Drawing.Point(80, 11);
            this.label_DeviceType.Name = "label_DeviceType";
            this.label_DeviceType.Size = new System.Drawing.Size(68, 13);
            this.label_DeviceType.TabIndex = 1;
            this.label_DeviceType.Text = "Device Type";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(232, 11);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(46, 13);
            this.label2.TabIndex = 2;
            this.label2.Text = "FW Ver.";
            // 
            // label_FW_Version
            // 
            this.label_FW_Version.AutoSize = true;
            this.label_FW_Version.Location = new System.Drawing.Point(278, 11);
            this.label_FW_Version.Name = "label_FW_Version";
            this.label_FW_Version.Size = new System.Drawing.Size(40, 13);
            this.label_FW_Version.TabIndex = 3;
            this.label_FW_Version.Text = "6.0.0.0";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(5, 34);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(55, 13);
            this.label3.TabIndex = 4;
            this.label3.Text = "Hdw Rev.";
            // 
            // label_HardwareRev
            // 
            this.label_HardwareRev.AutoSize = true;
            this.label_HardwareRev.CausesValidation = false;
            this.label_HardwareRev.Location = new System.Drawing.Point(80, 34);
            this.label_HardwareRev.Name = "label_HardwareRev";
            this.label_HardwareRev.Size = new System.Drawing.Size(41, 13);
            this.label_HardwareRev.TabIndex = 5;
            this.label_HardwareRev.Text = "Rev. D";
            // 
            // comboBox_DeviceMode
            // 
            this.comboBox_DeviceMode.FormattingEnabled = true;
            this.comboBox_DeviceMode.Location = new System.Drawing.Point(82, 53);
            this.comboBox_DeviceMode.Name = "comboBox_DeviceMode";
            this.comboBox_DeviceMode.Size = new System.Drawing.Size(139, 21);
            this.comboBox_DeviceMode.TabIndex = 7;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 57);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(71, 13);
            this.label5.TabIndex = 8;
            this.label5.Text = "Device Mode";
            // 
            // groupBox_Port
            // 
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Diag_SCIA);
            this.groupBox_Port.Controls.Add(this.label7);
            this.groupBox_Port.Controls.Add(this.label6);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIB);
            this.groupBox_Port.Controls.Add(this.checkBox_Host_SCIA);
            this.groupBox_Port.Location = new System.Drawing.Point(5, 87);
            this.groupBox_Port.Name = "groupBox_Port";
            this.groupBox_Port.Size = new System.Drawing.Size(358, 65);
            this.groupBox_Port.TabIndex = 10;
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
            this.checkBox_Host_SCIB.CheckedChanged += new System.EventHandler(this.checkBox_HOST_SCIB_CheckedChanged);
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
            // groupBox_Address
            // 
            this.groupBox_Address.Controls.Add(this.maskedTextBox_LongAddress);
            this.groupBox_Address.Controls.Add(this.label19);
            this.groupBox_Address.Location = new System.Drawing.Point(5, 164);
            this.groupBox_Address.Name = "groupBox_Address";
            this.groupBox_Address.Size = new System.Drawing.Size(358, 70);
            this.groupBox_Address.TabIndex = 14;
            this.groupBox_Address.TabStop = false;
            this.groupBox_Address.Text = "Address";
            // 
            // maskedTextBox_LongAddress
            // 
            this.maskedTextBox_LongAddress.InsertKeyMode = System.Windows.Forms.InsertKeyMode.Overwrite;
            this.maskedTextBox_LongAddress.Location = new System.Drawing.Point(107, 31);
            this.maskedTextBox_LongAddress.Mask = ">&&:&&:&&:&&:&&:&&:&&:&&";
            this.maskedTextBox_LongAddress.Name = "maskedTextBox_LongAddress";
            this.maskedTextBox_LongAddress.PromptChar = '#';
            this.maskedTextBox_LongAddress.Size = new System.Drawing.Size(143, 20);
            this.maskedTextBox_LongAddress.TabIndex = 7;
            // 
            // label19
            // 
            this.label19.AutoSize = true;
            this.label19.Location = new System.Drawing.Point(8, 34);
            this.label19.Name = "label19";
            this.label19.Size = new System.Drawing.Size(93, 13);
            this.label19.TabIndex = 2;
            this.label19.Text = "Extended Address";
            // 
            // button_OK
            // 
            this.button_OK.Location = new System.Drawing.Point(5, 328);
            this.button_OK.Name = "button_OK";
            this.button_OK.Size = new System.Drawing.Size(75, 23);
            this.button_OK.TabIndex = 15;
            this.button_OK.Text = "OK";
            this.button_OK.UseVisualStyleBackColor = true;
            this.button_OK.Click += new System.EventHandler(this.button_OK_Click);
            // 
            // button_Apply
            // 
            this.button_Apply.Location = new System.Drawing.Point(100, 328);
            this.button_Apply.Name = "button_Apply";
            this.button_Apply.Size = new System.Drawing.Size(75, 23);
            this.button_Apply.TabIndex = 16;
            this.button_Apply.Text = "Apply";
            this.button_Apply.UseVisualStyleBackColor = true;
            this.button_Apply.Click += new System.EventHandler(this.button_Apply_Click);
            // 
            // button_Refresh
            // 
            this.button_Refresh.Location = new System.Drawing.Point(195, 328);
            this.button_Refresh.Name = "button_Refresh";
            this.button_Refresh.Size = new System.Drawing.Size(75, 23);
            this.button_Refresh.TabIndex = 17;
            this.button_Refresh.Text = "Refresh";
            this.button_Refresh.UseVisualStyleBackColor = true;
            this.button_Refresh.Click += new System.EventHandler(this.button_Refresh_Click);
            // 
            // button_Cancel
            // 
            this.button_Cancel.Location = new System.Drawing.Point(290, 328);
            this.button_Cancel.Name = "button_Cancel";
            this.button_Cancel.Size = new System.Drawing.Size(75, 23);
            this.button_Cancel.TabIndex = 18;
            this.button_Cancel.Text = "Cancel";
            this.button_Cancel.UseVisualStyleBackColor = true;
            this.button_Cancel.Click += new System.EventHandler(this.button_Cancel_Click);
            // 
            // groupBox_PHY
            // 
            this.groupBox_PHY.Controls.Add(this.checkBox_COH);
            this.groupBox_PHY.Controls.Add(this.checkBox_TMR);
            this.groupBox_PHY.Location = new System.Drawing.Point(5, 246);
            this.groupBox_PHY.Name = "groupBox_PHY";
            this.groupBox_PHY.Size = new System.Drawing.Size(358, 66);
            this.groupBox_PHY.TabIndex = 19;
            this.groupBox_PHY.TabStop = false;
            this.groupBox_PHY.Text = "PHY Parameters";
            // 
            // checkBox_COH
            // 
            this.checkBox_COH.AutoSize = true;
            this.checkBox_COH.Location = new System.Drawing.Point(183, 31);
            this.checkBox_COH.Name = "checkBox_COH";
            this.checkBox_COH.Size = new System.Drawing.Size(166, 17);
            this.checkBox_COH.TabIndex = 1;
            this.checkBox_COH.Text = "Coherent Modulation Enabled";
            this.checkBox_COH.UseVisualStyleBackColor = true;
            // 
            // checkBox_TMR
            // 
            this.checkBox_TMR.AutoSize = true;
            this.checkBox_TMR.Location = new System.Drawing.Point(11, 31);
            this.checkBox_TMR.Name = "checkBox_TMR";
            this.checkBox_TMR.Size = new System.Drawing.Size(161, 17);
            this.checkBox_TMR.TabIndex = 0;
            this.checkBox_TMR.Text = "Tonemask Request Enabled";
            this.checkBox_TMR.UseVisualStyleBackColor = true;
            // 
            // G3_Load_Config_Dialog
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(371, 358);
            this.Controls.Add(this.groupBox_PHY);
            this.Controls.Add(this.button_Cancel);
            this.Controls.Add(this.button_Refresh);
            this.Controls.Add(this.button_Apply);
            this.Controls.Add(this.button_OK);
            this.Controls.Add(this.groupBox_Address);
            this.Controls.Add(this.groupBox_Port);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.comboBox_DeviceMode);
            this.Controls.Add(this.label_HardwareRev);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.label_FW_Version);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.label_DeviceType);
            this.Controls.Add(this.label1);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "G3_Load_Config_Dialog";
            this.Text = "G3 System Configuration";
            this.VisibleChanged += new System.EventHandler(this.G3_Load_Config_Dialog_VisibleChanged);
            this.groupBox_Port.ResumeLayout(false);
            this.groupBox_Port.PerformLayout();
            this.groupBox_Address.ResumeLayout(false);
            this.groupBox_Address.PerformLayout();
            this.groupBox_PHY.ResumeLayout(false);
            this.groupBox_PHY.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// Disposed only when not null.
        /// </summary>
        private IContainer components;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Label label_DeviceType;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label label_FW_Version;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label_HardwareRev;
        private System.Windows.Forms.ComboBox comboBox_DeviceMode;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox_Port;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Diag_SCIA;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIB;
        private System.Windows.Forms.CheckBox checkBox_Host_SCIA;
        private System.Windows.Forms.GroupBox groupBox_Address;
        private System.Windows.Forms.Label label19;
        private System.Windows.Forms.Button button_OK;
        private System.Windows.Forms.Button button_Apply;
        private System.Windows.Forms.Button button_Refresh;
        private System.Windows.Forms.Button button_Cancel;
        private System.Windows.Forms.MaskedTextBox maskedTextBox_LongAddress;
        private System.Windows.Forms.GroupBox groupBox_PHY;
        private System.Windows.Forms.CheckBox checkBox_COH;
        private System.Windows.Forms.CheckBox checkBox_TMR;
    }
}
