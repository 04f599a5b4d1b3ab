/*
 * Reads and writes the device's settable MAC PIB values through the host message queue. Each value
 * sits in a control named after its PIB ID in eight hex digits, and replies and edits find their
 * control by that name. Refresh runs on a background thread: it queues one request per settable
 * PIB on BasicForm._sendQueue and waits for each reply. UpdateData marshals each reply to the UI
 * thread, where the box's Tag stores the last value read from the device. An edit is detected by
 * comparing a box's Text with its Tag, and Apply sends a set for each changed box and then
 * refreshes, which resets the Tags and disables Apply.
 */
using System;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using System.Collections.Generic;
using System.Threading;
using PLC_Message_Library;

using PLC_Host_Message_Library;
using static System_GUI.Basic;

namespace User_Scripts
{
    /// <summary>
    /// Summary description for P1901_Set_MAC_PIB_Dialog.
    /// </summary>
    public partial class P1901_Set_MAC_PIB_Dialog : Form
    {
        #region Private Data Members
        #endregion

        #region Public Constructors

        /// <summary>
        /// Change handlers are attached only to controls inside group boxes, so the buttons placed
        /// directly on the form get none. BasicForm._currentSerialPort must be non-null here
        /// because its PortName goes into the title.
        /// </summary>
        public P1901_Set_MAC_PIB_Dialog()
        {
            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();
            this.Text = "P1901 Set MAC PIB Settings";
            this.Text += string.Format(" - {0}", BasicForm._currentSerialPort.PortName);
            // Add the lost focus event handler
            foreach (Control groupbox in this.Controls)
            {
                if (groupbox is GroupBox)
                {
                    foreach (Control control in groupbox.Controls)
                        if (control is MaskedTextBox)
                        {
                            MaskedTextBox tb = control as MaskedTextBox;
                            tb.LostFocus += new EventHandler(DataChanged);
                            tb.KeyUp += new KeyEventHandler(KeyUp);
                        }
                        else if (control is CheckBox)
                        {
                            CheckBox cb = control as CheckBox;
                            cb.CheckedChanged += new EventHandler(DataChanged);
                        }
                }
            }
        }
        #endregion

        #region Public Methods

        private delegate void UpdateDataDelegate(iBaseMessage msg);
        /// <summary>
        /// This can be called from a refresh thread. When off the UI thread, it reposts itself with
        /// BeginInvoke and returns at once, so the caller does not wait for the display. A reply of
        /// any other type only disables Apply. Any exception raised inside is swallowed, so a
        /// refresh keeps running.
        /// </summary>
        public void UpdateData(iBaseMessage msg)
        {
            try
            {
                if (InvokeRequired)
                    BeginInvoke(new UpdateDataDelegate(UpdateData), new object[] { msg });
                else
                {
                    G3_MAC_PIB_Reply current = msg as G3_MAC_PIB_Reply;
                    if (current != null)
                    {
                        RefreshTextValue(current.MAC_PIB_TLV);
                    }
                    // The value just read becomes the new Tag baseline, so Apply is switched off
                    // after each reply.
                    button_Apply.Enabled = false;
                }
            }
            catch (Exception)
            {
            }
        }


        #endregion

        #region Private Methods

        private void KeyUp(object sender, KeyEventArgs e)
        {
            DataChanged();
        }

