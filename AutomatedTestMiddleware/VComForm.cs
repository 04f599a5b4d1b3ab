/*
 * Shows one VComControl row per communication channel and sends commands to the rows the user has
 * checked. The parameterless constructor finds channels by sending a system information request to
 * each channel whose name contains "com", waiting five seconds and keeping those that replied.
 * CreateForm then builds the rows sorted by name and asks each channel for its information again.
 * ReadMessageHandler stays subscribed and fills each row's device type, ports, address and label
 * from replies. Menu items and Ctrl shortcuts act on the checked rows; port changes and G3 status
 * reads run on background threads so their 3-second waits don't block the UI.
 */
using System;
using System.Collections.Generic;
using System.IO.Ports;
using System.Net.Sockets;
using System.Xml.Schema;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

using PLC_Host_Message_Library;
using PLC_Message_Library;

using ApplicationSuiteLibrary;

namespace AutomatedTestMiddleware
{
    public partial class VComForm : ApplicationForm
    {
        /// <summary>
        /// Win32 key-down message codes. Alt combinations arrive as WM_SYSKEYDOWN, so both are
        /// accepted.
        /// </summary>
        private const int WM_KEYDOWN = 0x0100;
        private const int WM_SYSKEYDOWN = 0x0104;

        /// <summary>
        /// Shared by the UI thread and channel message handlers; every read or change of the list
        /// in this class goes through _LockActiveChannelList.
        /// </summary>
        private List<iCommunicationChannel> _ActiveChannels;
        private LogControl _LogControl;
        private Point _MenuPosition;
        /// <summary>
        /// Form size taken right after InitializeComponent, before CreateForm grows it; restored
        /// before each rescan so the rows don't add up.
        /// </summary>
        private Size _OriginalSize;
        private object _LockActiveChannelList = new object();

        /// <summary>
        /// Uses the caller's channels without discovery. The list object is shared, not copied, so
        /// a later rescan clears and refills the caller's list too.
        /// </summary>
        public VComForm(List<iCommunicationChannel> ccList, LogControl logControl)
        {
            _ActiveChannels = ccList;
            _LogControl = logControl;
            InitializeComponent();

            _OriginalSize = Size;
            _MenuPosition = menuStrip1.Location;

            // Only the reply handler is attached here; Init_ReadMessageHandler is used only during
            // discovery.
            foreach (iCommunicationChannel ic in _ActiveChannels)
                ic.ReadMessageHandler += ReadMessageHandler;

            CreateForm();
        }

        /// <summary>
        /// _ActiveChannels is still null here, so FindAllActiveChannels creates the list before
        /// filling it with the channels that answered.
        /// </summary>
        public VComForm()
        {
            _LogControl = new LogControl();
            InitializeComponent();
            _OriginalSize = Size;
            FindAllActiveChannels();

            CreateForm();
        }

