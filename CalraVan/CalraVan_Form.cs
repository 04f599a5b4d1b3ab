/*
 * Connects to a DC at a saved IP address and port, shows its nodes in a tree on the Main tab, and
 * logs traffic on the Log tab. Choosing Connect opens the socket on a worker thread and sends a
 * DC_STD request. The reply decides between a G3 and a PRIME tree and starts a background thread
 * that keeps asking that tree to request active nodes. Bytes read from the socket go into the
 * static read queue; messages put on the static send queue come back as raw bytes and are handed
 * to the socket's write queue. The socket, the tree control and the polling thread are shared by
 * the UI thread and worker threads, and Disconnect resets all three so the next DC_STD reply sets
 * them up again.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Net;
using System.Net.NetworkInformation;
using System.Threading;
using System.Windows.Forms;

using ApplicationSuiteLibrary;

using Common;
using CalraVan.Messages;
using CalraVan.PRIME_Dialogs;

namespace CalraVan
{
    [MainForm]
    public partial class CalraVan_Form : ApplicationForm
    {
        /// <summary>
        /// Designer container; Dispose disposes it only when it is non-null.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Panel panel_Main;
        private System.Windows.Forms.MenuStrip menuStrip_Manager;
        private System.Windows.Forms.ToolStripMenuItem iPAddressToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem connectToolStripMenuItem;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPage_Main;
        private System.Windows.Forms.TabPage tabPage_Log;
        private System.Windows.Forms.ToolStripMenuItem disconnectToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem aboutToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem multicastFirmwareUpgradeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem startUpgradeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem cancelUpgradeToolStripMenuItem;
        private System.Windows.Forms.ToolStripMenuItem findNodeToolStripMenuItem;
        private ApplicationSuiteLibrary.LogControl logControl;

        /// <summary>
        /// Polling interval in seconds, loaded from settings in the constructor and read again on
        /// every pass of RequestActiveNodes; a value below 1 stops polling after the first request.
        /// </summary>
        public static int RefreshRateSeconds;

        /// <summary>
        /// Context-menu item on the log control; its Checked state is copied into _DisplayRawData
        /// on each click.
        /// </summary>
        private ToolStripMenuItem _DisplayRawDataMenuItem;
        /// <summary>
        /// Read by both raw handlers, so one toggle controls logging of sent and received bytes.
        /// </summary>
        private bool _DisplayRawData;

        private ToolStripMenuItem _DisplayFormattedDataMenuItem;
        /// <summary>
        /// Starts false and is read only by the send-queue message handler.
        /// </summary>
        private bool _DisplayFormattedData;

        /// <summary>
        /// Device address, loaded from settings, replaced when the Connect dialog returns OK, and
        /// used both for the connection and for the window title.
        /// </summary>
        private IPAddress _DC_IP_Address;
        private ushort _DC_PortAddress;
        /// <summary>
        /// Socket object whose events are wired in Connect and unhooked in Disconnect; set back to
        /// null on Disconnect.
        /// </summary>
        private BasicSocket _ClientSocket;
        /// <summary>
        /// Result of BasicSocket.Connect; non-null means a live connection. It is written on the
        /// connect thread and read by the send handler and Disconnect.
        /// </summary>
        private SocketThreadParameters _Socket;
        /// <summary>
        /// Static read queue, fed raw bytes by the socket read event, raises both a decoded-message
        /// event and a raw-bytes event.
        /// </summary>
        public static DC_ManagerQueue _ReadQueue;
        /// <summary>
        /// Static send queue; a queued message comes back through its raw event as bytes, which are
        /// then written to the socket.
        /// </summary>
        public static DC_ManagerQueue _SendQueue;
        /// <summary>
        /// The one tree on tab page 0; its concrete type (G3_TreeList, PRIME_SwitchTreeList or
        /// PRIME_SwitchTerminalTreeList) records which DC variant is shown.
        /// </summary>
        private TreeListControl _TreeListControl;
        /// <summary>
        /// Polling thread; while it is non-null, later DC_STD replies skip the setup in
        /// _ReadQueue_MessageEventHandler.
        /// </summary>
        private Thread _RequestActiveNodeListThread = null;


        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the menu strip and the Main and Log tabs; the upgrade and Find Node menus start
        /// hidden and appear only when a PRIME DC answers.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CalraVan_Form));
            this.panel_Main = new System.Windows.Forms.Panel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPage_Main = new System.Windows.Forms.TabPage();
            this.tabPage_Log = new System.Windows.Forms.TabPage();
            this.logControl = new ApplicationSuiteLibrary.LogControl();
            this.menuStrip_Manager = new System.Windows.Forms.MenuStrip();
            this.iPAddressToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.connectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.disconnectToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.multicastFirmwareUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.startUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.findNodeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.aboutToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.panel_Main.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabPage_Log.SuspendLayout();
            this.menuStrip_Manager.SuspendLayout();
            this.SuspendLayout();
            // 
            // panel_Main
            // 
            this.panel_Main.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            this.panel_Main.Controls.Add(this.tabControl);
            this.panel_Main.Location = new System.Drawing.Point(-1, 27);
            this.panel_Main.Name = "panel_Main";
            this.panel_Main.Size = new System.Drawing.Size(778, 537);
            this.panel_Main.TabIndex = 0;
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabPage_Main);
            this.tabControl.Controls.Add(this.tabPage_Log);
            this.tabControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl.Location = new System.Drawing.Point(0, 0);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(778, 537);
            this.tabControl.TabIndex = 0;
            // 
            // tabPage_Main
            // 
            this.tabPage_Main.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Main.Name = "tabPage_Main";
            this.tabPage_Main.Size = new System.Drawing.Size(770, 511);
            this.tabPage_Main.TabIndex = 0;
            this.tabPage_Main.Text = "Main";
            this.tabPage_Main.UseVisualStyleBackColor = true;
            // 
            // tabPage_Log
            // 
            this.tabPage_Log.Controls.Add(this.logControl);
            this.tabPage_Log.Location = new System.Drawing.Point(4, 22);
            this.tabPage_Log.Name = "tabPage_Log";
            this.tabPage_Log.Size = new System.Drawing.Size(770, 511);
            this.tabPage_Log.TabIndex = 1;
            this.tabPage_Log.Text = "Log";
            this.tabPage_Log.UseVisualStyleBackColor = true;
            // 
            // logControl
            // 
            this.logControl.DisplayMaxLines = 1000;
            this.logControl.DisplayPaused = false;
            this.logControl.Dock = System.Windows.Forms.DockStyle.Fill;
            this.logControl.Location = new System.Drawing.Point(0, 0);
            this.logControl.LogFilename = "";
            this.logControl.Name = "logControl";
            this.logControl.Size = new System.Drawing.Size(770, 511);
            this.logControl.StartingTab = 140;
            this.logControl.TabIndex = 0;
            this.logControl.TabSize = 50;
            this.logControl.TabStops = null;
            this.logControl.TextFont = new System.Drawing.Font("Arial", 8F);
            // 
            // menuStrip_Manager
            // 
            this.menuStrip_Manager.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.iPAddressToolStripMenuItem,
            this.multicastFirmwareUpgradeToolStripMenuItem,
            this.findNodeToolStripMenuItem,
            this.aboutToolStripMenuItem});
            this.menuStrip_Manager.Location = new System.Drawing.Point(0, 0);
            this.menuStrip_Manager.Name = "menuStrip_Manager";
            this.menuStrip_Manager.Size = new System.Drawing.Size(777, 24);
            this.menuStrip_Manager.TabIndex = 1;
            this.menuStrip_Manager.Text = "menuStrip1";
            // 
            // iPAddressToolStripMenuItem
            // 
            this.iPAddressToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.connectToolStripMenuItem,
            this.disconnectToolStripMenuItem});
            this.iPAddressToolStripMenuItem.Name = "iPAddressToolStripMenuItem";
            this.iPAddressToolStripMenuItem.Size = new System.Drawing.Size(81, 20);
            this.iPAddressToolStripMenuItem.Text = "Connection";
            // 
            // connectToolStripMenuItem
            // 
            this.connectToolStripMenuItem.Name = "connectToolStripMenuItem";
            this.connectToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.connectToolStripMenuItem.Text = "Connect";
            this.connectToolStripMenuItem.Click += new System.EventHandler(this.connectToolStripMenuItem_Click);
            // 
            // disconnectToolStripMenuItem
            // 
            this.disconnectToolStripMenuItem.Name = "disconnectToolStripMenuItem";
            this.disconnectToolStripMenuItem.Size = new System.Drawing.Size(133, 22);
            this.disconnectToolStripMenuItem.Text = "Disconnect";
            this.disconnectToolStripMenuItem.Click += new System.EventHandler(this.disconnectToolStripMenuItem_Click);
            // 
            // multicastFirmwareUpgradeToolStripMenuItem
            // 
            this.multicastFirmwareUpgradeToolStripMenuItem.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.startUpgradeToolStripMenuItem,
            this.cancelUpgradeToolStripMenuItem});
            this.multicastFirmwareUpgradeToolStripMenuItem.Name = "multicastFirmwareUpgradeToolStripMenuItem";
            this.multicastFirmwareUpgradeToolStripMenuItem.Size = new System.Drawing.Size(173, 20);
            this.multicastFirmwareUpgradeToolStripMenuItem.Text = "Multi-cast Firmware Upgrade";
            this.multicastFirmwareUpgradeToolStripMenuItem.Visible = false;
            // 
            // startUpgradeToolStripMenuItem
            // 
            this.startUpgradeToolStripMenuItem.Name = "startUpgradeToolStripMenuItem";
            this.startUpgradeToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.startUpgradeToolStripMenuItem.Text = "Start Upgrade";
            this.startUpgradeToolStripMenuItem.Click += new System.EventHandler(this.startUpgradeToolStripMenuItem_Click);
            // 
            // cancelUpgradeToolStripMenuItem
            // 
            this.cancelUpgradeToolStripMenuItem.Name = "cancelUpgradeToolStripMenuItem";
            this.cancelUpgradeToolStripMenuItem.Size = new System.Drawing.Size(158, 22);
            this.cancelUpgradeToolStripMenuItem.Text = "Cancel Upgrade";
            this.cancelUpgradeToolStripMenuItem.Click += new System.EventHandler(this.cancelUpgradeToolStripMenuItem_Click);
            // 
            // findNodeToolStripMenuItem
            // 
            this.findNodeToolStripMenuItem.Name = "findNodeToolStripMenuItem";
            this.findNodeToolStripMenuItem.Size = new System.Drawing.Size(74, 20);
            this.findNodeToolStripMenuItem.Text = "Find Node";
            this.findNodeToolStripMenuItem.Visible = false;
            this.findNodeToolStripMenuItem.Click += new System.EventHandler(this.findNodeToolStripMenuItem_Click);
            // 
            // aboutToolStripMenuItem
            // 
            this.aboutToolStripMenuItem.Name = "aboutToolStripMenuItem";
            this.aboutToolStripMenuItem.Size = new System.Drawing.Size(52, 20);
            this.aboutToolStripMenuItem.Text = "About";
            this.aboutToolStripMenuItem.Click += new System.EventHandler(this.aboutToolStripMenuItem_Click);
            // 
            // CalraVan_Form
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(777, 563);
            this.Controls.Add(this.panel_Main);
            this.Controls.Add(this.menuStrip_Manager);
            this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
            this.Name = "CalraVan_Form";
            this.Text = "DC Manager";
            this.panel_Main.ResumeLayout(false);
            this.tabControl.ResumeLayout(false);
            this.tabPage_Log.ResumeLayout(false);
            this.menuStrip_Manager.ResumeLayout(false);
            this.menuStrip_Manager.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Builds the form, adds the raw-data toggle, creates and wires the queues, loads the saved
        /// address, port and refresh rate, and subscribes to the static node-list events.
        /// </summary>
        public CalraVan_Form()
            : base()
        {
            InitializeComponent();

            _Version = "1.02.00.01";

            SetTitle(string.Format("CalteZa {0} {1}", Text, _Version));

            // The separator goes in at index 0 first and the item is then inserted above it at
            // index 0, so the toggle sits at the top of the log menu.
            logControl.InsertContextMenuSeperator(0);
            _DisplayRawDataMenuItem = logControl.InsertContextMenuItem(0, "Display Raw Data");
            _DisplayRawDataMenuItem.CheckOnClick = true;
            // Checked and the flag both start true, so raw traffic is logged from the start.
            _DisplayRawDataMenuItem.Checked = true;
            _DisplayRawDataMenuItem.Click += DisplayRawDataMenuItem_Click;
            _DisplayRawData = true;

            _DisplayFormattedData = false;

            // Each form creates new queues but stores them in static fields, so the most recently
            // built form replaces them.
            _ReadQueue = new DC_ManagerQueue(new MessageHeader(), "ReadQueue");
            _SendQueue = new DC_ManagerQueue(new MessageHeader(), "WriteQueue");

            _SendQueue.RawMessageEventHandler += _WriteQueue_RawMessageEventHandler;
            _SendQueue.MessageEventHandler += _SendQueue_MessageEventHandler;

            _ReadQueue.MessageEventHandler += _ReadQueue_MessageEventHandler;
            _ReadQueue.RawMessageEventHandler += _ReadQueue_RawMessageEventHandler;

            // Get the saved IP & Port address
            _DC_IP_Address = IPAddress.Parse(Properties.Settings.Default.Default_IP);
            _DC_PortAddress = Properties.Settings.Default.Default_Port;
            RefreshRateSeconds = Properties.Settings.Default.RefreshRate_Sec;

            // These events are static, so the subscriptions outlive the form until OnFormClosed
            // removes them.
            PRIME_ReceiveSwitchList.MessageReadEventHandler += new BaseMessage.MessageHanderEvent(PRIME_ReceiveSwitchList_MessageReadEventHandler);
            G3_DC_ReceiveActiveNodeList.MessageReadEventHandler += new BaseMessage.MessageHanderEvent(G3_ReceiveActiveNodeList_MessageReadEventHandler);
        }

        /// <summary>
        /// Logs received bytes in brown, formatted by ByteArray, only while raw display is on.
        /// </summary>
        private void _ReadQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            if (_DisplayRawData)
            {
                ByteArray data = new ByteArray(message);
                logControl.Log(Color.Brown, string.Format("Receiving Msg:\r\n{0}\r\n", data.ToString()));
            }
        }

        private void _SendQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            if (_DisplayFormattedData)
            {
                string sMessage = msg.ToString();
            }
        }

        /// <summary>
        /// Used by SetTreeControl to post itself back onto the UI thread.
        /// </summary>
        private delegate void SetTreeControlDelegate(TreeListControl old, TreeListControl newControl);

        private delegate void MessageReadDelegate(BaseMessage message);

        /// <summary>
        /// May run on a queue thread; it re-posts itself with BeginInvoke so the tree is created
        /// and changed on the UI thread. It ensures the tree is a PRIME_SwitchTreeList: it creates
        /// one when there is none and swaps it in for a G3 or terminal tree. It then passes the
        /// message to UpdateTree.
        /// </summary>
        private void PRIME_ReceiveSwitchList_MessageReadEventHandler(BaseMessage message)
        {
            if ((message != null) && (message is PRIME_ReceiveSwitchList))
            {
                if (InvokeRequired)
                {
                    this.BeginInvoke(new MessageReadDelegate(PRIME_ReceiveSwitchList_MessageReadEventHandler), new object[] { message });
                }
                else
                {
                    PRIME_ReceiveSwitchList msg = message as PRIME_ReceiveSwitchList;

                    if (_TreeListControl == null)
                    {
                        _TreeListControl = new PRIME_SwitchTreeList();
                        tabControl.TabPages[0].Controls.Add(_TreeListControl);
                    }
                    else if (_TreeListControl is G3_TreeList)
                    {
                        tabControl.TabPages[0].Controls.Remove(_TreeListControl);
                        _TreeListControl = new PRIME_SwitchTreeList();
                        tabControl.TabPages[0].Controls.Add(_TreeListControl);
                    }
                    else if (_TreeListControl is PRIME_SwitchTerminalTreeList)
                    {
                        tabControl.TabPages[0].Controls.Remove(_TreeListControl);
                        _TreeListControl = new PRIME_SwitchTreeList();
                        tabControl.TabPages[0].Controls.Add(_TreeListControl);
                    }

                    _TreeListControl.UpdateTree(message);
                }
            }
        }

        /// <summary>
        /// G3 counterpart of the PRIME handler: it creates a G3_TreeList when there is none or
        /// swaps one in for a PRIME_SwitchTreeList, then passes the message on to UpdateTree, on
        /// the UI thread.
        /// </summary>
        private void G3_ReceiveActiveNodeList_MessageReadEventHandler(BaseMessage message)
        {
            if ((message != null) && (message is G3_DC_ReceiveActiveNodeList))
            {
                if (InvokeRequired)
                {
                    this.BeginInvoke(new MessageReadDelegate(G3_ReceiveActiveNodeList_MessageReadEventHandler), new object[] { message });
                }
                else
                {
                    if (_TreeListControl == null)
                    {
                        _TreeListControl = new G3_TreeList();
                        tabControl.TabPages[0].Controls.Add(_TreeListControl);
                    }
                    else if (_TreeListControl is PRIME_SwitchTreeList)
                    {
                        tabControl.TabPages[0].Controls.Remove(_TreeListControl);
                        _TreeListControl = new G3_TreeList();
                        tabControl.TabPages[0].Controls.Add(_TreeListControl);
                    }

                    _TreeListControl.UpdateTree(message);
                }
            }
        }

        /// <summary>
        /// Replaces the control on tab page 0 from any thread; a null oldControl only adds the new
        /// one.
        /// </summary>
        private void SetTreeControl(TreeListControl oldControl, TreeListControl newControl)
        {
            if (tabControl.InvokeRequired)
            {
                tabControl.BeginInvoke(new SetTreeControlDelegate(SetTreeControl), new object[] { oldControl, newControl });
            }
            else
            {
                if (oldControl != null)
                {
                    tabControl.TabPages[0].Controls.Remove(oldControl);
                }

                tabControl.TabPages[0].Controls.Add(newControl);
            }
        }

        /// <summary>
        /// Handles decoded messages from the read queue; only a DC_STD reply acts. It picks the
        /// variant, sets the menus, title and tree, and then starts polling.
        /// </summary>
        private void _ReadQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            // The tree control is made on the form's thread: under Mono a control made on another
            // thread never paints its menus.
            if (msg is DC_STD && InvokeRequired)
            {
                BeginInvoke(new MessageQueue.MessageHanderEvent(_ReadQueue_MessageEventHandler), new object[] { sender, msg });
                return;
            }

            // Only the first DC_STD after a connect gets through, because the polling thread is
            // set at the end of this block and cleared only by Disconnect.
            if (msg is DC_STD && _RequestActiveNodeListThread == null)
            {
                DC_STD dc = msg as DC_STD;
                SimpleMessage request;
                // Is_G3 decides the variant: G3 hides the PRIME-only menus and uses G3_TreeList,
                // otherwise the menus are shown and a PRIME_SwitchTreeList is used.
                if (dc.Is_G3)
                {
                    request = new G3_DC_RequestActiveNodeList();
                    this.menuStrip_Manager.Items["multicastFirmwareUpgradeToolStripMenuItem"].Visible = false;
                    this.menuStrip_Manager.Items["findNodeToolStripMenuItem"].Visible = false;
                    SetTitle(string.Format("CalteZa G3 DC Manager {2} - IP Address={0}  Port={1}", _DC_IP_Address.ToString(), _DC_PortAddress, _Version));
                    if (_TreeListControl == null)
                    {
                        _TreeListControl = new G3_TreeList();
                        SetTreeControl(null, _TreeListControl);
                    }
                    else if (_TreeListControl is PRIME_SwitchTreeList)
                    {
                        // The new G3 tree replaces the previous control on the tab page.
                        SetTreeControl(_TreeListControl, _TreeListControl = new G3_TreeList());
                    }
                }
                else
                {
                    // The firmware-upgrade and find-node menus are shown only for the non-G3
                    // variant; a later G3 connection hides them again.
                    this.menuStrip_Manager.Items["multicastFirmwareUpgradeToolStripMenuItem"].Visible = true;
                    this.menuStrip_Manager.Items["findNodeToolStripMenuItem"].Visible = true;
                    request = new PRIME_RequestSwitchList();
                    SetTitle(string.Format("CalteZa PRIME DC Manager {2} - IP Address={0}  Port={1}", _DC_IP_Address.ToString(), _DC_PortAddress, _Version));
                    if (dc != null)
                    {
                        if (_TreeListControl == null)
                        {
                            _TreeListControl = new PRIME_SwitchTreeList();
                            SetTreeControl(null, _TreeListControl);
                        }
                        else if (_TreeListControl is G3_TreeList)
                        {
                            // The new tree is assigned to the field only after SetTreeControl has
                            // been given the old one to remove.
                            TreeListControl switchTree = new PRIME_SwitchTreeList();
                            SetTreeControl(_TreeListControl, switchTree);
                            _TreeListControl = switchTree;
                        }
                        else if (_TreeListControl is PRIME_SwitchTerminalTreeList)
                        {
                            TreeListControl switchTree = new PRIME_SwitchTreeList();
                            SetTreeControl(_TreeListControl, switchTree);
                            _TreeListControl = switchTree;
                        }
                    }
                }

                // A background thread, so it does not keep the process alive after the last
                // foreground thread ends.
                _RequestActiveNodeListThread = new Thread(() => RequestActiveNodes());
                _RequestActiveNodeListThread.IsBackground = true;
                _RequestActiveNodeListThread.Name = "Request Active Nodes Thread";
                _RequestActiveNodeListThread.Start();
            }
        }

        /// <summary>
        /// Runs on the polling thread and reads _TreeListControl on every pass, so a tree swapped
        /// in later is the one polled. With RefreshRateSeconds = 5 it requests, sleeps 5000 ms and
        /// repeats; with 0 it requests once and returns.
        /// </summary>
        public void RequestActiveNodes()
        {
            while(true)
            {
                if (_TreeListControl != null)
                {
                    _TreeListControl.RequestActiveNodes();
                }

                if (RefreshRateSeconds < 1) return;

                Thread.Sleep(RefreshRateSeconds * 1000);
            }
        }


        /// <summary>
        /// Receives the encoded bytes of each message queued on the send queue. The bytes are
        /// enqueued before the wait handle is set, so the socket's writer finds them when it wakes.
        /// Without a socket the bytes are dropped and an error is logged.
        /// </summary>
        private void _WriteQueue_RawMessageEventHandler(object sender, byte[] message)
        {
            if (_Socket != null)
            {
                _Socket.WriteQueue.Enqueue(message);
                _Socket.WriteEventWaitHandle.Set();
                if (_DisplayRawData)
                {
                    ByteArray data = new ByteArray(message);
                    logControl.Log(Color.Blue, string.Format("Sending:\r\n{0}\r\n", data.ToString()));
                }
            }
            else
            {
                string errMsg = "No socket connection";
                Debug.Print(errMsg);
                logControl.Log(errMsg, Color.Red);
            }
        }

        /// <summary>
        /// Logs the socket's host and port when the connection is made.
        /// </summary>
        private void _ClientSocket_ConnectEvent(SocketThreadParameters arg)
        {
            string msg = string.Format("Connected to {0}:{1}", arg.GetBasicSocket.HostName, arg.GetBasicSocket.Port);
            Debug.Print(msg);
            logControl.Log(msg);
        }

        /// <summary>
        /// Logs a read failure in red; the exception is not used.
        /// </summary>
        private void _ClientSocket_ReadFailureEvent(SocketThreadParameters arg, Exception e)
        {
            string msg = string.Format("Socket Read Failure {0}:{1}", arg.GetBasicSocket.HostName, arg.GetBasicSocket.Port);
            Debug.Print(msg);
            logControl.Log(msg, Color.Red);
        }

        /// <summary>
        /// Hands every block read from the socket to the read queue, which raises the decoded and
        /// raw events.
        /// </summary>
        private void _ClientSocket_ReadThreadEvent(SocketThreadParameters arg, byte[] data)
        {
            _ReadQueue.QueueMessage(data);
        }

        /// <summary>
        /// Logs in red when the socket closes.
        /// </summary>
        private void _ClientSocket_CloseEvent(SocketThreadParameters arg)
        {
            string msg = string.Format("Socket Closed {0}:{1}", arg.GetBasicSocket.HostName, arg.GetBasicSocket.Port);
            Debug.Print(msg);
            logControl.Log(msg, Color.Red);
        }

        /// <summary>
        /// On OK, saves the new address and port, closes any existing connection, builds and wires
        /// a new BasicSocket, and connects on a worker thread so the UI stays responsive.
        /// </summary>
        private void connectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            ConnectionAddress cAddress = new ConnectionAddress(_DC_IP_Address, _DC_PortAddress);
            if (cAddress.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
            {
                _DC_IP_Address = cAddress.IP;
                _DC_PortAddress = cAddress.Port;
                Properties.Settings.Default.Default_IP = cAddress.IP.ToString();
                Properties.Settings.Default.Default_Port = cAddress.Port;
                Properties.Settings.Default.Save();

                if (_Socket != null)
                {
                    // Disconnect runs first so the old socket's handlers are unhooked and the tree
                    // and polling thread are reset before the new connection.
                    disconnectToolStripMenuItem_Click(null, null);
                }

                SetTitle(string.Format("CalteZa DC Manager {2} - IP Address={0}  Port={1}", _DC_IP_Address.ToString(), _DC_PortAddress, _Version));
                _ClientSocket = new BasicSocket();
                _ClientSocket._MessageHeader = new MessageHeader();
                _ClientSocket.ReadThreadEvent += _ClientSocket_ReadThreadEvent;
                _ClientSocket.ReadFailureEvent += _ClientSocket_ReadFailureEvent;
                _ClientSocket.ConnectEvent += _ClientSocket_ConnectEvent;
                _ClientSocket.CloseEvent += _ClientSocket_CloseEvent;
                _ClientSocket.SocketErrorEvent += _ClientSocket_SocketErrorEvent;

                Thread connectThread = new Thread(() =>
                {
                    // Runs on the connect thread; _Socket stays null if Connect fails, and then no
                    // request is sent.
                    _Socket = _ClientSocket.Connect(_DC_IP_Address.ToString(), _DC_PortAddress);

                    if (_Socket != null)
                    {
                        string msg = string.Format("Socket Opened {0}:{1}", _Socket.GetBasicSocket.HostName, _Socket.GetBasicSocket.Port);
                        Debug.Print(msg);
                        logControl.Log(msg);

                        // The DC_STD reply is what triggers variant detection in
                        // _ReadQueue_MessageEventHandler.
                        DC_STD request = new DC_STD();
                        _SendQueue.QueueMessage(request);
                    }
                });

                connectThread.Name = string.Format("Connecting to {0} Port {1}", _DC_IP_Address, _DC_PortAddress);
                connectThread.Start();
            }
        }

        /// <summary>
        /// Logs socket errors reported by BasicSocket in red.
        /// </summary>
        void _ClientSocket_SocketErrorEvent(string error)
        {
            logControl.Log("Socket Error: " + error, Color.Red);
        }

        /// <summary>
        /// Always resets the title. The rest runs only when connected: it closes the socket,
        /// unhooks the handlers, removes the tree and stops polling, so the next connection starts
        /// clean.
        /// </summary>
        private void disconnectToolStripMenuItem_Click(object sender, EventArgs e)
        {
            SetTitle(string.Format("CalteZa DC Manager {0}", _Version));

            if (_Socket != null)
            {
                BasicSocket.Close(_Socket);
                _Socket = null;

                _ClientSocket.ReadThreadEvent -= _ClientSocket_ReadThreadEvent;
                _ClientSocket.ReadFailureEvent -= _ClientSocket_ReadFailureEvent;
                _ClientSocket.ConnectEvent -= _ClientSocket_ConnectEvent;
                _ClientSocket.CloseEvent -= _ClientSocket_CloseEvent;
                _ClientSocket = null;

                tabControl.TabPages[0].Controls.Remove(_TreeListControl);
                _TreeListControl = null;

                if (_RequestActiveNodeListThread != null)
                {
                    _RequestActiveNodeListThread.Abort();
                    _RequestActiveNodeListThread = null;
                }
            }
        }

        /// <summary>
        /// The main window opens a new DC manager each time, so a closed one lets go of its
        /// connection and of the static events of the message types.
        /// </summary>
        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            // Calls Disconnect with null arguments; that handler does not read them.
            disconnectToolStripMenuItem_Click(null, null);
            PRIME_ReceiveSwitchList.MessageReadEventHandler -= PRIME_ReceiveSwitchList_MessageReadEventHandler;
            G3_DC_ReceiveActiveNodeList.MessageReadEventHandler -= G3_ReceiveActiveNodeList_MessageReadEventHandler;
            base.OnFormClosed(e);
        }

        /// <summary>
        /// Shows the version in a modal About dialog.
        /// </summary>
        private void aboutToolStripMenuItem_Click(object sender, EventArgs e)
        {
            About form = new About(_Version);
            form.ShowDialog(this);
        }


        /// <summary>
        /// On OK, queues a PRIME multicast upgrade request carrying the firmware file, node list
        /// file and page size; the send queue encodes it and the raw handler writes it.
        /// </summary>
        private void startUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            CalraVan.PRIME_Dialogs.PRIME_Multicast_FirmwareFlash prime_multicastUpgrade = new CalraVan.PRIME_Dialogs.PRIME_Multicast_FirmwareFlash();
            if (prime_multicastUpgrade.ShowDialog(this) == DialogResult.OK)
            {
                CalraVan.Messages.PRIME_StartMultiCastFirmwareUpgrade request = new CalraVan.Messages.PRIME_StartMultiCastFirmwareUpgrade();
                request.Filename = prime_multicastUpgrade.Filename;
                request.NodeListFilename = prime_multicastUpgrade.NodeListFilename;
                request.PageSize = prime_multicastUpgrade.PageSize;
                _SendQueue.QueueMessage(request);
            }
        }

        /// <summary>
        /// Only Yes sends the cancel request; No and Cancel do nothing.
        /// </summary>
        private void cancelUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            DialogResult result = MessageBox.Show(this, "Are you sure?", "Confirm Firmware upgrade request", MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
            if (result == System.Windows.Forms.DialogResult.Yes)
            {
                CalraVan.Messages.PRIME_CancelFirmwareUpgrade request = new CalraVan.Messages.PRIME_CancelFirmwareUpgrade();
                _SendQueue.QueueMessage(request);
            }
        }


        /// <summary>
        /// Casts the current tree to PRIME_SwitchTreeList; this menu is visible only after a PRIME
        /// DC has answered. The dialog is shown without blocking.
        /// </summary>
        private void findNodeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            PRIME_FindNode findNode = new PRIME_FindNode((PRIME_SwitchTreeList)_TreeListControl);
            findNode.Show();
        }

        /// <summary>
        /// CheckOnClick has already toggled Checked when this runs, so the flag takes the new
        /// state.
        /// </summary>
        private void DisplayRawDataMenuItem_Click(object sender, EventArgs e)
        {
            _DisplayRawData = _DisplayRawDataMenuItem.Checked;
        }

        /// <summary>
        /// Copies the formatted-data item's Checked state into the flag read by the send handler.
        /// </summary>
        private void DisplayFormattedDataMenuItem_Click(object sender, EventArgs e)
        {
            _DisplayFormattedData = _DisplayFormattedDataMenuItem.Checked;
        }
    }
}