        private void DataChanged(object sender, EventArgs e)
        {
            DataChanged();
        }
        /// <summary>
        /// Scans the children of each group box and stops at the first control reported as changed.
        /// The result sets Apply's Enabled state and also decides what OK and Cancel do.
        /// </summary>
        private bool DataChanged()
        {
            bool value = false;
            foreach (Control control in this.Controls)
            {
                if (control is GroupBox)
                    foreach (Control box in control.Controls)
                    {
                        value = DataChanged(box);
                        if (value)
                            break;
                    }
                if (value)
                    break;
            }

            // enable button_Apply
            button_Apply.Enabled = value;
            return value;
        }
        /// <summary>
        /// A MaskedTextBox counts as changed when its Tag is a string and CompareTo finds it
        /// different from Text. A box whose Tag is null counts as unchanged.
        /// </summary>
        private bool DataChanged(Control control)
        {
            bool value = false;
            if (control is MaskedTextBox)
            {
                string tag;
                if (control.Tag != null && control.Tag is string)
                {
                    tag = control.Tag as string;
                    string text = (control as MaskedTextBox).Text;
                    if (tag.CompareTo(text) != 0)
                        value = true;
                }
                else if (control is CheckBox)
                {
                    CheckBox checkbox = control as CheckBox;
                    if (checkbox.Tag != null && checkbox.Tag is string)
                    {
                        tag = checkbox.Tag as string;
                        if (checkbox.Checked && tag.CompareTo("0") == 0)
                            value = true;
                        else if (checkbox.Checked == false && tag.CompareTo("1") == 0)
                            value = true;
                    }
                }
            }
            return value;
        }
        /// <summary>
        /// A reply for PIB 0x0100010D formats as "MaskedTextBox_0x0100010D", and Find with
        /// searchAllChildren true looks inside the group boxes. When no box matches, the same hex
        /// suffix is tried with a "checkBox_" prefix. An ID that matches neither is ignored.
        /// </summary>
        private void RefreshTextValue(G3_MAC_PIB_TLV tlv)
        {
            string name = string.Format("MaskedTextBox_0x{0:X8}", (int)tlv.PIB);
            Control[] controls = this.Controls.Find(name, true);
            // there should be only one with that name.
            if (controls.Length == 1)
            {
                MaskedTextBox box = controls[0] as MaskedTextBox;
                box.Text = tlv.ConvertToString();
                // Tag is read back from box.Text after the assignment, so the baseline is the text
                // as the box holds it, which is what DataChanged later compares.
                box.Tag = box.Text;
            }
            else if (controls.Length == 0)
            {
                name = string.Format("checkBox_0x{0:X8}", (int)tlv.PIB);
                controls = this.Controls.Find(name, true);
                // there should be only one with that name.
                if (controls.Length == 1)
                {
                    CheckBox box = controls[0] as CheckBox;
                    // Only the first value byte decides the check state, and any non-zero byte
                    // checks the box. A change of state raises CheckedChanged, which the
                    // constructor wired to DataChanged.
                    if (tlv.Value[0] != 0)
                        box.Checked = true;
                    else
                        box.Checked = false;
                }
            }
        }

        /// <summary>
        /// Apply only starts a background thread, so Close runs without waiting for the device's
        /// replies.
        /// </summary>
        private void button_OK_Click(object sender, EventArgs e)
        {
            if (DataChanged())
                button_Apply_Click(this, null);
            Close();
        }

        /// <summary>
        /// Reads each static property of G3_MAC_PIB through reflection with a null target. It
        /// builds a TLV for each PIB whose MaskedTextBox exists and has changed, and only
        /// MaskedTextBox names are looked up here. The list is sent on a background thread because
        /// each set blocks while waiting for its reply.
        /// </summary>
        private void button_Apply_Click(object sender, EventArgs e)
        {
            // first, determine what items have been modified
            List<G3_MAC_PIB_TLV> tlvList = new List<G3_MAC_PIB_TLV>();
            Type type = typeof(G3_MAC_PIB);
            // A list of PropertyInfo objects for each public property of the type
            System.Reflection.PropertyInfo[] properties = type.GetProperties();
            // Iterate over each property
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                // Get each property in the class and find by name the mastedtextbox
                PIB pib = (PIB)property.GetValue(null, null);
                if (pib != null)
                {
                    string name = string.Format("MaskedTextBox_0x{0:X8}", (int)pib.ID);
                    Control[] controls = this.Controls.Find(name, true);
                    // there should be only one with that name.
                    if (controls.Length == 1)
                    {
                        // if data has changed store the value so that the set command can be sent.
                        if (DataChanged(controls[0]))
                        {
                            G3_MAC_PIB_TLV tlv = new G3_MAC_PIB_TLV(pib, ParseTextBox(controls[0] as MaskedTextBox));
                            tlvList.Add(tlv);
                        }
                    }
                }
            }
            // if there are any changes, send the data to the device
            if (tlvList.Count > 0)
                new Thread(new ThreadStart(delegate { SendChanges(tlvList); })) { Name = "Send P19101.2 MAC PIB Changes Thread", IsBackground = true }.Start();
        }
        /// <summary>
        /// UInt64.TryParse leaves 0 for empty or non-numeric text. For example, "" gives 0, and
        /// "300" gives 300, which the TLV cuts to the PIB's length.
        /// </summary>
        private UInt64 ParseTextBox(MaskedTextBox tb)
        {
            UInt64 value = 0;
            UInt64.TryParse(tb.Text, out value);
            return value;
        }
        private delegate void DisplayErrorDelegate(string msg);
        /// <summary>
        /// Lets SendChanges report errors from its worker thread by posting to the UI thread. The
        /// message box is owned by this dialog.
        /// </summary>
        private void DisplayError(string msg)
        {
            if (InvokeRequired)
                BeginInvoke(new DisplayErrorDelegate(DisplayError), new object[] { msg });
            else
                MessageBox.Show(this, msg, "Error Message", MessageBoxButtons.OK, MessageBoxIcon.Stop);
        }
        /// <summary>
        /// Sends the sets one at a time: each message is queued and its Status_Reply is awaited by
        /// message Id before the next is queued, so the device receives them in list order. After
        /// the last one, a full refresh reloads the boxes and their Tags.
        /// </summary>
        private void SendChanges(List<G3_MAC_PIB_TLV> tlvList)
        {
            foreach (G3_MAC_PIB_TLV tlv in tlvList)
            {
                Set_G3_MAC_PIB message = new Set_G3_MAC_PIB();
                message.G3_MAC_TLV = tlv;
                // add the message to the send queue
                BasicForm._sendQueue.QueueMessage(message);
                try
                {
                    // wait for the response
                    Status_Reply reply = BasicForm.WaitForResponse(message.Id, typeof(Status_Reply)) as Status_Reply;
                    // A non-success status is shown, but the remaining sets are still sent.
                    if (reply.Status != StatusCode.Success)
                        DisplayError("The PLC returned an error code: " + Print.Enum(reply.Status));
                }
                catch
                {
                    // Every exception from the wait or the status check ends up here and is logged
                    // as a timeout. The loop then moves on to the next TLV.
                    BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for Set G3 MAC PIB reply");
                }
                message = null;
            }
            Refresh_G3_MAC_PIB();
        }
        private void button_Refresh_Click(object sender, EventArgs e)
        {
            // Runs off the UI thread because the refresh blocks on each reply.
            new Thread(new ThreadStart(delegate { Refresh_G3_MAC_PIB(); })) { Name = "Refresh G3 Settable MAC PIBs", IsBackground = true }.Start();
        }