        /// <summary>
        /// Builds one row per active channel and grows the form to fit. The rows are added under
        /// the list lock so discovery can't change the list while they are created.
        /// </summary>
        private void CreateForm()
        {
            _Version = "1.0.1.0";

            // Rows start 5 pixels below the menu strip. For example, with a 24-pixel menu the
            // first row is at y=29, and the next one is at 29 plus the row height.
            int pos = 5 + menuStrip1.Height;
            int size = 0;

            Request_System_Information rsi = new Request_System_Information();
            // Sorting by name puts the rows in alphabetical order. Add throws ArgumentException if
            // two channels share a name.
            SortedDictionary<string, iCommunicationChannel> sd = new SortedDictionary<string, iCommunicationChannel>();
            lock (_LockActiveChannelList)
            {
                foreach (iCommunicationChannel ic in _ActiveChannels)
                {
                    iCommunicationChannel cc = ic as iCommunicationChannel;
                    sd.Add(cc.Name, cc);
                }
                foreach (KeyValuePair<string, iCommunicationChannel> pair in sd)
                {
                    iCommunicationChannel cc = pair.Value;
                    VComControl vc = new VComControl(cc);
                    vc.Location = new Point(0, pos);
                    vc.Anchor = ((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right);
                    vc.Checked = true;

                    // The row's Name is the channel name. FindVComControl and Controls.RemoveByKey
                    // in the rescan use it as the key.
                    vc.Name = cc.Name;
                    vc.CheckChangedEvent += new VComControl.CheckedChangedEventDelegate(vc_CheckChangedEvent);
                    
                    pos += vc.Height;
                    Controls.Add(vc);
                    ++size;
                    // The form grows only for the first 16 rows. After that it keeps its height
                    // and AutoScroll, set in the designer, lets the user reach the remaining rows.
                    if (size <= 16)
                        Size = new Size(Size.Width, Size.Height + vc.Size.Height);
                    // The reply arrives later through ReadMessageHandler, which fills in this
                    // row's device type and label.
                    cc.Write(rsi);
                }
            }
            //make sure button state is correct
            sd = null;
            // Called with nulls only to set the G3 menu item's visibility from the first checked
            // row.
            vc_CheckChangedEvent(null, null);
            Text = string.Format("VCom Control - Version: {0} - {1} Active Controls", _Version, _ActiveChannels.Count);
        }

        /// <summary>
        /// Shows "G3 Request Status" only when the first checked row is a G3 or G3Dongle device. If
        /// no row is checked, the visibility is left as it was.
        /// </summary>
        void vc_CheckChangedEvent(object sender, EventArgs eventArg)
        {
            VComControl vc = FindFirstSelected();
            if (null != vc)
                if (vc.DeviceType == DeviceType.G3 || vc.DeviceType == DeviceType.G3Dongle)
                    g3RequestStatusToolStripMenuItem.Visible = true;
                else
                    g3RequestStatusToolStripMenuItem.Visible = false;
        }

        /// <summary>
        /// Removes the old rows by channel name, restores the original size, runs discovery again
        /// and rebuilds the form. Discovery blocks the UI for five seconds.
        /// </summary>
        private void refreshActivePLCsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            if (_ActiveChannels != null)
            {
                lock (_LockActiveChannelList)
                {
                    // Must run before FindAllActiveChannels clears the list, since the names in it
                    // are the row keys.
                    foreach (iCommunicationChannel cc in _ActiveChannels)
                        Controls.RemoveByKey(cc.Name);
                }
            }
            Size = _OriginalSize;
            FindAllActiveChannels();
            CreateForm();
        }

        /// <summary>
        /// Detaches the reply handler from the old channels and empties the list. It then sends a
        /// system information request to every channel named with "com", ignoring case, and lets
        /// Init_ReadMessageHandler add each channel that replies.
        /// </summary>
        private void FindAllActiveChannels()
        {
            lock (_LockActiveChannelList)
            {
                if (_ActiveChannels != null)
                {
                    foreach (iCommunicationChannel ic in _ActiveChannels)
                    {
                        iCommunicationChannel cc = ic as iCommunicationChannel;
                        // A new delegate made from the same target and method compares equal, so
                        // this detaches the handler added earlier.
                        cc.ReadMessageHandler -= new ChannelMessageHanderEvent(ReadMessageHandler);
                    }
                    _ActiveChannels.Clear();
                }
                else
                    _ActiveChannels = new List<iCommunicationChannel>();
            }

            foreach (iCommunicationChannel ic in CommunicationChannel.ChannelList)
            {
                iCommunicationChannel cc = ic as iCommunicationChannel;
                Request_System_Information rsi = new Request_System_Information();

                if (cc.Name != null && cc.Name.ToLower().Contains("com"))
                {
                    cc.ReadMessageHandler += new ChannelMessageHanderEvent(ReadMessageHandler);
                    // Attached on top of ReadMessageHandler so a reply during discovery both
                    // updates a row, if one exists, and marks the channel active.
                    cc.ReadMessageHandler += new ChannelMessageHanderEvent(Init_ReadMessageHandler);
                    cc.Write(rsi);
                }
            }
            // Blocks the calling thread for five seconds while replies come in. Channels that
            // answer later are not added to the list.
            Thread.Sleep(5000);
            foreach (iCommunicationChannel ic in CommunicationChannel.ChannelList)
            {
                iCommunicationChannel cc = ic as iCommunicationChannel;
                // Detached from every channel in the global list, not only the "com" ones;
                // channels that never had it attached are left unchanged.
                cc.ReadMessageHandler -= new ChannelMessageHanderEvent(Init_ReadMessageHandler);
            }
        }

