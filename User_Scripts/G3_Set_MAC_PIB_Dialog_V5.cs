/*
 * Reads the settable G3 MAC PIB values from the PLC device into masked text boxes and a check box,
 * tracks edits against the last value read into each control, and sends changed values back as
 * Set_G3_MAC_PIB messages. Controls are matched to PIBs purely by name: "MaskedTextBox_0x" or
 * "checkBox_0x" followed by the PIB ID as eight hex digits. The control's Tag holds the last value
 * read from the device, and every change check compares against it. Reads and writes run on
 * background threads that queue messages on BasicForm._sendQueue and block in
 * BasicForm.WaitForResponse. Results reach the controls through UpdateData and DisplayError, which
 * re-post themselves to the UI thread.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Host_Message_Library;
using PLC_Message_Library;
using static System_GUI.Basic;
using System.Reflection;
using System.Threading;

namespace User_Scripts
{
    public partial class G3_Set_MAC_PIB_Dialog_V5 : ApplicationForm
    {
        public G3_Set_MAC_PIB_Dialog_V5()
        {
            InitializeComponent();

            // Only the title differs for a FlexOFDM device; the PIB handling below is the same.
            if (System_Information.DeviceType == DeviceType.PLC_Device_FlexOFDM)
            {
                this.Text = "FLEX OFDM MAC Settings";
            }

            // Depends on BasicForm._currentSerialPort being set before the dialog is constructed.
            this.Text += String.Format(" - {0}", BasicForm._currentSerialPort.PortName);

            CommandLineArguments cmdLine = new CommandLineArguments();
            // With the "mactest" switch every box becomes editable and every control in a group
            // box is enabled, including those the designer disables.
            bool MAC_TEST = cmdLine.Exists("mactest");

            //connect event handlers to all of the text boxes so we can see if the data has changed.
            foreach (Control control in Controls)
            {
                // Only direct children of top-level group boxes are wired, so a control nested any
                // deeper would never trigger the change check.
                if (control is GroupBox)
                {
                    foreach (Control subcontrol in control.Controls)
                    {
                        if (subcontrol is MaskedTextBox)
                        {
                            MaskedTextBox text = subcontrol as MaskedTextBox;
                            // Both focus loss and each key release rerun the whole-form check, so
                            // Apply enables while the user types and disables again if the text is
                            // typed back to the read value.
                            text.LostFocus += new EventHandler(DataChanged);
                            text.KeyUp += new KeyEventHandler(KeyUp);
                            if (MAC_TEST)
                            {
                                text.ReadOnly = false;
                            }
                        }
                        else if (subcontrol is CheckBox)
                        {
                            CheckBox checkBox = subcontrol as CheckBox;
                            checkBox.CheckedChanged += new EventHandler(DataChanged);
                        }

                        if (MAC_TEST)
                        {
                            subcontrol.Enabled = true;
                        }
                    }
                }
            }
        }

        delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// Called from refresh threads; when off the UI thread it re-posts itself with BeginInvoke
        /// and returns at once, so the caller does not wait for the controls to update. Any
        /// exception, including one from RefreshTextValue, is swallowed.
        /// </summary>
        public void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                {
                    BeginInvoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                    return;
                }
                // A message that is not a G3_MAC_PIB_Reply updates no control but still disables
                // Apply.
                G3_MAC_PIB_Reply reply = msg as G3_MAC_PIB_Reply;
                if (reply != null)
                {
                    RefreshTextValue(reply.MAC_PIB_TLV);
                }

                //all of the text controls just got refreshed so we don't need to x-check the newly read values.
                button_Apply.Enabled = false;
            }
            catch (Exception) { }
        }

        private void KeyUp(object sender, KeyEventArgs e)
        {
            DataChanged();
        }

        private void DataChanged(object sender, EventArgs e)
        {
            DataChanged();
        }

        /// <summary>
        /// Scans every group box and stops at the first changed control. It sets Apply's enabled
        /// state from the result, so calling it also refreshes the button.
        /// </summary>
        private bool DataChanged()
        {
            bool dataChanged = false;


            foreach (Control control in Controls)
            {
                if (control is GroupBox)
                {
                    foreach (Control subcontrol in control.Controls)
                    {
                        dataChanged = DataChanged(subcontrol);
                        if (dataChanged)
                        {
                            // The inner break only leaves the group box loop; the check below
                            // carries the result out of the outer loop.
                            break;
                        }
                    }
                }
                if (dataChanged)
                {
                    break;
                }
            }            

            button_Apply.Enabled = dataChanged;

            return dataChanged;
        }

        /// <summary>
        /// A control whose Tag is null or not a string, for example one never filled by a refresh,
        /// never counts as changed.
        /// </summary>
        private bool DataChanged(Control control)
        {
            bool dataChanged = false;
            string value;
            if (control is MaskedTextBox)
            {
                if (control.Tag != null && control.Tag is string)
                {
                    value = control.Tag as string;
                    string text = ((MaskedTextBox)control).Text;
                    // CompareTo is a culture-aware comparison, not an ordinal one; any nonzero
                    // result means the text differs from what was last read.
                    if (value.CompareTo(text) != 0)
                    {
                        dataChanged = true;
                    }
                }
            }
            else if (control is CheckBox)
            {
                CheckBox checkBox = control as CheckBox;
                if (checkBox.Tag != null && checkBox.Tag is string)
                {
                    value = checkBox.Tag as string;
                    // The check box Tag holds "1" or "0" from the last read, and a state that
                    // disagrees with it counts as a change.
                    if (checkBox.Checked && value.CompareTo("0") == 0)
                    {
                        dataChanged = true;
                    }
                    else if (!checkBox.Checked && value.CompareTo("1") == 0)
                    {
                        dataChanged = true;
                    }
                }
            }

            return dataChanged;
        }

        private void RefreshTextValue(G3_MAC_PIB_TLV tlv)
        {
            // For example, PIB ID 0x0100010D gives "MaskedTextBox_0x0100010D"; the X8 format pads
            // the ID to eight hex digits.
            string controlName = String.Format("MaskedTextBox_0x{0:X8}", (int)tlv.PIB);

            // Passing true searches inside the group boxes as well as the form's own controls.
            Control[] control = this.Controls.Find(controlName, true);
            if (control.Length == 1)
            {
                MaskedTextBox textBox = control[0] as MaskedTextBox;
                textBox.Text = tlv.ConvertToString();
                // Tag is copied from Text after the assignment, so it holds the text as the box
                // formatted it and the box compares as unchanged.
                textBox.Tag = textBox.Text;
            }
            else if (control.Length == 0)
            {
                controlName = String.Format("checkBox_0x{0:X8}", (int)tlv.PIB);
                control = this.Controls.Find(controlName, true);
                if (control.Length == 1)
                {
                    CheckBox checkBox = control[0] as CheckBox;
                    
                    // Only the first byte of the value decides the check box state; any nonzero
                    // byte checks it.
                    if (tlv.Value[0] != (byte)0)
                    {
                        checkBox.Checked = true;
                        checkBox.Tag = "1";
                    }
                    else
                    {
                        checkBox.Checked = false;
                        checkBox.Tag = "0";
                    }
                }
            }
        }

        /// <summary>
        /// Apply only starts a background send, so the dialog closes without waiting for the
        /// device's replies.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            if (DataChanged())
            {
                button_Apply_Click(this, null);
            }
            Close();
        }

        /// <summary>
        /// Walks every public property of G3_MAC_PIB by reflection and reads it as a static PIB.
        /// Only PIBs with a matching control are considered.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            List<G3_MAC_PIB_TLV> tlvList = new List<G3_MAC_PIB_TLV>();
            Type type = typeof(G3_MAC_PIB);
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                PIB pibType = (PIB)property.GetValue(null, null);
                if (pibType != null)
                {
                    string controlName = String.Format("MaskedTextBox_0x{0:X8}", (int)pibType.ID);
                    Control[] control = this.Controls.Find(controlName, true);
                    if (control.Length == 1)
                    {
                        // Only masked boxes whose text differs from their Tag are sent.
                        if (DataChanged(control[0]))
                        {
                            if (pibType.DataType == typeof(Byte[]))
                            {
                                MaskedTextBox textBox = control[0] as MaskedTextBox;
                                if (textBox != null)
                                {
                                    // Dots become spaces so a value such as "01.02.03" parses as
                                    // "01 02 03" with a space separator.
                                    string text = textBox.Text.Replace('.', ' ');
                                    G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pibType, new ByteArray(text, ' '));
                                    tlvList.Add(tlv);
                                }
                                else
                                {
                                    TextBox textBox1 = control[0] as TextBox;
                                    if (textBox1 != null)
                                    {
                                        string text = textBox1.Text.Replace('.', ' ');
                                        G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pibType, new ByteArray(text, ' '));
                                        tlvList.Add(tlv);
                                    }
                                }
                            }
                            else
                            {
                                // Non-array PIBs are parsed by ParseTextBox and sent as a UInt64.
                                G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pibType, (UInt64)ParseTextBox(control[0] as MaskedTextBox));
                                tlvList.Add(tlv);
                            }
                        }
                    }
                    else
                    {
                        // This branch runs when no single masked box matches the ID, and it adds
                        // the check box value whether or not it changed.
                        controlName = String.Format("checkBox_0x{0:X8}", (int)pibType.ID);
                        control = this.Controls.Find(controlName, true);
                        if (control.Length == 1)
                        {
                            CheckBox checkBox = control[0] as CheckBox;
                            if (checkBox != null)
                            {
                                UInt64 value = 0;
                                if (checkBox.Checked)
                                {
                                    value = 1;
                                }
                                G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pibType, value);
                                tlvList.Add(tlv);
                            }
                        }
                    }
                }
            }

            if (tlvList.Count > 0)
            {
                // The list is captured by the lambda and owned by the send thread from here on.
                Thread thread = new Thread(() => SendChanges(tlvList));
                thread.Name = "Send G3 MAC PIB Changes Thread";
                // Background threads do not keep the process alive after the main window exits.
                thread.IsBackground = true;
                thread.Start();
            }
        }

        delegate void DisplayErrorDelegate(string msg);
        /// <summary>
        /// Reposts to the UI thread when needed, so the send thread can report errors without
        /// touching the form directly.
        /// </summary>
        private void DisplayError(string msg)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new DisplayErrorDelegate(DisplayError), new object[] { msg });
                return;
            }
            MessageBox.Show(this, msg, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Sends one Set message per value in list order and waits for each Status_Reply before
        /// sending the next.
        /// </summary>
        private void SendChanges(List<G3_MAC_PIB_TLV> tlvList)
        {
            foreach (G3_MAC_PIB_TLV tlv in tlvList)
            {
                Set_G3_MAC_PIB setMacPib = new Set_G3_MAC_PIB();
                setMacPib.G3_MAC_TLV = tlv;
                BasicForm._sendQueue.QueueMessage(setMacPib);
                try
                {
                    // Any exception here, whether a timeout or a reply that is not a Status_Reply,
                    // is logged as a timeout and the loop moves on to the next value.
                    Status_Reply status = BasicForm.WaitForResponse(setMacPib.Id, typeof(Status_Reply), Origin.PLC_Device) as Status_Reply;
                    if (status.Status != StatusCode.STATUS_SUCCESS)
                    {
                        DisplayError("The PLC returned an error code: " + Print.Enum(status.Status));
                    }
                }
                catch
                {
                    BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for Set G3 MAC PIB reply");
                }
                setMacPib = null;
            }

            // The closing refresh rereads every value, which resets each Tag and disables Apply.
            Refresh_G3_MAC_PIB();
        }

        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Refreshing blocks on device replies, so it runs off the UI thread.
            Thread thread = new Thread(() => Refresh_G3_MAC_PIB());
            thread.Name = "Refresh G3 Settable MAC PIBs";
            thread.IsBackground = true;
            thread.Start();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Escape also lands here, because this button is the form's CancelButton.
            if (DataChanged())
            {
                DialogResult result = MessageBox.Show(this, "The G3 MAC data has been changed." + Environment.NewLine + 
                    "Are you sure you want to exit?", "MAC Data Changed", 
                    MessageBoxButtons.YesNo, MessageBoxIcon.Error);
                if (result == DialogResult.Yes)
                {
                    this.Close();
                }
            }
            else
            {
                Close();
            }
        }

        /// <summary>
        /// VisibleChanged fires on both show and hide, so hiding the dialog also starts a refresh.
        /// </summary>
        private void G3_Set_MAC_PIB_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            Thread thread = new Thread(() => Refresh_G3_MAC_PIB());
            thread.Name = "Refresh G3 Settable MAC PIBs";
            thread.IsBackground = true;
            thread.Start();
        }

        /// <summary>
        /// Requests each settable PIB in property order and passes every reply to UpdateData. A
        /// timeout on a scalar PIB ends the whole refresh, while a timeout on a table PIB only ends
        /// that PIB's loop.
        /// </summary>
        public void Refresh_G3_MAC_PIB()
        {
            Request_G3_MAC_PIB request = new Request_G3_MAC_PIB();
            Type type = typeof(G3_MAC_PIB);
            PropertyInfo[] properties = type.GetProperties();
            foreach (PropertyInfo property in properties)
            {
                PIB pibType = (PIB)property.GetValue(null, null);
                // Non-settable PIBs are never read, so their controls keep whatever they last
                // showed.
                if (pibType != null && pibType.Setable)
                {
                    if (pibType.IsTable == false)
                    {
                        request.PIB_ID = (UInt32)pibType.ID;
                        BasicForm._sendQueue.QueueMessage(request);
                        try
                        {
                            iBaseMessage msg = BasicForm.WaitForResponse(request.Id, typeof(G3_MAC_PIB_Reply), Origin.PLC_Device);
                            UpdateData(msg);
                        }
                        catch (MessageTimeOutException)
                        {
                            BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                            return;
                        }
                        // A new request object is built for each scalar PIB instead of reusing the
                        // one already queued.
                        request = new Request_G3_MAC_PIB();
                    }
                    else
                    {
                        StatusCode status = StatusCode.STATUS_SUCCESS;
                        UInt16 index = 0;
                        // Table rows are read from index 0 until the device answers with a
                        // non-success status. Each reply, including the final failing one, goes
                        // through UpdateData, so a control matching the ID is overwritten by each
                        // row in turn.
                        while (status == StatusCode.STATUS_SUCCESS)
                        {
                            request.PIB_ID = (UInt32)pibType.ID;
                            request.Index = index;
                            BasicForm._sendQueue.QueueMessage(request);
                            try
                            {
                                G3_MAC_PIB_Reply reply = BasicForm.WaitForResponse(request.Id, typeof(G3_MAC_PIB_Reply), Origin.PLC_Device) as G3_MAC_PIB_Reply;
                                status = reply.Status;
                                UpdateData(reply);
                            }
                            catch (MessageTimeOutException)
                            {
                                BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for G3 MAC PIB reply");
                                break;
                            }
                            index++;
                        }
                    }
                }
            }
        }
    }
}