        private void button_Cancel_Click(object sender, EventArgs e)
        {
            // Confirmation is asked only when an edit is pending. Answering No leaves the dialog
            // open.
            if (DataChanged())
            {
                DialogResult result = MessageBox.Show(this, "The G3 MAC data has been changed.\r\nAre you sure you want to exit?", "MAC Data Changed", MessageBoxButtons.YesNo, MessageBoxIcon.Stop);
                if (result == DialogResult.Yes)
                    Close();
            }
            else
                Close();
        }

        private void G3_Set_MAC_PIB_Dialog_VisibleChanged(object sender, EventArgs e)
        {
            // Runs on every visibility change, both when the dialog is shown and when it is
            // hidden, and starts a new refresh thread each time.
            new Thread(new ThreadStart(delegate { Refresh_G3_MAC_PIB(); })) { Name = "Refresh P1901.2 Settable MAC PIBs", IsBackground = true }.Start();
        }
        /// <summary>
        /// Only PIBs marked Setable are requested. A timeout on a single-value PIB returns from the
        /// whole refresh, so the PIBs after it are not read. A timeout inside a table ends only
        /// that table.
        /// </summary>
        public void Refresh_G3_MAC_PIB()
        {
            Request_G3_MAC_PIB message = new Request_G3_MAC_PIB();

            Type type = typeof(G3_MAC_PIB);
            // A list of PropertyInfo objects for each public property of the type
            System.Reflection.PropertyInfo[] properties = type.GetProperties();
            // Iterate over each property
            foreach (System.Reflection.PropertyInfo property in properties)
            {
                // Get each property in the class
                PIB pib = (PIB)property.GetValue(null, null);

                if (pib != null && pib.Setable)
                {
                    if (!pib.IsTable)
                    {
                        message.PIB_ID = pib.ID;

                        BasicForm._sendQueue.QueueMessage(message);
                        try
                        {
                            iBaseMessage reply = BasicForm.WaitForResponse(message.Id, typeof(G3_MAC_PIB_Reply));
                            // UpdateData posts to the UI thread, so this thread goes on to the
                            // next request without waiting for the display.
                            UpdateData(reply);
                        }
                        catch (MessageTimeOutException)
                        {
                            BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for P1901.2 MAC PIB reply");
                            return;
                        }
                        // A new request object is used for the next PIB.
                        message = new Request_G3_MAC_PIB();
                    }
                    else
                    {
                        // A table PIB is read entry by entry from index 0 with the same request
                        // object, until a reply carries a non-success status. That last reply
                        // still goes through UpdateData.
                        StatusCode status = StatusCode.Success;
                        for (UInt16 i = 0; status == StatusCode.Success; i++)
                        {
                            message.PIB_ID = pib.ID;
                            message.Index = i;

                            BasicForm._sendQueue.QueueMessage(message);
                            try
                            {
                                G3_MAC_PIB_Reply reply = BasicForm.WaitForResponse(message.Id, typeof(G3_MAC_PIB_Reply)) as G3_MAC_PIB_Reply;
                                status = reply.Status;
                                UpdateData(reply);
                            }
                            catch (MessageTimeOutException)
                            {
                                BasicForm.DisplayStatus(BasicForm._logStatus, "Timeout waiting for P1901.2 MAC PIB reply");
                                break;
                            }

                        }
                    }
                }
            }
        }
        #endregion
    }
}