        /// <summary>
        /// Handles replies for the whole life of the form. Replies for channels that have no row,
        /// such as those that arrive during discovery before CreateForm runs, are dropped.
        /// </summary>
        private void ReadMessageHandler(iCommunicationChannel cc, iBaseMessage m)
        {
            if (m is System_Information)
            {
                System_Information info = m as System_Information;
                VComControl vcc = FindVComControl(cc.Name);
                if (null != vcc)
                {
                    vcc.DeviceType = info.Type;
                    vcc.SetPortAssignments(info.DiagPort, info.DataPort);
                    // The address comes from the EUI for SPEC devices and from the G3 long address
                    // for G3 types. Other types keep whatever address the row already had.
                    if (info.Type == DeviceType.SPEC)
                    {
                        vcc.Address = new ByteArray(info.EUI);
                    }
                    else if (info.Type == DeviceType.G3 || info.Type == DeviceType.G3Dongle)
                    {
                        System_Information_G3 g3info = info as System_Information_G3;
                        vcc.Address = new ByteArray(g3info.LongAddress);
                    }
                    vcc.Text = string.Format("{0} - Ver {1}.{2}.{3}.{4} - {5}", Print.Enum(info.Type), info.Major,
                            info.Minor, info.Revision, info.Build, Print.Enum(info.Mode));
                }
            }
            else if (m is Firmware_Flash_Reply)
            {
                Firmware_Flash_Reply reply = m as Firmware_Flash_Reply;
                // Only the NoFirmware status changes the row, turning it pink; other flash replies
                // are ignored here.
                if (reply.Status == Firmware_Flash_Reply.FirmwareStatus.NoFirmware)
                {
                    VComControl vcc = FindVComControl(cc.Name);
                    if (null != vcc)
                    {
                        vcc.ForeColor = Color.LightPink;
                        vcc.BackColor = Color.LightPink;
                        vcc.Text = "Firmware Not Loaded..";
                    }
                }
            }

        }

        /// <summary>
        /// Adds a channel to the active list on its first system information reply during
        /// discovery. Names are compared ignoring case, so a second reply doesn't add it twice.
        /// </summary>
        private void Init_ReadMessageHandler(iCommunicationChannel cc, iBaseMessage m)
        {
            if (m is System_Information)
            {
                lock (_LockActiveChannelList)
                {
                    bool found = false;
                    foreach (iCommunicationChannel ic in _ActiveChannels)
                    {
                        if (ic.Name.ToLower() == cc.Name.ToLower())
                        {
                            found = true;
                            break;
                        }
                    }
                    if (!found)
                        _ActiveChannels.Add(cc);
                }
                // Channels whose name starts with "vcom" are also set to Local for both ports.
                // This runs on every reply received while the handler is attached, not only the
                // first.
                if (cc.Name.ToLower().StartsWith("vcom"))
                {
                    Load_Port_Configuration lpc = new Load_Port_Configuration();
                    lpc.DataPort = Port.Local;
                    lpc.DiagPort = Port.Local;
                    cc.Write(lpc);
                }
            }
        }

