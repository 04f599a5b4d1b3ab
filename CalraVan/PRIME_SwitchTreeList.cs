/*
 * Shows a PRIME network as a tree: a base node at the root, switches under the node they hang
 * from, and terminals under their switch, each row filling nine columns. RequestActiveNodes sends
 * three requests in order through the form's send queue: the base node SNA, the base node's
 * terminal list, then the switch list. Each request blocks up to five seconds on an
 * AutoResetEvent, which the read-queue handler sets after it stores the reply in a field.
 * UpdateTree then moves the work to the UI thread, where DisplayNodeList rebuilds the tree
 * (switches in repeated passes, then terminals) and reselects earlier selections by EUI. Context
 * menu commands, shown by node type when focus changes, queue promote, demote, unregister,
 * firmware upgrade and terminal list messages for the selected nodes.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

using Common;
using ApplicationSuiteLibrary;
using CalraVan.Messages;

namespace CalraVan
{
    public class PRIME_SwitchTreeList : TreeListControl
    {
        /// <summary>
        /// Tree row of the base node drawn by the last rebuild. It is null until the first
        /// DisplayNodeList call, and afterwards it is used only to reach the TreeList that is
        /// cleared before redrawing.
        /// </summary>
        private TreeListNode _BaseNode;
        /// <summary>
        /// The three events start unsignalled, and being auto-reset, each Set releases one WaitOne
        /// and then clears itself. Each event pairs with the message field written just before it
        /// is set.
        /// </summary>
        private System.Threading.AutoResetEvent _WaitFor_SNA_MessageEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent _WaitForSwitchNodeListEvent = new System.Threading.AutoResetEvent(false);
        private System.Threading.AutoResetEvent _WaitForSwitchListEvent = new System.Threading.AutoResetEvent(false);

        private ToolStripMenuItem toolStripMenuItem_Unregister;
        private ToolStripMenuItem tooStripMenuItem_PromoteNode;
        private ToolStripMenuItem toolStripMenuItem_DemoteNode;
        private ToolStripMenuItem toolStripMenuItem_FirmwareUpgrade;
        private ToolStripMenuItem startUpgradeToolStripMenuItem;
        private ToolStripMenuItem cancelUpgradeToolStripMenuItem;
        private ToolStripMenuItem toolStripMenuItem_Statistics;
        private ToolStripMenuItem toolStripMenuItem_DisplayTerminals;

        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Written by the read-queue handler before the matching event is set, and read by
        /// RequestActiveNodes only after its wait on that event returns true.
        /// </summary>
        private PRIME_Receive_DC_SNA _DC_SNA_Message;
        private PRIME_ReceiveSwitchTerminalList _BaseNodeTerminaListMessage;
        private PRIME_ReceiveSwitchList _SwitchListMessage;

        /// <summary>
        /// The menu items are created here, after InitializeComponent, and appended to the
        /// inherited contextMenuStrip. FocusedNodeChanged later finds them by their Name strings,
        /// so each Name must match the keys used there.
        /// </summary>
        public PRIME_SwitchTreeList()
        {
            InitializeComponent();

            toolStripMenuItem_DisplayTerminals = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_DisplayTerminals.Name = "DisplayTerminals";
            this.toolStripMenuItem_DisplayTerminals.Size = new System.Drawing.Size(178, 22);
            toolStripMenuItem_DisplayTerminals.Tag = "prime";
            this.toolStripMenuItem_DisplayTerminals.Text = "Display Terminals";
            this.toolStripMenuItem_DisplayTerminals.Click += new System.EventHandler(this.toolStripMenuItem_DisplayTerminals_Click);

            toolStripMenuItem_Statistics = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Statistics.Name = "Statistics";
            this.toolStripMenuItem_Statistics.Text = "Statistics";
            // Statistics is hidden here and FocusedNodeChanged never changes it, so it stays
            // hidden.
            this.toolStripMenuItem_Statistics.Visible = false;
            this.toolStripMenuItem_Statistics.Click += new System.EventHandler(toolStripMenuItem_Statistics_Click);

            this.toolStripMenuItem_Unregister = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_Unregister.Name = "Unregister";
            this.toolStripMenuItem_Unregister.Text = "Unregister";
            toolStripMenuItem_Unregister.Click += new System.EventHandler(toolStripMenuItem_Unregister_Click);

            this.tooStripMenuItem_PromoteNode = new System.Windows.Forms.ToolStripMenuItem();
            this.tooStripMenuItem_PromoteNode.Name = "PromoteNode";
            this.tooStripMenuItem_PromoteNode.Text = "Promote Node";
            tooStripMenuItem_PromoteNode.Click += new System.EventHandler(tooStripMenuItem_PromoteNode_Click);

            this.toolStripMenuItem_DemoteNode = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_DemoteNode.Name = "DemoteNode";
            this.toolStripMenuItem_DemoteNode.Text = "Demote Node";
            this.toolStripMenuItem_DemoteNode.Click += new System.EventHandler(this.toolStripMenuItem_DemoteNode_Click);

            this.toolStripMenuItem_FirmwareUpgrade = new System.Windows.Forms.ToolStripMenuItem();
            this.startUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.cancelUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_FirmwareUpgrade.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]{
                this.startUpgradeToolStripMenuItem,this.cancelUpgradeToolStripMenuItem});
            this.toolStripMenuItem_FirmwareUpgrade.Name = "FirmwareUpgrade";
            this.toolStripMenuItem_FirmwareUpgrade.Text = "Firmware Upgrade";
            
            this.startUpgradeToolStripMenuItem.Name = "startUpgrade";
            this.startUpgradeToolStripMenuItem.Text = "Start Upgrade";
            startUpgradeToolStripMenuItem.Click += new System.EventHandler(startUpgradeToolStripMenuItem_Click);
            this.cancelUpgradeToolStripMenuItem.Name = "cancelUpgrade";
            this.cancelUpgradeToolStripMenuItem.Text = "Cancel Upgrade";
            cancelUpgradeToolStripMenuItem.Click += new System.EventHandler(cancelUpgradeToolStripMenuItem_Click);

            contextMenuStrip.Items.Add(this.toolStripMenuItem_DisplayTerminals);
            contextMenuStrip.Items.Add(this.toolStripMenuItem_Statistics);
            this.contextMenuStrip.Items.Add(this.toolStripMenuItem_Unregister);
            this.contextMenuStrip.Items.Add(this.tooStripMenuItem_PromoteNode);
            this.contextMenuStrip.Items.Add(this.toolStripMenuItem_DemoteNode);
            this.contextMenuStrip.Items.Add(this.toolStripMenuItem_FirmwareUpgrade);

            // All node commands stay hidden until a node gets focus and FocusedNodeChanged picks
            // the items for its type.
            contextMenuStrip.Items["DisplayTerminals"].Visible = false;
            contextMenuStrip.Items["Unregister"].Visible = false;
            contextMenuStrip.Items["PromoteNode"].Visible = false;
            contextMenuStrip.Items["DemoteNode"].Visible = false;
            contextMenuStrip.Items["FirmwareUpgrade"].Visible = false;

        }

        /// <summary>
        /// Passes each selected node to HandleDoubleClick, so only switch rows with a
        /// PRIME_SwitchInfo tag react, and each selected switch opens its own terminal window.
        /// </summary>
        private void toolStripMenuItem_DisplayTerminals_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.HandleDoubleClick(node);
            }
        }

        /// <summary>
        /// The hard cast of node.Tag throws InvalidCastException for a row whose tag is not a
        /// PRIME_NodeInfo.
        /// </summary>
        private void toolStripMenuItem_Statistics_Click(object sender, EventArgs e)
        {

            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.RetrieveStatistics(nodeInfo);
            }

        }

        /// <summary>
        /// The whole tree is passed, not the selection; StartFirmwareUpgrade reads its Selection
        /// and goes on only when exactly one node is selected.
        /// </summary>
        private void startUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;

            this.StartFirmwareUpgrade(this.TreeListNodes);
        }

        /// <summary>
        /// Queues one cancel message per selected node; selecting three nodes sends three identical
        /// cancel messages, since CancelFirmwareUpgrade copies nothing from the node.
        /// </summary>
        private void cancelUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.CancelFirmwareUpgrade(nodeInfo);
            }
        }

        /// <summary>
        /// One demote message per selected node, each addressed by that node's LNID and SID.
        /// </summary>
        private void toolStripMenuItem_DemoteNode_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.DemoteNode(nodeInfo);
            }
        }

        /// <summary>
        /// One promote message per selected node, each addressed by that node's LNID and SID.
        /// </summary>
        private void tooStripMenuItem_PromoteNode_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.PromoteNode(nodeInfo);
            }
        }


        /// <summary>
        /// One unregister message per selected node, each addressed by that node's LNID and SID.
        /// </summary>
        private void toolStripMenuItem_Unregister_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selection = this.TreeListNodes.Selection;
            foreach (TreeListNode node in selection)
            {
                PRIME_NodeInfo nodeInfo = (PRIME_NodeInfo)node.Tag;
                this.UnregisterNode(nodeInfo);
            }
        }

        /// <summary>
        /// Attached to the form's read queue only while RequestActiveNodes runs. Each recognised
        /// message is stored in its field before its event is set, so the waiting code never sees
        /// the signal before the data.
        /// </summary>
        void _ReadQueue_MessageEventHandler(object sender, iBaseMessage msg)
        {
            if (msg is PRIME_Receive_DC_SNA)
            {
                _DC_SNA_Message = msg as PRIME_Receive_DC_SNA;
                _WaitFor_SNA_MessageEvent.Set();
            }
            else if (msg is PRIME_ReceiveSwitchTerminalList)
            {
                _BaseNodeTerminaListMessage = msg as PRIME_ReceiveSwitchTerminalList;
                _WaitForSwitchNodeListEvent.Set();
            }
            else if (msg is PRIME_RequestSwitchList)
            {
                _SwitchListMessage = msg as PRIME_ReceiveSwitchList;
                _WaitForSwitchListEvent.Set();
            }
        }

        /// <summary>
        /// Nine columns in the same order that every rowData array in this class fills: a blank
        /// first column, then EUI48, LNID, SID, LSID, Level, Beacon Slot, Beacon Freq and Beacon
        /// Frame. Adding or moving a column means changing every one of those arrays to match.
        /// </summary>
        protected override void CreateColumns()
        {
            int colIndex = 0;
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "", 50);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "EUI48", 100);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "LNID", 50);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "SID", 50);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "LSID", 50);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "Level", 50);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "Beacon Slot", 100);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "Beacon Freq", 100);
            this.SetupColumn(TreeListNodes.Columns.Add(), colIndex++, true, "Beacon Frame", 100);
        }

        /// <summary>
        /// Runs three request/reply exchanges in a fixed order. Each exchange after the first runs
        /// only if the wait before it succeeded, so one timeout ends the chain. The calling thread
        /// can block for up to 15 seconds (three 5000 ms waits).
        /// </summary>
        public override void RequestActiveNodes()
        {
            // Subscribed here and removed at the end of the method, so only replies that arrive
            // during this call are stored.
            CalraVan_Form._ReadQueue.MessageEventHandler += _ReadQueue_MessageEventHandler;

            List<NodeInformation> nodesList = new List<NodeInformation>();

            // This is the base node.
            _WaitFor_SNA_MessageEvent.Reset();
            // Resetting before the request is queued discards any signal left over from an earlier
            // exchange, so the wait below succeeds only when a reply is signalled after this
            // point.
            PRIME_Request_DC_SNA msg = new PRIME_Request_DC_SNA();
            CalraVan_Form._SendQueue.QueueMessage(msg);

            // Returns false after 5000 ms without a signal; _DC_SNA_Message is read only when it
            // returns true.
            bool success = _WaitFor_SNA_MessageEvent.WaitOne(5000);
            if (success)
            {
                // The base node's record is built locally. The EUI is taken from the SNA reply,
                // and every other column is a fixed two-byte TLV, all zero except the beacon frame
                // number.
                PRIME_NodeInfo info = new PRIME_NodeInfo();
                info.Add_TLV(_DC_SNA_Message.EUI_TLV);

                TLV hopCount = new TLV((ushort)TLV_Id.LNID, LengthFlag.Short);
                // Length is sizeof(ushort), which is 2 bytes, matching the UINT16 value stored
                // next; the same pattern is used for each TLV below.
                hopCount.Length = (ushort)sizeof(ushort);
                hopCount.UINT16 = 0;
                info.Add_TLV(hopCount);

                TLV lsid = new TLV((ushort)TLV_Id.LSID, LengthFlag.Short);
                lsid.Length = (ushort)sizeof(ushort);
                lsid.UINT16 = 0;
                info.Add_TLV(lsid);

                TLV level = new TLV((ushort)TLV_Id.Level, LengthFlag.Short);
                level.Length = (ushort)sizeof(ushort);
                level.UINT16 = 0;
                info.Add_TLV(level);

                TLV beaconSlot = new TLV((ushort)TLV_Id.Beacon_Slot, LengthFlag.Short);
                beaconSlot.Length = (ushort)sizeof(ushort);
                beaconSlot.UINT16 = 0;
                info.Add_TLV(beaconSlot);

                TLV beaconFrequency = new TLV((ushort)TLV_Id.Beacon_Frequency, LengthFlag.Short);
                beaconFrequency.Length = (ushort)sizeof(ushort);
                beaconFrequency.UINT16 = 0;
                info.Add_TLV(beaconFrequency);


                TLV beaconFrame = new TLV((ushort)TLV_Id.Beacon_Frame_NR, LengthFlag.Short);
                beaconFrame.Length = (ushort)sizeof(ushort);
                // Preset to 0x2000 unlike the other fields. Get_UInt16 values go into the row
                // unformatted, so the Beacon Frame column shows it as 8192.
                beaconFrame.UINT16 = 0x2000;
                info.Add_TLV(beaconFrame);


                TLV sid = new TLV((ushort)TLV_Id.SID, LengthFlag.Short);
                sid.Length = (ushort)sizeof(ushort);
                sid.UINT16 = 0;
                info.Add_TLV(sid);

                nodesList.Add(info);
            }

            // This is the list of terminals connected to the node.
            if (success)
            {
                PRIME_RequestSwitchTerminalList requestSwitch = new PRIME_RequestSwitchTerminalList();
                requestSwitch.LSID = 0;// Zero will go to the base node.

                // Reset before queuing for the same reason as the SNA request, so a stale signal
                // cannot end this wait.
                _WaitForSwitchNodeListEvent.Reset();
                CalraVan_Form._SendQueue.QueueMessage(requestSwitch);
                success = _WaitForSwitchNodeListEvent.WaitOne(5000);

                if (success)
                {
                    // A reply whose list is null adds no terminals but still counts as success, so
                    // the chain continues.
                    if (_BaseNodeTerminaListMessage.GetNodeList() != null)
                    {
                        foreach (PRIME_TerminalInfo info in _BaseNodeTerminaListMessage.GetNodeList())
                        {
                            nodesList.Add(info);
                        }
                    }
                }
            }

            if (success)
            {
                PRIME_RequestSwitchList switchListRequest = new PRIME_RequestSwitchList();

                // Reset before queuing so that only a reply signalled after this request ends the
                // wait.
                _WaitForSwitchListEvent.Reset();
                CalraVan_Form._SendQueue.QueueMessage(switchListRequest);
                success = _WaitForSwitchListEvent.WaitOne(5000);

                if (success)
                {
                    if (_SwitchListMessage.GetNodeList() != null)
                    {
                        // The explicit element type in foreach casts each entry, and an entry that
                        // does not convert throws.
                        foreach (PRIME_SwitchInfo info in _SwitchListMessage.GetNodeList())
                        {
                            nodesList.Add(info);
                        }
                    }
                }
            }
            
            
            // Unsubscribed on every path, whether or not the waits succeeded, before the tree is
            // updated.
            CalraVan_Form._ReadQueue.MessageEventHandler -= _ReadQueue_MessageEventHandler;
            // success is true only when all three waits succeeded, so a partial result, even one
            // holding the base node, is dropped. Whenever success is true, Count is at least one
            // because the base node was added first.
            if (success && nodesList.Count > 0)
            {
                UpdateTree(nodesList);
            }
        }

        protected override void AddRow(TLV data)
        {
        }

        protected override void AddRow(params string[] data)
        {
        }

        /// <summary>
        /// Shows commands by node type. A base node gets none; a switch gets Display Terminals,
        /// Unregister, Demote and Firmware Upgrade; a terminal gets Unregister, Promote and
        /// Firmware Upgrade. A tag that is not a PRIME_NodeInfo, or one matching none of the three
        /// types, leaves visibility as it was.
        /// </summary>
        protected override void FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode focusedNode = e.Node;
            if (focusedNode is TreeListNode)
            {
                PRIME_NodeInfo nodeInfo = focusedNode.Tag as PRIME_NodeInfo;
                if (nodeInfo != null)
                {
                    if (nodeInfo.IsBaseNode)
                    {
                        contextMenuStrip.Items["DisplayTerminals"].Visible = false;
                        contextMenuStrip.Items["Unregister"].Visible = false;
                        contextMenuStrip.Items["PromoteNode"].Visible = false;
                        contextMenuStrip.Items["DemoteNode"].Visible = false;
                        contextMenuStrip.Items["FirmwareUpgrade"].Visible = false;
                    }
                    else if (nodeInfo.IsSwitch)
                    {
                        contextMenuStrip.Items["DisplayTerminals"].Visible = true;
                        contextMenuStrip.Items["Unregister"].Visible = true;
                        contextMenuStrip.Items["PromoteNode"].Visible = false;
                        contextMenuStrip.Items["DemoteNode"].Visible = true;
                        contextMenuStrip.Items["FirmwareUpgrade"].Visible = true;
                    }
                    else if (nodeInfo.IsTerminal)
                    {
                        contextMenuStrip.Items["DisplayTerminals"].Visible = false;
                        contextMenuStrip.Items["Unregister"].Visible = true;
                        contextMenuStrip.Items["PromoteNode"].Visible = true;
                        contextMenuStrip.Items["DemoteNode"].Visible = false;
                        contextMenuStrip.Items["FirmwareUpgrade"].Visible = true;
                    }
                }

            }
        }

        /// <summary>
        /// Searches the whole tree with the EUI find operation. When a row matches, every ancestor
        /// is expanded up to the root so the row is visible, and then the row is selected; when
        /// nothing matches, nothing changes.
        /// </summary>
        public void SelectByEUI(byte[] euiAddress)
        {
            TreeListOperationFindNodeByEUI foundOperation = new TreeListOperationFindNodeByEUI(euiAddress);
            this.TreeListNodes.NodesIterator.DoOperation(foundOperation);
            TreeListNode node = foundOperation._FoundNode;
            if (node is TreeListNode)
            {
                TreeListNode parent = node.ParentNode;
                while (parent is TreeListNode)
                {
                    parent.Expanded = true;
                    parent = parent.ParentNode;
                }

                node.Selected = true;
            }
        }

        /// <summary>
        /// Entry point for node lists gathered by RequestActiveNodes, which may run off the UI
        /// thread.
        /// </summary>
        public override void UpdateTree(List<NodeInformation> nodeList)
        {
            if (this.InvokeRequired)
            {
                // BeginInvoke queues the same call on the UI thread and returns at once without
                // waiting for the redraw. nodeList is read later, so the caller must not change it
                // after this call.
                this.BeginInvoke(new TreeListControl.UpdateTreeWithListDelegate(this.UpdateTree), nodeList);
            }
            else
            {
                List<PRIME_NodeInfo> list = new List<PRIME_NodeInfo>(nodeList.Count);
                foreach (NodeInformation node in nodeList)
                {
                    // Hard cast: every entry must be a PRIME_NodeInfo, or this throws
                    // InvalidCastException before anything is drawn.
                    list.Add((PRIME_NodeInfo)node);
                }
                this.DisplayNodeList(list);
            }
        }

        /// <summary>
        /// Same thread marshalling as the list overload. The message must be a
        /// PRIME_ReceiveSwitchList: the as cast leaves switchList null for any other type, and the
        /// next line then dereferences it.
        /// </summary>
        public override void UpdateTree(BaseMessage message)
        {
            if (this.InvokeRequired)
            {
                this.BeginInvoke(new TreeListControl.UpdateTreeDelegate(this.UpdateTree), message);
            }
            else
            {
                PRIME_ReceiveSwitchList switchList = message as PRIME_ReceiveSwitchList;
                List<PRIME_SwitchInfo> nodeList = switchList.GetNodeList();
                this.DisplayNodeList(nodeList);
            }
        }

        /// <summary>
        /// Rebuilds the whole tree from nodes. The base node is added first, switches next in
        /// repeated passes until no more can be placed, and terminals last in a single pass. When
        /// nodes is null or empty, the tree is left as it was, but the saved selection is still
        /// reapplied.
        /// </summary>
        protected void DisplayNodeList(List<PRIME_NodeInfo> nodes)
        {
            // The selection is captured before the tree is cleared. Only rows tagged with a
            // PRIME_SwitchInfo are kept, so other selected rows are not reselected afterwards.
            TreeListMultiSelection currentSelection = TreeListNodes.Selection;
            List<PRIME_SwitchInfo> currentSelectedNodes = new List<PRIME_SwitchInfo>(currentSelection.Count);
            foreach (TreeListNode node in currentSelection)
            {
                PRIME_SwitchInfo info = node.Tag as PRIME_SwitchInfo;
                if (info is PRIME_SwitchInfo)
                {
                    currentSelectedNodes.Add(info);
                }
            }

            // Clear the table and get ready for some data.
            if (nodes != null && nodes.Count > 0)
            {
                // This is required to handle the case where a long process is executed.
                TreeListNodes.BeginUnboundLoad();

                // Clear the current tree before loading a new one.
                if (_BaseNode is TreeListNode)
                {
                    // Clears every row of the tree, not just the base row's subtree.
                    _BaseNode.TreeList.ClearNodes();
                }

                // The same node objects may have been drawn before (a switch list reply is drawn
                // by the form as well), so every node starts as not yet displayed.
                foreach (PRIME_NodeInfo item in nodes)
                {
                    item.NodeDisplayed = false;
                }

                bool baseNodeFound = false;
                // Only the first base node in the list is drawn, because of the break; any later
                // base node entries stay undisplayed and are never placed.
                foreach (PRIME_NodeInfo item in nodes)
                {
                    PRIME_NodeInfo info = item;
                    if (info.IsBaseNode)
                    {
                        // For an EUI string such as "0x 00 1A 2B 3C 4D 5E", Remove(0,2) drops the
                        // first two characters, Trim removes the leading space, and Replace gives
                        // "00:1A:2B:3C:4D:5E". The X4 format pads to four hex digits, so an LNID
                        // of 26 becomes "0x001A".
                        object[] rowData = new object[9] { "", 
                            info[TLV_Id.EUI].Remove(0,2).Trim().Replace(" ",":"),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.LNID)),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.SID)),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.LSID)),
                            info.Get_UInt16(TLV_Id.Level),
                            info.Get_UInt16(TLV_Id.Beacon_Slot),
                            info.Get_UInt16(TLV_Id.Beacon_Frequency),
                            info.Get_UInt16(TLV_Id.Beacon_Frame_NR)
                        };

                        // The base row is appended under the inherited _ParentNode. Image index 0
                        // marks the base node, 1 a switch and 2 a terminal.
                        _BaseNode = TreeListNodes.AppendNode(rowData, _ParentNode);
                        _BaseNode.ImageIndex = 0;
                        _BaseNode.SelectImageIndex = 0;
                        _BaseNode.StateImageIndex = 0;
                        _BaseNode.Tag = info;
                        info.NodeDisplayed = true;
                        baseNodeFound = true;
                        break;
                    }
                }

                // With no base node in the list, a placeholder row of zeros is drawn so that
                // switches still have a root to attach to.
                if (!baseNodeFound)
                {
                    // Make a default base node.
                    object[] rowData = new object[9] { "", 
                            "00:00:00:00:00:00", 
                            "0x0000",
                            "0x0000",
                            "0x0000",
                            "0",
                            "0",
                            "0",
                            "0"
                        };
                    _BaseNode = TreeListNodes.AppendNode(rowData, _ParentNode);
                    _BaseNode.ImageIndex = 0;
                    _BaseNode.SelectImageIndex = 0;
                    _BaseNode.StateImageIndex = 0;
                    // The placeholder gets a fresh PRIME_NodeInfo tag, so later menu and selection
                    // code still finds a PRIME_NodeInfo there.
                    _BaseNode.Tag = new PRIME_NodeInfo();
                }

                // Repeat this until all possible nodes have been added.
                bool nodeAdded = true;
                // A switch can be placed only after the row it hangs from is in the tree, so the
                // passes repeat until one adds nothing. For the order [B under A, A under base]:
                // pass 1 places A but not B, pass 2 places B, and pass 3 places nothing and stops.
                // A switch whose parent never appears is left out.
                while (nodeAdded)
                {
                    nodeAdded = false;
                    foreach (PRIME_NodeInfo item in nodes)
                    {
                        PRIME_NodeInfo info = item;
                        if (!info.NodeDisplayed && info.IsSwitch)
                        {
                            if (DisplayNode(info))
                            {
                                nodeAdded = true;
                            }
                        }
                    }
                }

                // Now add the terminals.
                foreach (PRIME_NodeInfo item in nodes)
                {
                    PRIME_NodeInfo info = item;
                    if (info.IsTerminal)
                    {
                        // All switches are placed by now, so one pass is enough. A terminal whose
                        // switch was never placed is silently dropped.
                        DisplayNode(info);
                    }
                }

                // Ends the batch opened by BeginUnboundLoad before expanding, so the rows are
                // added in one update.
                TreeListNodes.EndUnboundLoad();
                TreeListNodes.ExpandAll();
            }

            // Now restore the previous selection if it was there.
            foreach (PRIME_SwitchInfo info in currentSelectedNodes)
            {
                // Reselects by EUI because the old rows were destroyed by the clear. A saved node
                // whose EUI value is null is skipped.
                byte[] euiAddress = (byte[])info.GetValue(TLV_Id.EUI);
                if (euiAddress != null)
                {
                    this.SelectByEUI(euiAddress);
                }
            }
        }

        /// <summary>
        /// Draws one switch or terminal under its parent row. It returns true only if the node is
        /// now displayed, which the switch passes in DisplayNodeList use to decide whether to run
        /// again.
        /// </summary>
        protected bool DisplayNode(PRIME_NodeInfo node)
        {
            object[] rowData = new object[9] { "", 
                            node[TLV_Id.EUI].Remove(0,2).Trim().Replace(" ",":"),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LNID)),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.SID)),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LSID)),
                            node.Get_UInt16(TLV_Id.Level),
                            node.Get_UInt16(TLV_Id.Beacon_Slot),
                            node.Get_UInt16(TLV_Id.Beacon_Frequency),
                            node.Get_UInt16(TLV_Id.Beacon_Frame_NR)
                        };

            // The find operation is built from the node being placed and walks the current tree;
            // FoundNode is the row to append under, or not a TreeListNode when there is none yet.
            TreeListOperationFindNodeByLSID findInfo = new TreeListOperationFindNodeByLSID(node);
            this.TreeListNodes.NodesIterator.DoOperation(findInfo);
            TreeListNode lastNode = findInfo.FoundNode;

            UInt16 thisLSID = node.Get_UInt16(TLV_Id.LSID);
            UInt16 thisSID = node.Get_UInt16(TLV_Id.SID);
            if (lastNode is TreeListNode)
            {
                // Marked displayed only when a parent row was found; otherwise NodeDisplayed keeps
                // its reset value false and the node is retried on the next pass.
                node.NodeDisplayed = true;
                TreeListNode newNode = TreeListNodes.AppendNode(rowData, lastNode);
                newNode.Tag = node;
                if (node.IsSwitch)
                {
                    // Image index 1 for switches and 2 for terminals, matching the base node's 0.
                    // A node that is neither gets no image indices set.
                    newNode.ImageIndex = 1;
                    newNode.SelectImageIndex = 1;
                    newNode.StateImageIndex = 1;
                }
                else if (node.IsTerminal)
                {
                    newNode.ImageIndex = 2;
                    newNode.SelectImageIndex = 2;
                    newNode.StateImageIndex = 2;
                }
            }

            // For a terminal this value is ignored by the caller, since terminals are placed in a
            // single pass.
            return node.NodeDisplayed;
        }

        /// <summary>
        /// Same rebuild as the PRIME_NodeInfo overload, but over the list from a switch list reply
        /// passed by UpdateTree(BaseMessage). Its calls go to the PRIME_SwitchInfo DisplayNode
        /// overload.
        /// </summary>
        protected void DisplayNodeList(List<PRIME_SwitchInfo> nodes)
        {
            TreeListMultiSelection currentSelection = TreeListNodes.Selection;
            List<PRIME_SwitchInfo> currentSelectedNodes = new List<PRIME_SwitchInfo>(currentSelection.Count);
            foreach (TreeListNode node in currentSelection)
            {
                PRIME_SwitchInfo info = node.Tag as PRIME_SwitchInfo;
                if (info is PRIME_SwitchInfo)
                {
                    currentSelectedNodes.Add(info);
                }
            }

            // Clear the table and get ready for some data.
            if (nodes != null && nodes.Count > 0)
            {
                // This is required to handle the case where a long process is executed.
                TreeListNodes.BeginUnboundLoad();

                // Clear the current tree before loading a new one.
                if (_BaseNode is TreeListNode)
                {
                    // Clears every row of the tree, including rows drawn by an earlier call to
                    // either overload.
                    _BaseNode.TreeList.ClearNodes();
                }

                // The same node objects may have been drawn before (a switch list reply is drawn
                // by the form as well), so every node starts as not yet displayed.
                foreach (PRIME_NodeInfo item in nodes)
                {
                    item.NodeDisplayed = false;
                }

                bool baseNodeFound = false;
                // Only the first base node is drawn, because of the break. Without one, the zero
                // placeholder below is used as the root.
                foreach (PRIME_SwitchInfo item in nodes)
                {
                    PRIME_SwitchInfo info = item;
                    if (info.IsBaseNode)
                    {
                        object[] rowData = new object[9] { "", 
                            info[TLV_Id.EUI].Remove(0,2).Trim().Replace(" ",":"),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.LNID)),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.SID)),
                            string.Format("0x{0:X4}", info.Get_UInt16(TLV_Id.LSID)),
                            info.Get_UInt16(TLV_Id.Level),
                            info.Get_UInt16(TLV_Id.Beacon_Slot),
                            info.Get_UInt16(TLV_Id.Beacon_Frequency),
                            info.Get_UInt16(TLV_Id.Beacon_Frame_NR)
                        };

                        _BaseNode = TreeListNodes.AppendNode(rowData, _ParentNode);
                        _BaseNode.ImageIndex = 0;
                        _BaseNode.SelectImageIndex = 0;
                        _BaseNode.StateImageIndex = 0;
                        _BaseNode.Tag = info;
                        info.NodeDisplayed = true;
                        baseNodeFound = true;
                        break;
                    }
                }

                if (!baseNodeFound)
                {
                    // Make a default base node.
                    object[] rowData = new object[9] { "", 
                            "00:00:00:00:00:00", 
                            "0x0000",
                            "0x0000",
                            "0x0000",
                            "0",
                            "0",
                            "0",
                            "0"
                        };
                    _BaseNode = TreeListNodes.AppendNode(rowData, _ParentNode);
                    _BaseNode.ImageIndex = 0;
                    _BaseNode.SelectImageIndex = 0;
                    _BaseNode.StateImageIndex = 0;
                    _BaseNode.Tag = new PRIME_NodeInfo();
                }

                // Repeat this until all possible nodes have been added.
                bool nodeAdded = true;
                // Repeats passes until one places no switch, so switches listed before their
                // parent are placed on a later pass. A switch with no reachable parent stays out
                // of the tree.
                while (nodeAdded)
                {
                    nodeAdded = false;
                    foreach (PRIME_SwitchInfo item in nodes)
                    {
                        PRIME_SwitchInfo info = item;
                        if (!info.NodeDisplayed && info.IsSwitch)
                        {
                            if (DisplayNode(info))
                            {
                                nodeAdded = true;
                            }
                        }
                    }
                }

                // Now add the terminals.
                foreach (PRIME_SwitchInfo item in nodes)
                {
                    PRIME_SwitchInfo info = item;
                    if (info.IsTerminal)
                    {
                        DisplayNode(info);
                    }
                }

                TreeListNodes.EndUnboundLoad();
                TreeListNodes.ExpandAll();
            }

            // Now restore the previous selection if it was there.
            foreach (PRIME_SwitchInfo info in currentSelectedNodes)
            {
                // Reselects by EUI because the clear destroyed the old rows. A saved node whose
                // EUI value is null is skipped.
                byte[] euiAddress = (byte[])info.GetValue(TLV_Id.EUI);
                if (euiAddress != null)
                {
                    this.SelectByEUI(euiAddress);
                }
            }
        }

        /// <summary>
        /// Draws a PRIME_SwitchInfo under the row found by the LSID find operation and returns
        /// whether it was placed. When no parent row exists, nothing is appended and false is
        /// returned.
        /// </summary>
        protected bool DisplayNode(PRIME_SwitchInfo node)
        {
            object[] rowData = new object[9] { "", 
                            node[TLV_Id.EUI].Remove(0,2).Trim().Replace(" ",":"),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LNID)),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.SID)),
                            string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LSID)),
                            node.Get_UInt16(TLV_Id.Level),
                            node.Get_UInt16(TLV_Id.Beacon_Slot),
                            node.Get_UInt16(TLV_Id.Beacon_Frequency),
                            node.Get_UInt16(TLV_Id.Beacon_Frame_NR)
                        };

            TreeListOperationFindNodeByLSID findInfo = new TreeListOperationFindNodeByLSID(node);
            this.TreeListNodes.NodesIterator.DoOperation(findInfo);
            TreeListNode lastNode = findInfo.FoundNode;

            UInt16 thisLSID = node.Get_UInt16(TLV_Id.LSID);
            UInt16 thisSID = node.Get_UInt16(TLV_Id.SID);
            // Without a parent row, nothing is appended and NodeDisplayed keeps its earlier value.
            if (lastNode is TreeListNode)
            {
                node.NodeDisplayed = true;
                TreeListNode newNode = TreeListNodes.AppendNode(rowData, lastNode);
                newNode.Tag = node;
                if (node.IsSwitch)
                {
                    newNode.ImageIndex = 1;
                    newNode.SelectImageIndex = 1;
                    newNode.StateImageIndex = 1;
                }
                else if (node.IsTerminal)
                {
                    newNode.ImageIndex = 2;
                    newNode.SelectImageIndex = 2;
                    newNode.StateImageIndex = 2;
                }
            }

            return node.NodeDisplayed;
        }

        /// <summary>
        /// Only rows tagged with a PRIME_SwitchInfo that is a switch react. The base node,
        /// terminals and rows with other tags do nothing.
        /// </summary>
        protected override void HandleDoubleClick(TreeListNode node)
        {
            PRIME_SwitchInfo nodeInfo = node.Tag as PRIME_SwitchInfo;
            if (nodeInfo is PRIME_SwitchInfo)
            {
                if (nodeInfo.IsSwitch)
                {
                    // The switch's own LSID goes into the request; RequestActiveNodes uses 0 here
                    // for the base node's terminals.
                    UInt16 lsid = nodeInfo.Get_UInt16(TLV_Id.LSID);

                    PRIME_RequestSwitchTerminalList request = new PRIME_RequestSwitchTerminalList();
                    request.LSID = lsid;

                    // The form is modeless and owned by this control, and it receives the switch's
                    // record. The reply is not awaited here, unlike in RequestActiveNodes.
                    PRIME_Dialogs.PRIME_SwitchTerminalListForm terminalDisplay = new PRIME_Dialogs.PRIME_SwitchTerminalListForm(nodeInfo);
                    terminalDisplay.Show(this);
                    CalraVan_Form._SendQueue.QueueMessage(request);
                }
            }
        }


        /// <summary>
        /// Goes through the full three-request exchange, so a refresh can block for up to 15
        /// seconds and leaves the tree unchanged if any reply times out.
        /// </summary>
        protected override void RefreshData()
        {
            this.RequestActiveNodes();
        }

        protected override void RetrieveStatistics(NodeInformation ni)
        {
            PRIME_NodeInfo node = ni as PRIME_NodeInfo;


        }

        /// <summary>
        /// Needs exactly one selected row. Zero rows or two and more both show the same error and
        /// send nothing.
        /// </summary>
        protected void StartFirmwareUpgrade(TreeList treeList)
        {
            if (treeList.Selection.Count != 1)
            {
                MessageBox.Show(this, "Only one node may be upgraded at a time",
                    "Select only one for upgrade", MessageBoxButtons.OK,
                    MessageBoxIcon.Error);
            }
            else
            {
                TreeListNode selectedNode = treeList.Selection[0];
                PRIME_NodeInfo info = (PRIME_NodeInfo)selectedNode.Tag;

                PRIME_Dialogs.PRIME_FirmwareFlash dialog = new PRIME_Dialogs.PRIME_FirmwareFlash();

                // The modal dialog blocks until it is closed; any result other than OK sends
                // nothing.
                DialogResult result = dialog.ShowDialog(this);

                if (result == DialogResult.OK)
                {
                    PRIME_NodeInfo nodeInfo = selectedNode.Tag as PRIME_NodeInfo;
                    PRIME_StartUnicastFirmwareUpgrade msg = new PRIME_StartUnicastFirmwareUpgrade();
                    // The selected node's EUI TLV value addresses the upgrade, while the page size
                    // and file name come from the dialog.
                    msg.EUI = nodeInfo.GetValue(TLV_Id.EUI);
                    msg.PageSize = dialog.PageSize;
                    msg.Filename = dialog.Filename;
                    CalraVan_Form._SendQueue.QueueMessage(msg);
                }
            }
        }

        /// <summary>
        /// The cancel message carries no node data, so each call sends the same message whichever
        /// node is passed.
        /// </summary>
        protected void CancelFirmwareUpgrade(NodeInformation ni)
        {
            PRIME_NodeInfo node = ni as PRIME_NodeInfo;
            PRIME_CancelFirmwareUpgrade msg = new PRIME_CancelFirmwareUpgrade();
            CalraVan_Form._SendQueue.QueueMessage(msg);
        }

        /// <summary>
        /// Addresses the switch by its LNID and SID. ni must be a PRIME_NodeInfo, since the as cast
        /// otherwise leaves node null before Get_UInt16 is called.
        /// </summary>
        protected void DemoteNode(NodeInformation ni)
        {
            PRIME_NodeInfo node = ni as PRIME_NodeInfo;
            PRIME_DemoteSwitch msg = new PRIME_DemoteSwitch();
            UInt16 pHopCount = node.Get_UInt16(TLV_Id.LNID);
            UInt16 pSwitchId = node.Get_UInt16(TLV_Id.SID);
            msg.LNID = pHopCount;
            msg.SID = pSwitchId;
            CalraVan_Form._SendQueue.QueueMessage(msg);

        }

        /// <summary>
        /// Addresses the terminal by its LNID and SID. ni must be a PRIME_NodeInfo, since the as
        /// cast otherwise leaves node null.
        /// </summary>
        protected void PromoteNode(NodeInformation ni)
        {
            PRIME_NodeInfo node = ni as PRIME_NodeInfo;
            PRIME_PromoteTerminal msg = new PRIME_PromoteTerminal();
            UInt16 pHopCount = node.Get_UInt16(TLV_Id.LNID);
            UInt16 pSwitchId = node.Get_UInt16(TLV_Id.SID);
            msg.LNID = pHopCount;
            msg.SID = pSwitchId;
            CalraVan_Form._SendQueue.QueueMessage(msg);
        }

        /// <summary>
        /// Addresses the node by its LNID and SID, as promote and demote do. ni must be a
        /// PRIME_NodeInfo, since the as cast otherwise leaves node null.
        /// </summary>
        protected void UnregisterNode(NodeInformation ni)
        {
            PRIME_NodeInfo node = ni as PRIME_NodeInfo;

            PRIME_UnregisterNode msg = new PRIME_UnregisterNode();

            UInt16 pHopCount = node.Get_UInt16(TLV_Id.LNID);
            UInt16 pSwitchId = node.Get_UInt16(TLV_Id.SID);
            msg.LNID = pHopCount;
            msg.SID = pSwitchId;

            CalraVan_Form._SendQueue.QueueMessage(msg);
        }

        /// <summary>
        /// components is disposed only on an explicit Dispose; the base class then releases the
        /// control itself.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets only scaling, name and default size, inside SuspendLayout and ResumeLayout(false)
        /// so layout runs once. The menu items are built by the constructor after this returns.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // PRIME_SwitchTreeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "PRIME_SwitchTreeList";
            this.Size = new System.Drawing.Size(1342, 793);
            this.ResumeLayout(false);

        }
    }
}
