/*
 * Shows one switch and its terminals as a two-level tree and sends node commands from a context
 * menu. The control is built from a switch's info: RefreshData queues a request carrying that
 * switch's LSID. UpdateTree rebuilds the tree from a terminal-list message only when at least one
 * entry's SID equals that LSID. Menu handlers take the tree's current selection and turn each
 * node's Tag into a queued message on CalraVan_Form._SendQueue. FocusedNodeChanged decides which
 * of those menu items are shown, based on whether the focused row is a switch or a terminal.
 */
using System;
using System.Windows.Forms;
using System.Collections.Generic;

using Common;

using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;

using CalraVan.PRIME_Dialogs;
using CalraVan.Messages;

namespace CalraVan
{
	/// <summary>
	/// Tree list showing a switch node and its terminals.
	/// </summary>
	public class PRIME_SwitchTerminalTreeList : TreeListControl
	{
		/// <summary>
		/// Tree row for the switch. UpdateTree replaces it on each rebuild, and DisplayNode appends
		/// every terminal row beneath it, so it must be set before DisplayNode runs.
		/// </summary>
		private TreeListNode _SwitchNode;

		/// <summary>
		/// Info for the switch this tree is built for. It stays null when the parameterless
		/// constructor is used alone, and UpdateTree and the EUI formatting dereference it without
		/// a check.
		/// </summary>
		public PRIME_SwitchInfo _SwitchNodeInfo;
		/// <summary>
		/// Copied from the switch info. It is the value terminals' SID is matched against in
		/// UpdateTree and the value sent in RefreshData's request.
		/// </summary>
		private ushort _LSID;

