/*
 * Shows network nodes in a DevExpress tree list and lets the user send requests about selected
 * nodes from a context menu. TreeListControl is a base user control that builds the tree, its
 * refresh menu and thread marshaling, and exposes empty virtual hooks (columns, refresh, double
 * click, focus change, tree update) for a subclass to fill. G3_TreeList fills them. A refresh
 * queues an active-node-list request on CalraVan_Form._SendQueue, and the list message passed to
 * UpdateTree is drawn as one base row carrying summed counters, with the other nodes listed under
 * it. Route, detach and path requests run on background threads that queue a message and block on
 * CalraVan_Form._ReadQueue for replies, while UpdateTree and the path dialog are moved back to the
 * control's thread with BeginInvoke.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using ApplicationSuiteLibrary;
using PLC_Message_Library;


namespace CalraVan
{
    public partial class TreeListControl : System.Windows.Forms.UserControl
    {
        #region Members
        /// <summary>
        /// Parent under which G3_TreeList appends its top row (the base node or the path target);
        /// it stays null unless a caller sets it.
        /// </summary>
        public TreeListNode _ParentNode = null;
        private DevExpress.XtraTreeList.TreeList treeList_Nodes;
        private DevExpress.Utils.ImageCollection imageCollection;
        private ToolStripMenuItem toolStripMenuItem_RefreshData;
        private ToolStripMenuItem toolStripMenuItem_ChangeRefreshRate;
        protected ContextMenuStrip contextMenuStrip;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Exposes the inner DevExpress tree, the same object as treeList_Nodes, so subclasses and
        /// callers can add columns and nodes and iterate over it.
        /// </summary>
        public DevExpress.XtraTreeList.TreeList TreeListNodes
        {
            get { return treeList_Nodes; }
        }

        private delegate void FocusNodeChangedDelegate(object sender, FocusedNodeChangedEventArgs e);
        protected delegate void UpdateTreeWithListDelegate(List<Messages.NodeInformation> message);
        /// <summary>
        /// Matches UpdateTree(Common.BaseMessage) so G3_TreeList can re-post that call onto the
        /// control's thread.
        /// </summary>
        protected delegate void UpdateTreeDelegate(Common.BaseMessage message);
        #endregion
        #region Constructor
        /// <summary>
        /// CreateColumns is virtual and is called here, before the subclass constructor body runs,
        /// so an override can rely only on the base's designer-built members and the subclass's
        /// field initializers, not on anything its own constructor sets up.
        /// </summary>
        public TreeListControl()
        {
            InitializeComponent();
            treeList_Nodes.TreeLineStyle = LineStyle.None;
            treeList_Nodes.Nodes.Clear();
            this.Dock = DockStyle.Fill;

            // BeginUpdate and EndUpdate wrap column creation so the tree redraws once, after all
            // columns are added, rather than after each one.
            TreeListNodes.BeginUpdate();

            CreateColumns();

            TreeListNodes.EndUpdate();
            // The handler is attached only after the columns exist, and focus changes raised on
            // any thread end up in the FocusedNodeChanged hook on the control's thread.
            TreeListNodes.FocusedNodeChanged += new FocusedNodeChangedEventHandler(TreeListNodes_FocusedNodeChanged);
        }
        #endregion
        /// <summary>
        /// Hook for adding columns through SetupColumn; the base adds none.
        /// </summary>
        protected virtual void CreateColumns()
        {
        }
        protected virtual void AddRow(Common.TLV data)
        {
        }
        protected virtual void AddRow(params string[] data)
        {
        }
        /// <summary>
        /// Hook that turns a received message into tree rows; the base ignores every message.
        /// </summary>
        public virtual void UpdateTree(Common.BaseMessage message)
        {
        }

        public virtual void RequestActiveNodes()
        {
        }
        /// <summary>
        /// Called only when a double click lands on a node; the base does nothing.
        /// </summary>
        protected virtual void HandleDoubleClick(TreeListNode node)
        {
        }
        

        /// <summary>
        /// Hook behind the "Refresh Data" menu item; does nothing in the base.
        /// </summary>
        protected virtual void RefreshData()
        {
            
        }
        protected virtual void RetrieveStatistics(Messages.NodeInformation ni)
        {
        }
        protected virtual void FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
        }

        #region UpdateTree(List<Messages.NodeInformation> ni)
        public virtual void UpdateTree(List<Messages.NodeInformation> ni)
        
        {
        }
        #endregion
        #region TreeListNodes_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        /// <summary>
        /// When raised off the UI thread, the handler re-posts itself with BeginInvoke, which
        /// returns at once, so the hook later runs on the control's thread with the same sender and
        /// arguments; on the UI thread the hook runs directly.
        /// </summary>
        private void TreeListNodes_FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new FocusNodeChangedDelegate(TreeListNodes_FocusedNodeChanged), new object[] { sender, e });
            }
            else
            {
                FocusedNodeChanged(sender, e);
            }
        }
        #endregion
        #region SetupColumn(TreeListColumn col, int index, bool visible, string name, int width)
        /// <summary>
        /// Sets up one column as read-only, sortable and unable to take focus. With a non-empty
        /// name, the caption is the name and both Name and FieldName become its upper-cased form
        /// with spaces turned into underscores, so "Short Address" gives "SHORT_ADDRESS"; a null or
        /// empty name leaves those three properties as the tree created them.
        /// </summary>
        protected void SetupColumn(TreeListColumn col, int index, bool visible, string name, int width)
        {
            col.VisibleIndex = index;
            col.Width = width;
            if (((name != null) && (name.Length > 0)))
            {
                col.Caption = name;
                col.Name = name.Replace(" ", "_").ToUpper();
                col.FieldName = col.Name;
            }
            col.Visible = visible;
            col.OptionsColumn.ReadOnly = true;
            col.OptionsColumn.AllowEdit = false;
            col.OptionsColumn.AllowSort = true;
            col.OptionsColumn.AllowMove = false;
            col.OptionsColumn.AllowFocus = false;
            col.OptionsColumn.ShowInCustomizationForm = false;
            // A visible column can't be moved or shown in the customization form, but a hidden
            // column can, so a user can drag it into view from that form.
            if (!visible)
            {
                col.OptionsColumn.AllowMoveToCustomizationForm = true;
                col.OptionsColumn.AllowMove = true;
                col.OptionsColumn.ShowInCustomizationForm = true;
            }
        }
        #endregion
        private void toolStripMenuItem_RefreshData_Click(object sender, EventArgs e)
        {
            RefreshData();
        }
        /// <summary>
        /// Opens the refresh rate dialog modally over this control; nothing changes unless the
        /// dialog closes with OK.
        /// </summary>
        private void ToolStripMenuItem_ChangeRefreshRate_Click(object sender, EventArgs e)
        {
            EnterRefreshRate edit = new EnterRefreshRate();
            DialogResult dlgRc = edit.ShowDialog(this);
            if (dlgRc == DialogResult.OK)
            {
                // Only a positive rate is written to the user settings and saved, but
                // CalraVan_Form.RefreshRateSeconds below takes the dialog value either way.
                if (edit.RefreshRate > 0)
                {
                    Properties.Settings.Default.RefreshRate_Sec = edit.RefreshRate;
                    Properties.Settings.Default.Save();
                }
                // Current or updated rate
                CalraVan_Form.RefreshRateSeconds = edit.RefreshRate;
            }
        }

        private void treeList_Nodes_DoubleClick(object sender, EventArgs e)
        {
            TreeList tl = sender as TreeList;
            // MousePosition is in screen coordinates, so it is converted to the tree's client
            // coordinates before the hit test; a double click on a header or an empty area finds
            // no node and is ignored.
            TreeListHitInfo hi = tl.CalcHitInfo(tl.PointToClient(Control.MousePosition));
            if (hi.Node != null)
            {
                TreeListNode tln = hi.Node;
                this.HandleDoubleClick(tln);
            }
        }

        #region Dispose(bool disposing)
        /// <summary>
        /// Disposes the designer container, which owns the context menu and the image collection,
        /// then the base control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region InitializeComponent()
        /// <summary>
        /// Designer-built layout. The tree fills the control, uses contextMenuStrip as its
        /// right-click menu, and takes node icons from imageCollection, whose 32x32 images load
        /// from the resource stream; the ImageIndex and SelectImageIndex values that G3_TreeList
        /// sets point into this collection.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeListControl));
            this.treeList_Nodes = new DevExpress.XtraTreeList.TreeList();
            this.contextMenuStrip = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.toolStripMenuItem_RefreshData = new System.Windows.Forms.ToolStripMenuItem();
            this.toolStripMenuItem_ChangeRefreshRate = new System.Windows.Forms.ToolStripMenuItem();
            this.imageCollection = new DevExpress.Utils.ImageCollection(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Nodes)).BeginInit();
            this.contextMenuStrip.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).BeginInit();
            this.SuspendLayout();
            // 
            // treeList_Nodes
            // 
            this.treeList_Nodes.ContextMenuStrip = this.contextMenuStrip;
            this.treeList_Nodes.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeList_Nodes.Location = new System.Drawing.Point(0, 0);
            this.treeList_Nodes.LookAndFeel.SkinName = "Caramel";
            this.treeList_Nodes.LookAndFeel.UseDefaultLookAndFeel = false;
            this.treeList_Nodes.Name = "treeList_Nodes";
            this.treeList_Nodes.SelectImageList = this.imageCollection;
            this.treeList_Nodes.Size = new System.Drawing.Size(736, 485);
            this.treeList_Nodes.TabIndex = 0;
            this.treeList_Nodes.DoubleClick += new System.EventHandler(this.treeList_Nodes_DoubleClick);
            // 
            // contextMenuStrip
            // 
            this.contextMenuStrip.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
                                        this.toolStripMenuItem_RefreshData,
                                        this.toolStripMenuItem_ChangeRefreshRate});
            this.contextMenuStrip.Name = "contextMenuStrip";
            this.contextMenuStrip.Size = new System.Drawing.Size(179, 290);
            // 
            // toolStripMenuItem_RefreshData
            // 
            this.toolStripMenuItem_RefreshData.Name = "toolStripMenuItem_RefreshData";
            this.toolStripMenuItem_RefreshData.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuItem_RefreshData.Text = "Refresh Data";
            this.toolStripMenuItem_RefreshData.Click += new System.EventHandler(this.toolStripMenuItem_RefreshData_Click);
            // 
            // toolStripMenuItem_ChangeRefreshRate
            // 
            this.toolStripMenuItem_ChangeRefreshRate.Name = "toolStripMenuItem_ChangeRefreshRate";
            this.toolStripMenuItem_ChangeRefreshRate.Size = new System.Drawing.Size(178, 22);
            this.toolStripMenuItem_ChangeRefreshRate.Text = "Change Refresh Rate";
            this.toolStripMenuItem_ChangeRefreshRate.Click += new System.EventHandler(this.ToolStripMenuItem_ChangeRefreshRate_Click);
            // 
            // imageCollection
            // 
            this.imageCollection.ImageSize = new System.Drawing.Size(32, 32);
            this.imageCollection.ImageStream = ((DevExpress.Utils.ImageCollectionStreamer)(resources.GetObject("imageCollection.ImageStream")));
            this.imageCollection.Images.SetKeyName(0, "hdr_ti_logo.jpg");
            this.imageCollection.Images.SetKeyName(1, "best_secure.jpg");
            this.imageCollection.Images.SetKeyName(2, "safe_easy_faster.jpg");
            this.imageCollection.Images.SetKeyName(3, "ccs-small.jpg");
            // 
            // TreeListControl
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.treeList_Nodes);
            this.Name = "TreeListControl";
            this.Size = new System.Drawing.Size(736, 485);
            ((System.ComponentModel.ISupportInitialize)(this.treeList_Nodes)).EndInit();
            this.contextMenuStrip.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.imageCollection)).EndInit();
            this.ResumeLayout(false);
        }
        #endregion
    }

    /// <summary>
    /// Fills the base hooks for node-information messages: eleven columns, a refresh that requests
    /// the active node list, and three more menu items that act on every selected node.
    /// </summary>
    public class G3_TreeList : TreeListControl
    {
        #region Members
        /// <summary>
        /// Top row that node rows are appended under. UpdateTree sets it to the base node's row and
        /// ShowPath to the path target's row, and UpdateTree also uses it to reach and clear the
        /// tree before a reload.
        /// </summary>
        private TreeListNode _BaseNode = null;
        /// <summary>
        /// List this one was opened from; ShowPath follows this chain to the first list with no
        /// parent and searches that list's nodes.
        /// </summary>
        private G3_TreeList _ParentList = null;
        private ToolStripMenuItem requestRouteToolStripMenuItem;
        private ToolStripMenuItem pathRequestToolStripMenuItem;
        private ToolStripMenuItem detachToolStripMenuItem;
        /// <summary>
        /// True while one path request is in progress; it is checked and claimed under
        /// _PathRequestLock and cleared in SendPathRequest's finally block.
        /// </summary>
        private bool _PathRequestActive = false;
        private readonly object _PathRequestLock = new object();
        private System.ComponentModel.IContainer components = null;
        #endregion
        #region Constructor
        /// <summary>
        /// InitializeComponent here only names and sizes the control, since the base constructor
        /// has already built the tree and its columns. The three items are appended after the
        /// base's two, so the menu reads Refresh Data, Change Refresh Rate, and then these three.
        /// </summary>
        public G3_TreeList()
        {
            InitializeComponent();

            requestRouteToolStripMenuItem = new ToolStripMenuItem();
            pathRequestToolStripMenuItem = new ToolStripMenuItem();
            this.detachToolStripMenuItem = new ToolStripMenuItem();

            this.requestRouteToolStripMenuItem.Name = "requestRouteToolStripMenuItem";
            this.requestRouteToolStripMenuItem.Text = "Request Route";
            this.requestRouteToolStripMenuItem.Click += new System.EventHandler(requestRouteToolStripMenuItem_Click);

            this.pathRequestToolStripMenuItem.Name = "pathRequestToolStripMenuItem";
            this.pathRequestToolStripMenuItem.Text = "PathArray Request";
            this.pathRequestToolStripMenuItem.Click += new System.EventHandler(pathRequestToolStripMenuItem_Click);

            this.detachToolStripMenuItem.Name = "detachNodeToolStripMenuItem";
            this.detachToolStripMenuItem.Text = "Detach Service Node";
            this.detachToolStripMenuItem.Click += new System.EventHandler(detachToolStripMenuItem_Click);

            this.contextMenuStrip.Items.Add(this.requestRouteToolStripMenuItem);
            this.contextMenuStrip.Items.Add(this.pathRequestToolStripMenuItem);
            this.contextMenuStrip.Items.Add(this.detachToolStripMenuItem);
        }
        #endregion
        /// <summary>
        /// Requesting active nodes does the same as a manual refresh: one list request is queued,
        /// and UpdateTree draws the answer.
        /// </summary>
        public override void RequestActiveNodes()
        {
            RefreshData();
        }

        #region CreateColumns()
        /// <summary>
        /// Eleven columns in a fixed order that matches the value arrays in UpdateTree, DisplayNode
        /// and ShowPath, because unbound rows map values to columns by position; adding or moving a
        /// column means changing all three arrays. The first column has an empty name, so
        /// SetupColumn leaves its caption and names unset.
        /// </summary>
        protected override void CreateColumns()
        {
            SetupColumn(TreeListNodes.Columns.Add(), 0, true, "", 90);
            SetupColumn(TreeListNodes.Columns.Add(), 1, true, "Short Address", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 2, true, "Extended Address", 120);
            SetupColumn(TreeListNodes.Columns.Add(), 3, true, "Total Attaches", 100);
            SetupColumn(TreeListNodes.Columns.Add(), 4, true, "Successfull Attaches", 100);
            SetupColumn(TreeListNodes.Columns.Add(), 5, true, "Total Detaches", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 6, true, "Successfull Detaches", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 7, true, "Packets Sent", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 8, true, "Packets Received", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 9, true, "Bytes Sent", 60);
            SetupColumn(TreeListNodes.Columns.Add(), 10, true, "Bytes Recevied", 60);
        }
        #endregion
        #region SendRouteRequest(TreeListNode tln)
        /// <summary>
        /// Runs on a worker thread. Only a node whose Tag holds node information gets a request,
        /// addressed by that node's short address. The thread then blocks for a reply with the
        /// request's Id, using a timeout value of 1000; a timeout is caught and dropped, so nothing
        /// is shown either way.
        /// </summary>
        private void SendRouteRequest(TreeListNode tln)
        {
            Messages.G3_DC_RouteRequest rrequest = new Messages.G3_DC_RouteRequest();
            Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
            if (ni != null)
            {
                rrequest.ShortAddress = ni.Get_UInt16(Messages.TLV_Id.Short_Address);
                try
                {
                    CalraVan_Form._SendQueue.QueueMessage(rrequest);
                    Message.WaitFor(rrequest.Id, Messages.MessageDirection.DC_To_Client, CalraVan_Form._ReadQueue, 1000);
                }
                catch (ApplicationSuiteLibrary.MessageTimeOutException e)
                {
                }
            }
        }
        #endregion
        #region SendDetachRequest(TreeListNode tln)
        /// <summary>
        /// Same shape as SendRouteRequest, but it sends a detach request and waits with a timeout
        /// value of 120000, a hundred and twenty times the route request's wait.
        /// </summary>
        private void SendDetachRequest(TreeListNode tln)
        {
            Messages.G3_DC_DetachRequest request = new Messages.G3_DC_DetachRequest();
            Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
            if (ni != null)
            {
                request.ShortAddress = ni.Get_UInt16(Messages.TLV_Id.Short_Address);
                try
                {
                    CalraVan_Form._SendQueue.QueueMessage(request);
                    Message.WaitFor(request.Id, Messages.MessageDirection.DC_To_Client, CalraVan_Form._ReadQueue, 120000);
                }
                catch (ApplicationSuiteLibrary.MessageTimeOutException e)
                {
                }
            }
        }
        #endregion
        #region SendPathRequest(TreeListNode tln)
        /// <summary>
        /// Path requests for several selected nodes run one after another. A waiting thread checks
        /// the flag once a second, and the finally block clears it whether the reply came, timed
        /// out or failed, so the next thread can go on.
        /// </summary>
        private void SendPathRequest(TreeListNode tln)
        {
            // The wait and the claim are one step under the lock, so only one thread at a time
            // sends a path request and reads the shared queue for its replies.
            lock (_PathRequestLock)
            {
                while (_PathRequestActive)
                {
                    Thread.Sleep(1000);
                }
                // begin processing messages
                _PathRequestActive = true;
            }
            try
            {
                // The short address is read straight from tln.Tag as node information, so the Tag
                // must hold a G3_DC_NodeInfo here.
                Messages.G3_DC_PathRequest prequest = new Messages.G3_DC_PathRequest();
                Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
                prequest.ShortAddress = ni.Get_UInt16(Messages.TLV_Id.Short_Address);
                CalraVan_Form._SendQueue.QueueMessage(prequest);
                // wait for acknowledge
                Message.WaitFor(prequest.Id, Messages.MessageDirection.DC_To_Client, CalraVan_Form._ReadQueue);

                // wait for response
                iBaseMessage result = Message.WaitFor(117, Messages.MessageDirection.DC_To_Client, CalraVan_Form._ReadQueue, 21000);
                // The second reply is cast to a path discovery result, whose HopCount and
                // PathArray are what ShowPath walks.
                Messages.G3_DC_PathDiscoveryResult presult = result as Messages.G3_DC_PathDiscoveryResult;
                UInt16 hopCount = presult.HopCount;
                UInt16 hop1 = presult.PathArray[0];

                // The dialog is made and shown on the tree's own thread (under Mono, windows
                // drawn from several threads crash X11), without waiting, so this worker can
                // return and clear the flag while the dialog stays open.
                BeginInvoke(new MethodInvoker(delegate
                {
                    new CalraVan.G3_Dialogs.G3_PathDisplay(this, presult).Show(this);
                }));
            }
            catch (ApplicationSuiteLibrary.MessageTimeOutException e)
            {
                // Only a timeout in either wait reaches this message box. It is shown from the
                // worker thread and blocks it, so the flag stays set, and other path requests keep
                // waiting, until the user closes the box.
                System.Windows.Forms.MessageBox.Show("PathArray Request Timed out, no path available", "PathArray Request Timeout", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            finally
            {
                _PathRequestActive = false;
            }
        }
        #endregion

        /// <summary>
        /// Starts one background thread per selected node, so each request waits for its own reply
        /// without freezing the UI, and background threads don't keep the process alive on exit.
        /// With nothing selected, no thread starts.
        /// </summary>
        private void requestRouteToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selectedNodes = TreeListNodes.Selection;
            ThreadStart start = null;
            foreach (TreeListNode tln in selectedNodes)
            {
                start =
                    delegate { SendRouteRequest(tln); };

                Thread t = new Thread(start);
                t.Name = "Sending Route Request";
                t.IsBackground = true;
                t.Start();
            }
        }

        #region pathRequestToolStripMenuItem_Click
        /// <summary>
        /// Same pattern for path requests. The threads start together, but SendPathRequest lets
        /// only one at a time send and read the shared queue, so each reply goes to the dialog for
        /// its own request.
        /// </summary>
        private void pathRequestToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selectedNodes = TreeListNodes.Selection;
            ThreadStart start = null;
            foreach (TreeListNode tln in selectedNodes)
            {
                start =
                    delegate{SendPathRequest(tln);};

                Thread t = new Thread(start);
                t.Name = string.Format("Sending PathArray Request");
                t.IsBackground = true;
                t.Start();
            }
        }
        #endregion

        #region detachToolStripMenuItem_Click
        /// <summary>
        /// Same pattern for detach requests, which run at the same time with no flag between them.
        /// </summary>
        private void detachToolStripMenuItem_Click(object sender, EventArgs e)
        {
            TreeListMultiSelection selectedNodes = TreeListNodes.Selection;
            ThreadStart start = null;
            foreach (TreeListNode tln in selectedNodes)
            {
                start =
                    delegate { SendDetachRequest(tln); };

                Thread t = new Thread(start);
                t.Name = string.Format("Sending Detach Request");
                t.IsBackground = true;
                t.Start();
            }
        }
        #endregion

        #region FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        protected override void FocusedNodeChanged(object sender, FocusedNodeChangedEventArgs e)
        {
            TreeListNode tln = e.Node;
            if (tln != null)
            {
                Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
                if (ni != null)
                {
                }
            }
        }
        #endregion
        #region HandleDoubleClick(TreeListNode node)
        /// <summary>
        /// A double click on a node sends path requests for the whole current selection; the node
        /// argument itself is not passed on.
        /// </summary>
        protected override void HandleDoubleClick(TreeListNode node)
        {
            pathRequestToolStripMenuItem_Click(null, null);
        }
        #endregion
        #region RefreshData()
        /// <summary>
        /// Only queues the request and returns; the list comes back as a message that UpdateTree
        /// turns into rows.
        /// </summary>
        protected override void RefreshData()
        {
            CalraVan_Form._SendQueue.QueueMessage(new Messages.G3_DC_RequestActiveNodeList());
        }
        #endregion
        #region ShowPath(G3_TreeList parentList, Messages.G3_DC_PathDiscoveryResult path)
        /// <summary>
        /// Fills this list with one path: the target node's row first, then one child row per hop.
        /// Node details come from the root list, reached by following _ParentList until it is null,
        /// so a path opened from another path view still finds its nodes in the first tree.
        /// </summary>
        public void ShowPath(G3_TreeList parentList, CalraVan.Messages.G3_DC_PathDiscoveryResult path)
        {
            _ParentList = parentList;
            G3_TreeList rootList = _ParentList;
            while (true)
            {
                if (rootList._ParentList == null)
                {
                    break;
                }
                rootList = rootList._ParentList;
            }

            DevExpress.XtraTreeList.Nodes.TreeListNodes nodes = rootList.TreeListNodes.Nodes;
            // The finder runs over every node of the root tree and leaves its match in FoundNode,
            // which stays null when no node has the address.
            TreeListOperationFindNodeShortAddress finder = new TreeListOperationFindNodeShortAddress(path.ShortAddress);
            rootList.TreeListNodes.NodesIterator.DoOperation(finder);
            TreeListNode tln = finder.FoundNode;
            if (tln != null)
            {
                Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
                object[] nodeValues = new object[] {
                                "",
                                ni[Messages.TLV_Id.Short_Address],
                                ni[Messages.TLV_Id.Extended_Address].Remove(0,2).Trim().Replace(" ",":"),
                                ni.ConvertToDecimal(Messages.TLV_Id.Total_Attaches),
                                ni.ConvertToDecimal(Messages.TLV_Id.Successfull_Attaches),
                                ni.ConvertToDecimal(Messages.TLV_Id.Total_Detaches),
                                ni.ConvertToDecimal(Messages.TLV_Id.Successfull_Detaches),
                                ni.ConvertToDecimal(Messages.TLV_Id.Packets_Sent),
                                ni.ConvertToDecimal(Messages.TLV_Id.Packets_Received),
                                ni.ConvertToDecimal(Messages.TLV_Id.Bytes_Sent),
                                ni.ConvertToDecimal(Messages.TLV_Id.Bytes_Received)
                            };
                // The target becomes _BaseNode so that DisplayNode hangs the hops under it; its
                // icon indices 2, 1 and 0 differ from the base row UpdateTree draws.
                _BaseNode = TreeListNodes.AppendNode(nodeValues, _ParentNode);
                _BaseNode.ImageIndex = 2;
                _BaseNode.SelectImageIndex = 1;
                _BaseNode.StateImageIndex = 0;
                _BaseNode.Tag = ni;
            }

            // Visits PathArray[0] through PathArray[HopCount-1]. With HopCount 3, the hops at
            // indices 0, 1 and 2 are looked up in that order and appended as siblings under the
            // target row. FoundNode is reset before each search so that a match left from the last
            // search is not taken for this hop.
            for( int i=0; i<path.HopCount; i++)
            {
                UInt16 addr = path.PathArray[i];
                finder.ShortAddress = addr;
                finder.FoundNode = null;
                rootList.TreeListNodes.NodesIterator.DoOperation(finder);
                tln = finder.FoundNode;
                if (tln != null)
                {
                    Messages.G3_DC_NodeInfo ni = tln.Tag as CalraVan.Messages.G3_DC_NodeInfo;
                    // DisplayNode adds no row for base nodes, so a hop that is the base node does
                    // not appear.
                    DisplayNode(ni);
                }
                
            }
            TreeListNodes.ExpandAll();
        }
        #endregion
        #region UpdateTree(Common.BaseMessage message)
        /// <summary>
        /// Any thread may call this; off the UI thread the call is re-posted with BeginInvoke and
        /// returns at once. Messages other than an active node list are ignored. A list is drawn in
        /// three passes inside one unbound load: sum the counters of all non-base nodes, add the
        /// first base node with those sums, then add each non-base node under it.
        /// </summary>
        public override void UpdateTree(Common.BaseMessage message)
        {
            if (InvokeRequired)
            {
                UpdateTreeDelegate updatedelegate = new UpdateTreeDelegate(UpdateTree);
                this.BeginInvoke(updatedelegate, new object[] { message } );
            }
            else
            {
                Messages.G3_DC_ReceiveActiveNodeList nodeList = message as Messages.G3_DC_ReceiveActiveNodeList;
                if (nodeList != null)
                {
                    TreeListNodes.BeginUnboundLoad();

                    // _BaseNode is non-null only after an earlier load or a ShowPath call. Its
                    // TreeList is this tree, so the whole tree is cleared, not just the base row's
                    // children.
                    if (_BaseNode != null)
                    {
                        _BaseNode.TreeList.ClearNodes();
                    }

                    List<Messages.G3_DC_NodeInfo> nodes = nodeList.GetNodeList();

                    // All eight counters start at zero, so the base row has a value in each column
                    // even if no non-base node carries that counter. For example, two nodes with
                    // Packets_Sent "0A" and "14" give 10 + 20, shown as "30".
                    Dictionary<Messages.TLV_Id, UInt32> sum = new Dictionary<Messages.TLV_Id, UInt32>();
                    sum[Messages.TLV_Id.Total_Attaches] = 0;
                    sum[Messages.TLV_Id.Successfull_Attaches] = 0;
                    sum[Messages.TLV_Id.Total_Detaches] = 0;
                    sum[Messages.TLV_Id.Successfull_Detaches] = 0;
                    sum[Messages.TLV_Id.Packets_Sent] = 0;
                    sum[Messages.TLV_Id.Packets_Received] = 0;
                    sum[Messages.TLV_Id.Bytes_Sent] = 0;
                    sum[Messages.TLV_Id.Bytes_Received] = 0;

                    foreach (Messages.G3_DC_NodeInfo ni in nodes)
                    {
                        if (!ni.IsBaseNode)
                        {
                            SumTLV(sum, ni, Messages.TLV_Id.Total_Attaches);
                            SumTLV(sum, ni, Messages.TLV_Id.Successfull_Attaches);
                            SumTLV(sum, ni, Messages.TLV_Id.Total_Detaches);
                            SumTLV(sum, ni, Messages.TLV_Id.Successfull_Detaches);
                            SumTLV(sum, ni, Messages.TLV_Id.Packets_Sent);
                            SumTLV(sum, ni, Messages.TLV_Id.Packets_Received);
                            SumTLV(sum, ni, Messages.TLV_Id.Bytes_Sent);
                            SumTLV(sum, ni, Messages.TLV_Id.Bytes_Received);
                        }
                    }

                    foreach (Messages.G3_DC_NodeInfo ni in nodes)
                    {
                        if (ni.IsBaseNode)
                        {
                            // Only the first base node in the list gets a row, because of the
                            // break; its counter columns hold the summed totals as decimal
                            // strings, not the base node's own values.
                            object[] baseNodeValues = new object[]
                                {
                                "",
                                ni[Messages.TLV_Id.Short_Address],
                                ni[Messages.TLV_Id.Extended_Address].Remove(0,2).Trim().Replace(" ",":"),
                                sum[Messages.TLV_Id.Total_Attaches].ToString(),
                                sum[Messages.TLV_Id.Successfull_Attaches].ToString(),
                                sum[Messages.TLV_Id.Total_Detaches].ToString(),
                                sum[Messages.TLV_Id.Successfull_Detaches].ToString(),
                                sum[Messages.TLV_Id.Packets_Sent].ToString(),
                                sum[Messages.TLV_Id.Packets_Received].ToString(),
                                sum[Messages.TLV_Id.Bytes_Sent].ToString(),
                                sum[Messages.TLV_Id.Bytes_Received].ToString()
                                };
                               // This row becomes the parent of every non-base row that
                               // DisplayNode adds in the next pass.
                               _BaseNode = TreeListNodes.AppendNode(baseNodeValues, _ParentNode);
                                _BaseNode.ImageIndex = 0;
                                _BaseNode.SelectImageIndex = 0;
                                _BaseNode.StateImageIndex = 0;
                                _BaseNode.Tag = ni;
                                break;
                        }
                    }

                    foreach (Messages.G3_DC_NodeInfo ni in nodes)
                    {
                        if (!ni.IsBaseNode)
                        {
                            DisplayNode(ni);
                        }
                    }

                    TreeListNodes.EndUnboundLoad();
                    TreeListNodes.ExpandAll();
                }
            }
        }
        #endregion
        #region SumTLV(Dictionary<Messages.TLV_Id, UInt32> sum, Messages.G3_DC_NodeInfo node, Messages.TLV_Id id)
        /// <summary>
        /// Adds one hexadecimal counter of a node to the running total, and an empty string adds
        /// nothing. Because UpdateTree seeds all eight ids, the branch that starts a total from the
        /// first value applies only to an id that was not seeded.
        /// </summary>
        private void SumTLV(Dictionary<Messages.TLV_Id, UInt32> sum, Messages.G3_DC_NodeInfo node, Messages.TLV_Id id)
        {
            string n = node[id];
            if (n.Length > 0)
            {
                uint value;
                if (!sum.TryGetValue(id, out value))
                {
                    value = Convert.ToUInt32(n, 16);
                }
                else
                {
                    value += Convert.ToUInt32(n, 16);
                }
                sum[id] = value;
            }
        }
        #endregion
        #region DisplayNode(Messages.G3_DC_NodeInfo node)
        /// <summary>
        /// Builds a row in CreateColumns' column order. The extended address drops its first two
        /// characters, is trimmed, and has spaces turned into colons, so "xx0A 0B 0C" becomes
        /// "0A:0B:0C"; the field needs at least two characters, or Remove throws.
        /// </summary>
        protected void DisplayNode(Messages.G3_DC_NodeInfo node)
        {
            object[] nodeValues = new object[] {
                                    "",
                                    node[Messages.TLV_Id.Short_Address],
                                    node[Messages.TLV_Id.Extended_Address].Remove(0,2).Trim().Replace(" ",":"),
                                    node.ConvertToDecimal(Messages.TLV_Id.Total_Attaches),
                                    node.ConvertToDecimal(Messages.TLV_Id.Successfull_Attaches),
                                    node.ConvertToDecimal(Messages.TLV_Id.Total_Detaches),
                                    node.ConvertToDecimal(Messages.TLV_Id.Successfull_Detaches),
                                    node.ConvertToDecimal(Messages.TLV_Id.Packets_Sent),
                                    node.ConvertToDecimal(Messages.TLV_Id.Packets_Received),
                                    node.ConvertToDecimal(Messages.TLV_Id.Bytes_Sent),
                                    node.ConvertToDecimal(Messages.TLV_Id.Bytes_Received),
                                    };
            // Base nodes get no row here; other rows go under _BaseNode, which UpdateTree or
            // ShowPath builds.
            if (!node.IsBaseNode)
            {
                TreeListNode tln = TreeListNodes.AppendNode(nodeValues, _BaseNode);
                tln.ImageIndex = 2;
                tln.SelectImageIndex = 2;
                tln.StateImageIndex = 2;
                tln.Tag = node;
            }
        }
        #endregion

        #region Dispose(bool disposing)
        /// <summary>
        /// Disposes this class's own container, then lets the base dispose its container and the
        /// control.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion
        #region InitializeComponent()
        /// <summary>
        /// Sets only the control's name, size and scaling; the tree, menu and columns come from the
        /// base.
        /// </summary>
        private void InitializeComponent()
        {
            this.SuspendLayout();
            // 
            // G3_TreeList
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Name = "G3_TreeList";
            this.Size = new System.Drawing.Size(1342, 793);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