        /// <summary>
        /// Returns the checked rows in Controls order, which is the sorted name order set by
        /// CreateForm. The list is empty if nothing is checked.
        /// </summary>
        private List<VComControl> GetActiveControls()
        {
            List<VComControl> activeList = new List<VComControl>();
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc && vc.Checked)
                {
                    activeList.Add(vc);
                }
            }
            return activeList;
        }

        /// <summary>
        /// Returns the first row whose name matches, ignoring case, or null if none does.
        /// </summary>
        private VComControl FindVComControl(string name)
        {
            VComControl vcc = null;
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc)
                {
                    if (vc.Name.ToLower() == name.ToLower())
                    {
                        vcc = vc;
                        break;
                    }
                }
            }
            return vcc;
        }

        /// <summary>
        /// Sends a hard reset to each checked row in turn and waits up to 3000 ms for a reply with
        /// the request's Id. The loop runs on the UI thread, so the form can stall for up to 3
        /// seconds per device.
        /// </summary>
        private void resetToolStripMenuItem_Click(object sender, EventArgs e)
        {
            lock (_LockActiveChannelList)
            {
                Request_Shut_Down sd = new Request_Shut_Down();
                sd.ResetType = ResetType.Hard;
                List<VComControl> activeList = GetActiveControls();
                foreach (VComControl vcc in activeList)
                {
                    vcc.CommunicationChannel.Write(sd);
                    try
                    {
                        // Any exception from the wait, such as a timeout, falls to the catch
                        // block. Both outcomes fill the bar to 100 and differ only in colour and
                        // text.
                        vcc.CommunicationChannel.WaitForMessage(sd.Id, 3000, null, 0);
                        vcc.ForeColor = System.Drawing.Color.SeaGreen;
                        vcc.BackColor = System.Drawing.Color.DarkGreen;
                        vcc.Minimum = 0;
                        vcc.Maximum = 100;
                        vcc.Value = 100;
                        vcc.Text = "PLC Reset";
                    }
                    catch
                    {
                        vcc.ForeColor = System.Drawing.Color.Red;
                        vcc.BackColor = System.Drawing.Color.DarkRed;
                        vcc.Minimum = 0;
                        vcc.Maximum = 100;
                        vcc.Value = 100;
                        vcc.Text = "PLC Reset Failed";
                    }
                }
            }
        }

        /// <summary>
        /// Captures the checked rows before the file dialog opens, then starts one FirmwareFlash
        /// per row with the chosen file. The instances are not stored here.
        /// </summary>
        private void firmwareFlashToolStripMenuItem_Click(object sender, EventArgs e)
        {
            _LogControl.Log("Firmware Upgrade turning log to screen off");
            Thread.Sleep(1000);
            // Screen logging is turned off one second after the notice is logged and stays off;
            // nothing in this class turns it back on.
            _LogControl.LogToScreen = false;

            List<VComControl> activeList = GetActiveControls();


            BrowseForFirmwareFile bff = new BrowseForFirmwareFile();
            bff.StartPosition = FormStartPosition.CenterParent;
            if (bff.ShowDialog(this) == DialogResult.OK)
            {
                foreach (VComControl vcc in activeList)
                    new FirmwareFlash(vcc, bff.Filename, null);
            }
        }

        /// <summary>
        /// Does the same as the menu flash without a dialog, for callers that already have a file
        /// name. serverChannel is passed on to each FirmwareFlash.
        /// </summary>
        public void FirmwareUpgradeRequest(string filename, SocketCommunicationChannel serverChannel = null)
        {
            _LogControl.Log("Firmware Upgrade turning log to screen off");
            Thread.Sleep(1000);
            _LogControl.LogToScreen = false;

            List<VComControl> activeList = GetActiveControls();


            
            foreach (VComControl vcc in activeList)
                new FirmwareFlash(vcc, filename, serverChannel);
        }

        private void requestSystemInfoToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<VComControl> activeList = GetActiveControls();

            // One request object is written to every checked channel; the replies update each row
            // through ReadMessageHandler.
            Request_System_Information rsi = new Request_System_Information();
            foreach (VComControl vcc in activeList)
            {
                vcc.CommunicationChannel.Write(rsi);
            }
        }

        private void selectAllToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc)
                    vc.Checked = true;
            }
        }

        private void clearSelectionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc)
                    vc.Checked = false;
            }
        }

        private void toggleSelectionsToolStripMenuItem_Click(object sender, EventArgs e)
        {
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc)
                    vc.Checked = !vc.Checked;
            }
        }

        /// <summary>
        /// Returns the first checked row in Controls order, or null if none is checked. The menu
        /// and the dialogs use its device type for all checked rows.
        /// </summary>
        private VComControl FindFirstSelected()
        {
            VComControl vcc = null;
            foreach (Control control in Controls)
            {
                VComControl vc = control as VComControl;
                if (null != vc)
                {
                    if (vc.Checked)
                    {
                        vcc = vc;
                        break;
                    }
                }
            }
            return vcc;
        }

        private void setConfigurationToolStripMenuItem_Click(object sender, EventArgs e)
        {
            // The static System_Information.DeviceType is the fallback when nothing is checked.
            // Device types other than G3, G3Dongle and SPEC open no dialog.
            DeviceType dt = System_Information.DeviceType;
            VComControl vcc = FindFirstSelected();
            Form loadConfigDlg = null;
            if (null != vcc)
                dt = vcc.DeviceType;
            // The chosen dialog gets every checked row, even rows whose device type differs from
            // the first one.
            if (dt == DeviceType.G3 || dt == DeviceType.G3Dongle)
                loadConfigDlg = new G3_Load_Config_Dialog(GetActiveControls());
            else if (dt == DeviceType.SPEC)
                loadConfigDlg = new PRIME_Load_Config_Dialog(GetActiveControls());
            if (null != loadConfigDlg)
            {
                loadConfigDlg.StartPosition = FormStartPosition.CenterParent;
                loadConfigDlg.ShowDialog();
            }
        }

        /// <summary>
        /// Handles Ctrl shortcuts before normal key processing, then always passes the key on to
        /// the base class.
        /// </summary>
        protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys keyData)
        {
            if (msg.Msg == WM_KEYDOWN ||
                msg.Msg == WM_SYSKEYDOWN)
            {
                bool ctrl = (keyData & Keys.Control) == Keys.Control;
                if (ctrl)
                {
                    // F16 is 0x7F and F17 is 0x80, so together they mask the low byte of keyData,
                    // which is the key code with the modifier flags removed.
                    Keys k = (keyData & (Keys.F16 | Keys.F17));
                    bool reqSysInfo = k == Keys.S;
                    bool setPorts = k == Keys.P;
                    // Ctrl+A sets both ports of every checked row to Local, Ctrl+B sets both to
                    // BackPlane, and Ctrl+P flips each port.
                    bool toggleUserBackplane = k == Keys.A;
                    bool toggleBackplaneUser = k == Keys.B;
                    bool req_g3_stat = k == Keys.R;


                    if (reqSysInfo)
                        requestSystemInfoToolStripMenuItem_Click(null, null);
                    else if (toggleUserBackplane)
                    {
                        List<VComControl> activeList = GetActiveControls();
                        Load_Port_Configuration lpc = new Load_Port_Configuration();
                        lpc.DataPort = Port.Local;
                        lpc.DiagPort = Port.Local;
                        for (int i = 0; i < activeList.Count; ++i)
                        {
                            // A for loop shares one variable across all iterations, so each thread
                            // needs its own copy. Without it, threads that start late could read a
                            // changed index, or one equal to Count.
                            int temp = i;
                            // One background thread per row, so the 3-second reply waits run in
                            // parallel off the UI thread. All threads share the same lpc object.
                            Thread thread = new Thread(delegate()
                            {
                                SetPort(temp, activeList, lpc);
                            });
                            thread.IsBackground = true;
                            thread.Name = "Set Port Thread";
                            thread.Start();
                        }
                    }
                    else if (toggleBackplaneUser)
                    {
                        List<VComControl> activeList = GetActiveControls();
                        Load_Port_Configuration lpc = new Load_Port_Configuration();
                        lpc.DataPort = Port.BackPlane;
                        lpc.DiagPort = Port.BackPlane;
                        for (int i = 0; i < activeList.Count; ++i)
                        {
                            int temp = i;
                            Thread thread = new Thread(delegate()
                            {
                                SetPort(temp, activeList, lpc);
                            });
                            thread.IsBackground = true;
                            thread.Name = "Set Port Thread";
                            thread.Start();
                        }
                    }
                    else if (setPorts)
                    {
                        List<VComControl> activeList = GetActiveControls();
                        for (int i = 0; i < activeList.Count; ++i)
                        {
                            int temp = i;
                            Thread thread = new Thread(delegate()
                            {
                                TogglePort(temp, activeList);
                            });
                            thread.IsBackground = true;
                            thread.Name = "Set Port Thread";
                            thread.Start();
                        }
                    }
                    else if (req_g3_stat)
                        g3RequestStatusToolStripMenuItem_Click(null, null);
                }
            }
            return base.ProcessCmdKey(ref msg, keyData);
        }

        /// <summary>
        /// Writes the port configuration to one row's channel and waits up to 3000 ms for the
        /// reply. It marks the row red with the reason if the reply fails, then always requests
        /// system information so the row's label shows the current ports.
        /// </summary>
        public void SetPort(int index, List<VComControl> vccList, Load_Port_Configuration lpc)
        {
            VComControl vcc = vccList[index] as VComControl;
            string errorReason = "no error";
            try
            {
                // Set before each step so the catch block reports the stage that failed. A reply
                // that isn't a Status_Reply also ends in the catch with this message.
                errorReason = "Msg timed out";
                vcc.CommunicationChannel.Write(lpc);
                iBaseMessage m = vcc.CommunicationChannel.WaitForMessage(lpc.Id, 3000);
                Status_Reply reply = m as Status_Reply;
                // InvalidConfiguration is counted as accepted along with Success.
                if (reply.Status != StatusCode.Success && reply.Status != StatusCode.InvalidConfiguration)
                {
                    errorReason = string.Format("Port config failed: {0}", Print.Enum(reply.Status));
                    vcc.Fill(Color.Red, errorReason);
                }
            }
            catch
            {
                vcc.Fill(Color.Red, errorReason);
            }
            Request_System_Information rsi = new Request_System_Information();
            vcc.CommunicationChannel.Write(rsi);
        }

        /// <summary>
        /// Reads the row's current ports, flips each one and sends the new configuration. Each port
        /// is flipped on its own: Local becomes BackPlane and anything else becomes Local. For
        /// example, Diag Local with Data BackPlane becomes Diag BackPlane with Data Local.
        /// </summary>
        public void TogglePort(int index, List<VComControl> vccList)
        {
            VComControl vcc = vccList[index] as VComControl;
            string errorReason = "no error";
            Request_System_Information rsi = new Request_System_Information();

            try
            {
                errorReason = "System Info Request Timeout";
                vcc.CommunicationChannel.Write(rsi);
                System_Information si = vcc.CommunicationChannel.WaitForMessage(rsi.Id, 3000) as System_Information;
                Load_Port_Configuration lpc = new Load_Port_Configuration();
                if (si.DiagPort == Port.Local)
                    lpc.DiagPort = Port.BackPlane;
                else
                    lpc.DiagPort = Port.Local;
                if (si.DataPort == Port.Local)
                    lpc.DataPort = Port.BackPlane;
                else
                    lpc.DataPort = Port.Local;
                errorReason = "Port Config Msg timed out";
                vcc.CommunicationChannel.Write(lpc);
                Status_Reply reply = vcc.CommunicationChannel.WaitForMessage(lpc.Id, 3000) as Status_Reply;
                if (reply.Status != StatusCode.Success && reply.Status != StatusCode.InvalidConfiguration)
                {
                    errorReason = string.Format("Port config failed: {0}", Print.Enum(reply.Status));
                    vcc.Fill(Color.Red, errorReason);
                }
            }
            catch
            {
                vcc.Fill(Color.Red, errorReason);
            }
            // Always sent, even on failure, so ReadMessageHandler refreshes the row's label with
            // the ports actually in use.
            vcc.CommunicationChannel.Write(rsi);
        }

        /// <summary>
        /// Picks the PHY parameter dialog the same way setConfigurationToolStripMenuItem_Click
        /// picks its dialog, gives it the log control, and opens it with this form as owner.
        /// </summary>
        private void tXPHYParametersToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DeviceType dt = System_Information.DeviceType;
            VComControl vcc = FindFirstSelected();
            Form phyParamsDlg = null;
            if (null != vcc)
                dt = vcc.DeviceType;
            if (dt == DeviceType.G3 || dt == DeviceType.G3Dongle)
                phyParamsDlg = new G3_PHY_Parameters_Dialog(GetActiveControls(), _LogControl);
            else if (dt == DeviceType.SPEC)
                phyParamsDlg = new PRIME_PHY_Parameters_Dialog(GetActiveControls(), _LogControl);
            if (null != phyParamsDlg)
            {
                phyParamsDlg.StartPosition = FormStartPosition.CenterParent;
                phyParamsDlg.ShowDialog(this);
            }
        }

        private void g3RequestStatusToolStripMenuItem_Click(object sender, EventArgs e)
        {
            List<VComControl> activeList = GetActiveControls();
            Request_System_Information rsi = new Request_System_Information();
           
            // Each foreach iteration has its own vcc, so each thread reads its own row. The 100 ms
            // sleep runs on the UI thread between starts, spacing out the requests.
            foreach (VComControl vcc in activeList)
            {
                
                Thread thread = new Thread(delegate()
                    {
                        Get_G3_Status(vcc);
                    });
                thread.IsBackground = true;
                thread.Name = string.Format("{0}: Requesting Status Thread", vcc.Name);
                thread.Start();
                Thread.Sleep(100);
            }
        }

        /// <summary>
        /// Reads two MAC PIB values one after the other, each with a 3-second wait, and shows them
        /// in hex on the row. The same request object is reused with a new PIB_ID for the second
        /// read.
        /// </summary>
        private void Get_G3_Status(VComControl vcc)
        {
            try
            {
                Request_G3_MAC_PIB rg3mp = new Request_G3_MAC_PIB();
                rg3mp.PIB_ID = G3_MAC_PIB.PAN_Id.ID; 
                rg3mp.Index = 0;

                vcc.CommunicationChannel.Write(rg3mp);
                G3_MAC_PIB_Reply pan_reply = vcc.CommunicationChannel.WaitForMessage(rg3mp.Id, 3000) as G3_MAC_PIB_Reply;

                ushort pan = pan_reply.MAC_PIB_TLV.UINT16;


                rg3mp.PIB_ID = G3_MAC_PIB.ShortAddress.ID;
                rg3mp.Index = 0;

                vcc.CommunicationChannel.Write(rg3mp);
                G3_MAC_PIB_Reply saddr_reply = vcc.CommunicationChannel.WaitForMessage(rg3mp.Id, 3000) as G3_MAC_PIB_Reply;

                ushort saddr = saddr_reply.MAC_PIB_TLV.UINT16;

                vcc.Text = string.Format("PAN Id: 0x{0:X4}  Short Add: 0x{1:X4}", pan, saddr);
                vcc.TextColor = System.Drawing.Color.Black;
                // Colour by value: both 0xFFFF gives light blue, a PAN other than 0xFFFF with
                // short address 0xFFFF gives yellow, and anything else gives green, including PAN
                // 0xFFFF with a set short address. For example, PAN 0x781D with short 0xFFFF shows
                // "PAN Id: 0x781D  Short Add: 0xFFFF" in yellow.
                if (pan == 0xFFFF && saddr == 0xFFFF)
                {
                    vcc.ForeColor = System.Drawing.Color.LightBlue;
                    vcc.BackColor = System.Drawing.Color.LightBlue;
                }
                else if (pan != 0xFFFF && saddr == 0xFFFF)
                {
                    vcc.ForeColor = System.Drawing.Color.Yellow;
                    vcc.BackColor = System.Drawing.Color.Yellow;
                }
                else
                {
                    vcc.ForeColor = System.Drawing.Color.LightGreen;
                    vcc.BackColor = System.Drawing.Color.LightGreen;
                }
            }
            catch (Exception ex)
            {
                // A timeout, or a reply that isn't a G3_MAC_PIB_Reply, ends here and shows the
                // exception message on a salmon row.
                vcc.Text = string.Format("Error: {0}", ex.Message);
                vcc.TextColor = System.Drawing.Color.Black;
                vcc.BackColor = System.Drawing.Color.LightSalmon;
                vcc.ForeColor = System.Drawing.Color.LightSalmon;
            }
        }
    }
}