		private System.ComponentModel.IContainer components = null;

		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Unregister;
		private System.Windows.Forms.ToolStripMenuItem tooStripMenuItem_PromoteNode;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DemoteNode;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_FirmwareUpgrade;
		private System.Windows.Forms.ToolStripMenuItem startUpgradeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem cancelUpgradeToolStripMenuItem;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_Statistics;
		private System.Windows.Forms.ToolStripMenuItem toolStripMenuItem_DisplayTerminals;

		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
			{
				components.Dispose();
			}
			base.Dispose( disposing );
		}

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
		}
		#endregion

		public PRIME_SwitchTerminalTreeList()
		{
			// This call is required by the Windows.Forms Designer.
			InitializeComponent();

			// Menu items are looked up later by Name through contextMenuStrip.Items["..."], so
			// each Name string here must match those keys exactly.
			this.toolStripMenuItem_DisplayTerminals = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_DisplayTerminals.Name = "DisplayTerminals";
			this.toolStripMenuItem_DisplayTerminals.Size = new System.Drawing.Size(178, 22);
			this.toolStripMenuItem_DisplayTerminals.Tag = "prime";
			this.toolStripMenuItem_DisplayTerminals.Text = "Display Terminals";
			this.toolStripMenuItem_DisplayTerminals.Click += new System.EventHandler(this.toolStripMenuItem_DisplayTerminals_Click);

			this.toolStripMenuItem_Statistics = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_Statistics.Name = "Statistics";
			this.toolStripMenuItem_Statistics.Text = "Statistics";
			// Statistics is hidden at creation, and nothing in this class makes it visible again.
			this.toolStripMenuItem_Statistics.Visible = false;
			this.toolStripMenuItem_Statistics.Click += new System.EventHandler(this.toolStripMenuItem_Statistics_Click);

			this.toolStripMenuItem_Unregister = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_Unregister.Name = "Unregister";
			this.toolStripMenuItem_Unregister.Size = new System.Drawing.Size(178, 22);
			this.toolStripMenuItem_Unregister.Tag = "prime";
			this.toolStripMenuItem_Unregister.Text = "Unregister";
			this.toolStripMenuItem_Unregister.Click += new System.EventHandler(this.toolStripMenuItem_Unregister_Click);

			this.tooStripMenuItem_PromoteNode = new System.Windows.Forms.ToolStripMenuItem();
			this.tooStripMenuItem_PromoteNode.Name = "PromoteNode";
			this.tooStripMenuItem_PromoteNode.Text = "Promote Node";
			this.tooStripMenuItem_PromoteNode.Click += new System.EventHandler(this.tooStripMenuItem_PromoteNode_Click);

			this.toolStripMenuItem_DemoteNode = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_DemoteNode.Name = "DemoteNode";
			this.toolStripMenuItem_DemoteNode.Text = "Demote Node";
			this.toolStripMenuItem_DemoteNode.Click += new System.EventHandler(this.toolStripMenuItem_DemoteNode_Click);

			this.toolStripMenuItem_FirmwareUpgrade = new System.Windows.Forms.ToolStripMenuItem();
			this.startUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.cancelUpgradeToolStripMenuItem = new System.Windows.Forms.ToolStripMenuItem();
			this.toolStripMenuItem_FirmwareUpgrade.DropDownItems.AddRange(new System.Windows.Forms.ToolStripItem[]
				{
					this.startUpgradeToolStripMenuItem,
					this.cancelUpgradeToolStripMenuItem
				});
			this.toolStripMenuItem_FirmwareUpgrade.Name = "FirmwareUpgrade";
			this.toolStripMenuItem_FirmwareUpgrade.Text = "Firmware Upgrade";
			this.startUpgradeToolStripMenuItem.Name = "startUpgrade";
			this.startUpgradeToolStripMenuItem.Text = "Start Upgrade";
			this.startUpgradeToolStripMenuItem.Click += new System.EventHandler(this.startUpgradeToolStripMenuItem_Click);
			this.cancelUpgradeToolStripMenuItem.Name = "cancelUpgrade";
			this.cancelUpgradeToolStripMenuItem.Text = "Cancel Upgrade";
			this.cancelUpgradeToolStripMenuItem.Click += new System.EventHandler(this.cancelUpgradeToolStripMenuItem_Click);

			// contextMenuStrip comes from the base class; these items are added after whatever it
			// already holds.
			this.contextMenuStrip.Items.Add(this.toolStripMenuItem_DisplayTerminals);
			this.contextMenuStrip.Items.Add(this.toolStripMenuItem_Statistics);
			this.contextMenuStrip.Items.Add(this.toolStripMenuItem_Unregister);
			this.contextMenuStrip.Items.Add(this.tooStripMenuItem_PromoteNode);
			this.contextMenuStrip.Items.Add(this.toolStripMenuItem_DemoteNode);
			this.contextMenuStrip.Items.Add(this.toolStripMenuItem_FirmwareUpgrade);

			_SwitchNodeInfo = null;
			_LSID = 0;
			// Hide the stuff
			contextMenuStrip.Items["DisplayTerminals"].Visible = false;
			contextMenuStrip.Items["Unregister"].Visible = false;
			contextMenuStrip.Items["PromoteNode"].Visible = false;
			contextMenuStrip.Items["DemoteNode"].Visible = false;
			contextMenuStrip.Items["FirmwareUpgrade"].Visible = false;
		}

		/// <summary>
		/// For each selected node, this handler passes the node to HandleDoubleClick.
		/// </summary>
		private void toolStripMenuItem_DisplayTerminals_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;

			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo)node.Tag;
				HandleDoubleClick(node);
			}
		}

		private void toolStripMenuItem_Statistics_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;

			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo)node.Tag;
				RetrieveStatistics(pni);
			}
		}

		/// <summary>
		/// The selection count check happens inside StartFirmwareUpgrade, which allows only one
		/// selected node.
		/// </summary>
		private void startUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;
			StartFirmwareUpgrade(TreeListNodes);
		}

		private void cancelUpgradeToolStripMenuItem_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;
			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo)node.Tag;
				CancelFirmwareUpgrade(pni);
			}
		}

		private void toolStripMenuItem_DemoteNode_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;

			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo)node.Tag;
				DemoteNode(pni);
			}
		}

		private void tooStripMenuItem_PromoteNode_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;

			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo)node.Tag;
				PromoteNode(pni);
			}
		}

		/// <summary>
		/// Chains to the parameterless constructor first, so every menu item exists before it is
		/// hidden here. The node argument must not be null, because its LSID is read at once.
		/// </summary>
		public PRIME_SwitchTerminalTreeList(PRIME_SwitchInfo node) : this()
		{
			_SwitchNodeInfo = node;
			_LSID = _SwitchNodeInfo.Get_UInt16(TLV_Id.LSID);

			contextMenuStrip.Items["DisplayTerminals"].Visible = false;
			contextMenuStrip.Items["Unregister"].Visible = false;
			contextMenuStrip.Items["PromoteNode"].Visible = false;
			contextMenuStrip.Items["DemoteNode"].Visible = false;
			contextMenuStrip.Items["FirmwareUpgrade"].Visible = false;

			string tag;
			// Hides any menu item, including ones the base class supplied, whose Tag string equals
			// "g3" ignoring case. The items created in this class have the Tag "prime" or no Tag,
			// so none of them match.
			foreach (ToolStripItem item in contextMenuStrip.Items)
			{
				tag = item.Tag as string;
				if ((tag != null) && (tag.Length > 0) && (tag.ToLower() == "g3"))
				{
					// Hide the stuff
					item.Visible = false;
				}
			}
		}

		private void toolStripMenuItem_Unregister_Click(object sender, EventArgs e)
		{
			TreeListMultiSelection selection = TreeListNodes.Selection;

			foreach (TreeListNode node in selection)
			{
				PRIME_NodeInfo pni = (PRIME_NodeInfo) node.Tag;
				UnregisterNode(pni);
			}
		}

		/// <summary>
		/// Creates seven columns: an image column followed by six text columns. The object arrays
		/// built in UpdateTree and DisplayNode have seven entries in this same order, so adding or
		/// moving a column means changing both arrays as well.
		/// </summary>
		protected override void CreateColumns()
		{
			int index = 0;

			// The first column will be an image
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "", 50);
			// These data are all sourced from the notification
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "EUI48", 100);
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "Serial Num", 100);
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "4-32 Add", 50);
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "LSID", 50);
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "LNID", 50);
			SetupColumn(TreeListNodes.Columns.Add(), index++, true, "SID", 50);
		}

		public override void RequestActiveNodes()
		{
		}

		protected override void AddRow(TLV data)
		{
		}

		protected override void AddRow(params string[] data)
		{
		}

		/// <summary>
		/// A switch row hides every node command. A terminal row shows Unregister, Promote Node and
		/// Firmware Upgrade. A null node, or a Tag that is neither a switch nor a terminal, leaves
		/// the menu as it was.
		/// </summary>
		protected override void FocusedNodeChanged(object sender,
			DevExpress.XtraTreeList.FocusedNodeChangedEventArgs e)
		{
			TreeListNode node = e.Node;
			if (node != null)
			{
				PRIME_NodeInfo pni = node.Tag as PRIME_NodeInfo;
				if (pni != null)
				{
					if (pni.IsSwitch)
					{
						// Hide the stuff
						contextMenuStrip.Items["DisplayTerminals"].Visible = false;
						contextMenuStrip.Items["Unregister"].Visible = false;
						contextMenuStrip.Items["PromoteNode"].Visible = false;
						contextMenuStrip.Items["DemoteNode"].Visible = false;
						contextMenuStrip.Items["FirmwareUpgrade"].Visible = false;
					}
					else if (pni.IsTerminal)
					{
						// Restore the stuff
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
		/// Walks every node with TreeListOperationFindNodeByEUI. If a match is found, it expands
		/// each ancestor so the row is visible and then adds it to the selection. If there is no
		/// match, nothing changes.
		/// </summary>
		public void SelectByEUI(byte[] euiAddress)
		{
			TreeListOperationFindNodeByEUI findNode = new TreeListOperationFindNodeByEUI(euiAddress);

			// Go through all the nodes
			this.TreeListNodes.NodesIterator.DoOperation(findNode);
			TreeListNode node2Select = findNode._FoundNode;
			if (node2Select != null)
			{
				// Expand all the parents
				TreeListNode parent = node2Select.ParentNode;

				while (parent != null)
				{
					parent.Expanded = true;
					parent = parent.ParentNode;
				}

				node2Select.Selected = true;
			}
		}

		public override void UpdateTree(Common.BaseMessage message)
		{
			// Messages may arrive off the UI thread, so the call is reposted through BeginInvoke
			// and runs again on the control's thread without blocking the caller.
			if (this.InvokeRequired)
			{
				UpdateTreeDelegate d = new UpdateTreeDelegate(UpdateTree);
				this.BeginInvoke(d, new object[] {message});
			}
			else
			{
				// The message must be a PRIME_ReceiveSwitchTerminalList, because nodeList is used
				// without a null check.
				PRIME_ReceiveSwitchTerminalList nodeList = message as PRIME_ReceiveSwitchTerminalList;
				bool nodeFound = false;
				List<PRIME_TerminalInfo> terminalList = nodeList.GetNodeList();

				_LSID = _SwitchNodeInfo.Get_UInt16(TLV_Id.LSID);

				// Go through all the received nodes
				foreach (PRIME_TerminalInfo entry in terminalList)
				{
					PRIME_TerminalInfo info = entry;

					ushort sid = info.Get_UInt16(TLV_Id.SID);

					if (sid == _LSID)
					{
						nodeFound = true;
						break;
					}
				}
				if (nodeFound)
				{
					// Store the nodes that were selected
					TreeListMultiSelection selectedNodes = TreeListNodes.Selection;
					List<PRIME_NodeInfo> priorSelections = new List<PRIME_NodeInfo>(selectedNodes.Count);
					foreach (TreeListNode priorNode in selectedNodes)
					{
						PRIME_NodeInfo pni = (PRIME_NodeInfo) priorNode.Tag;
						priorSelections.Add(pni);
					}

					// Now need to use the illusive "BeginUpdate()/EndUpdate()" pair
					TreeListNodes.BeginUnboundLoad();

					// Wipe out my child node
					if (_SwitchNode != null)
						_SwitchNode.TreeList.ClearNodes();

					string s = _SwitchNodeInfo[TLV_Id.EUI];
					// A missing or empty EUI is shown as six zero pairs. Otherwise the first two
					// characters are dropped and spaces become colons, so "XX12 34 56" becomes
					// "12:34:56". A non-empty value therefore needs at least two characters.
					if ((s == null) || (s.Length == 0))
						s = "00:00:00:00:00:00";
					else
						s = _SwitchNodeInfo[TLV_Id.EUI].Remove(0, 2).Trim().Replace(" ", ":");

					// Numeric fields are shown as four hex digits, so a value of 26 appears as
					// "0x001A".
					object[] data = new object[] {
						"",
						s,
						_SwitchNodeInfo[TLV_Id.Serial_Number],
						string.Format("0x{0:X4}", _SwitchNodeInfo.Get_UInt16(TLV_Id.Device_61334_4_32_Address)),
						string.Format("0x{0:X4}", _SwitchNodeInfo.Get_UInt16(TLV_Id.LSID)),
						string.Format("0x{0:X4}", _SwitchNodeInfo.Get_UInt16(TLV_Id.LNID)),
						string.Format("0x{0:X4}", _SwitchNodeInfo.Get_UInt16(TLV_Id.SID))
					};
					// Create a child node
					_SwitchNode = TreeListNodes.AppendNode(data, _ParentNode);

					// Image index 1 marks the switch row, and DisplayNode uses index 2 for
					// terminal rows.
					_SwitchNode.ImageIndex = 1;
					_SwitchNode.SelectImageIndex = 1;
					_SwitchNode.StateImageIndex = 1;

					_SwitchNode.Tag = _SwitchNodeInfo;

					_SwitchNodeInfo.NodeDisplayed = true;

					// Now add all of the information that should follow
					foreach (PRIME_TerminalInfo entry in terminalList)
					{
						PRIME_TerminalInfo info = entry;

						ushort sid = info.Get_UInt16(TLV_Id.SID);

						// Only terminals whose SID equals this switch's LSID are appended under
						// the switch row. Every other entry in the list is skipped.
						if (sid == _LSID)
						{
							DisplayNode(info);
						}
					}

					// reselect the previously selected nodes
					foreach (PRIME_NodeInfo pni in priorSelections)
					{
						// Any saved node whose EUI is null cannot be found again and stays
						// unselected.
						byte[] eui = (byte[]) pni.GetValue(TLV_Id.EUI);
						if (eui != null)
							SelectByEUI(eui);
					}

					// This closes the BeginUnboundLoad above. Both calls sit on the same path, so
					// every rebuild opens and closes the batch once.
					TreeListNodes.EndUnboundLoad();

					// Expand the nodes
					TreeListNodes.ExpandAll();
				}
			}
		}

		/// <summary>
		/// Builds the same seven-column row as the switch row but from the terminal's fields, and
		/// appends it under _SwitchNode with image 2. The terminal info is kept in Tag for the menu
		/// handlers. NodeDisplayed is set before the row is appended, and its value is what gets
		/// returned.
		/// </summary>
		protected bool DisplayNode(PRIME_TerminalInfo node)
		{
			string s = node[TLV_Id.EUI];
			if ((s == null) || (s.Length == 0))
				s = "00:00:00:00:00:00";
			else
				s = node[TLV_Id.EUI].Remove(0, 2).Trim().Replace(" ", ":");

			object[] data = new object[] {
				"",
				s,
				node[TLV_Id.Serial_Number],
				string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.Device_61334_4_32_Address)),
				string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LSID)),
				string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.LNID)),
				string.Format("0x{0:X4}", node.Get_UInt16(TLV_Id.SID))
			};

			node.NodeDisplayed = true;

			TreeListNode myNode = TreeListNodes.AppendNode(data, _SwitchNode);

			myNode.ImageIndex = 2;
			myNode.SelectImageIndex = 2;
			myNode.StateImageIndex = 2;

			myNode.Tag = node;

			return node.NodeDisplayed;
		}

		// This node has been double clicked
		protected override void HandleDoubleClick(TreeListNode node)
		{
			// This reads the LSID and SID column values of the given node.
			string s = node.GetValue("LSID") as string;
			string u = node.GetValue("SID") as string;
		}

		/// <summary>
		/// Only queues a request for this switch's terminal list, using the current _LSID. The
		/// display is changed by UpdateTree, not here.
		/// </summary>
		protected override void RefreshData()
		{
			PRIME_RequestSwitchTerminalList info = new PRIME_RequestSwitchTerminalList();

			info.LSID = _LSID;

			CalraVan_Form._SendQueue.QueueMessage(info);
		}

		protected override void RetrieveStatistics(NodeInformation ni)
		{
			PRIME_NodeInfo info = ni as PRIME_NodeInfo;
		}

		protected void StartFirmwareUpgrade(TreeList treeList)
		{
			// Exactly one selected node is required. Zero or several selected nodes show a stop
			// message and send nothing.
			if (treeList.Selection.Count != 1)
			{
				MessageBox.Show(this, "Only one node may be upgraded at a time",
					"Select only one for upgrade", MessageBoxButtons.OK,
					MessageBoxIcon.Stop);
				return;
			}
			TreeListNode node = treeList.Selection[0];
			PRIME_NodeInfo ni = (PRIME_NodeInfo) node.Tag;
			PRIME_FirmwareFlash info = new PRIME_FirmwareFlash();
			// Cancelling the dialog sends nothing. On OK, the node's EUI and the dialog's PageSize
			// and Filename go into one unicast upgrade message.
			DialogResult result = info.ShowDialog(this);

			if (result == DialogResult.OK)
			{
				PRIME_NodeInfo pni = node.Tag as PRIME_NodeInfo;
				PRIME_StartUnicastFirmwareUpgrade PRIME_UnicastFirmwareUpgrade = new PRIME_StartUnicastFirmwareUpgrade();
				PRIME_UnicastFirmwareUpgrade.EUI = pni.GetValue(TLV_Id.EUI);
				PRIME_UnicastFirmwareUpgrade.PageSize = info.PageSize;
				PRIME_UnicastFirmwareUpgrade.Filename = info.Filename;
				CalraVan_Form._SendQueue.QueueMessage(PRIME_UnicastFirmwareUpgrade);
			}
		}

		protected void CancelFirmwareUpgrade(NodeInformation ni)
		{
			PRIME_NodeInfo info = ni as PRIME_NodeInfo;
			// The cancel message is queued with no field set from the selected node.
			PRIME_CancelFirmwareUpgrade message = new PRIME_CancelFirmwareUpgrade();

			CalraVan_Form._SendQueue.QueueMessage(message);
		}

		/// <summary>
		/// ni must be a PRIME_NodeInfo, since the as-cast result is used without a null check. The
		/// LNID and SID read from it are what the message carries.
		/// </summary>
		protected void DemoteNode(NodeInformation ni)
		{
			PRIME_NodeInfo info = ni as PRIME_NodeInfo;
			PRIME_DemoteSwitch message = new PRIME_DemoteSwitch();

			ushort lnid = info.Get_UInt16(TLV_Id.LNID);
			ushort sid = info.Get_UInt16(TLV_Id.SID);

			message.LNID = lnid;
			message.SID = sid;
			
			CalraVan_Form._SendQueue.QueueMessage(message);
		}

		/// <summary>
		/// Follows the same pattern as DemoteNode: LNID and SID are copied from the node into a
		/// PRIME_PromoteTerminal message, which is then queued.
		/// </summary>
		protected void PromoteNode(NodeInformation ni)
		{
			PRIME_NodeInfo info = ni as PRIME_NodeInfo;
			PRIME_PromoteTerminal message = new PRIME_PromoteTerminal();

			ushort lnid = info.Get_UInt16(TLV_Id.LNID);
			ushort sid = info.Get_UInt16(TLV_Id.SID);

			message.LNID = lnid;
			message.SID = sid;
			
			CalraVan_Form._SendQueue.QueueMessage(message);
		}

		/// <summary>
		/// Follows the same pattern again: the node's LNID and SID go into a PRIME_UnregisterNode
		/// message on the shared send queue. This is called once per selected node.
		/// </summary>
		protected void UnregisterNode(NodeInformation ni)
		{
			PRIME_NodeInfo info = ni as PRIME_NodeInfo;
			PRIME_UnregisterNode message = new PRIME_UnregisterNode();

			ushort lnid = info.Get_UInt16(TLV_Id.LNID);
			ushort sid = info.Get_UInt16(TLV_Id.SID);

			message.LNID = lnid;
			message.SID = sid;

			CalraVan_Form._SendQueue.QueueMessage(message);
		}
	}
}
