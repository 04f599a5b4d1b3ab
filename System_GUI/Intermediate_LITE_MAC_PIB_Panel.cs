/*
 * Shows the device's MAC PIB attributes in a tree with a "Variable Attributes" branch and a
 * "Counter Attributes" branch, and keeps their values current. The tree is built once at
 * construction from the MAC_PIB enum and its PIB_DataAttribute metadata, and each leaf is keyed by
 * its hex attribute id. Each time the control becomes visible, background threads request the
 * attributes one at a time, waiting for each reply before sending the next. UpdateData moves
 * replies onto the UI thread, matches them to leaves by key and shows them, with changed values in
 * red.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using ApplicationSuiteLibrary;
using PLC_Message_Library;

namespace System_GUI
{
    public class Intermediate_LITE_MAC_PIB_Panel : UserControl
    {
        private TreeView treeView_PIB;
        /// <summary>
        /// Regular font at the tree's own size, shared by every leaf; the two branch headers get a
        /// font two points larger.
        /// </summary>
        private Font _NodeFont;

        /// <summary>
        /// Lets UpdateData queue itself onto the tree's UI thread when it is called from another
        /// thread.
        /// </summary>
        private delegate void UpdateDataDelegate(iBaseMessage msg);

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.treeView_PIB = new System.Windows.Forms.TreeView();
            this.SuspendLayout();
            // 
            // treeView_PIB
            // 
            this.treeView_PIB.BackColor = System.Drawing.Color.White;
            this.treeView_PIB.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.treeView_PIB.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView_PIB.HotTracking = true;
            this.treeView_PIB.LineColor = System.Drawing.Color.White;
            this.treeView_PIB.Location = new System.Drawing.Point(0, 0);
            this.treeView_PIB.Name = "treeView_PIB";
            this.treeView_PIB.ShowLines = false;
            this.treeView_PIB.Size = new System.Drawing.Size(602, 461);
            this.treeView_PIB.TabIndex = 0;
            // 
            // Intermediate_LITE_MAC_PIB_Panel
            // 
            this.AutoScroll = true;
            this.AutoSize = true;
            this.Controls.Add(this.treeView_PIB);
            this.Name = "Intermediate_LITE_MAC_PIB_Panel";
            this.Size = new System.Drawing.Size(602, 461);
            this.ResumeLayout(false);

        }

        #endregion

        private IContainer components = null;

        /// <summary>
        /// Root branches; InitializeTree adds leaves under them, and UpdateData finds those leaves
        /// again by key.
        /// </summary>
        private TreeNode _VariableNode = new TreeNode("Variable Attributes");
        private TreeNode _CountersNode = new TreeNode("Counter Attributes");



        public Intermediate_LITE_MAC_PIB_Panel()
        {
            InitializeComponent();
            InitializeTree();

        }

        public Intermediate_LITE_MAC_PIB_Panel(IContainer container)
        {
            container.Add(this);
            InitializeComponent();
            this.Controls.Add(treeView_PIB);
            InitializeTree();

        }


        /// <summary>
        /// Fills both branches in two passes over MAC_PIB that differ only in the Clearable test:
        /// non-clearable MAC attributes go under Variable Attributes and clearable ones under
        /// Counter Attributes. Only ids of 0x9000 and above are listed, and only the first
        /// PIB_DataAttribute on a member is read; its Display flag decides the rest. A member with
        /// no such attribute keeps displayPIB true, so it is added to both branches.
        /// </summary>
        private void InitializeTree()
        {
            Font f = treeView_PIB.Font;
            _NodeFont = new Font(f.Name, f.Size, FontStyle.Regular);

            Font headerFont = new Font(f.Name, f.Size + 2, FontStyle.Regular);

            _VariableNode.NodeFont = headerFont;
            _VariableNode.ForeColor = Color.Blue;
            treeView_PIB.Nodes.Add(_VariableNode);

            _CountersNode.NodeFont = headerFont;
            _CountersNode.ForeColor = Color.Blue;
            treeView_PIB.Nodes.Add(_CountersNode);

            PLC_Host_Message_Library.MAC_PIB[] myPIBs = (PLC_Host_Message_Library.MAC_PIB[])Enum.GetValues(typeof(PLC_Host_Message_Library.MAC_PIB));

            foreach (PLC_Host_Message_Library.MAC_PIB myPIB in myPIBs)
            {
                if ((int)myPIB >= 0x9000)
                {
                    System.Reflection.FieldInfo fi = typeof(PLC_Host_Message_Library.MAC_PIB).GetField(myPIB.ToString());

                    bool displayPIB = true;
                    PLC_Attributes.PIB_DataAttribute[] theattributes = (PLC_Attributes.PIB_DataAttribute[])fi.GetCustomAttributes(typeof(PLC_Attributes.PIB_DataAttribute), false);
                    foreach (PLC_Attributes.PIB_DataAttribute theattr in theattributes)
                    {
                        if (theattr.DeviceType != PLC_Attributes.PIB_DeviceType.MAC || theattr.Clearable)
                        {
                            displayPIB = false;
                        }
                        else
                        {
                            displayPIB = theattr.Display;
                        }
                        break;
                    }
                    if (displayPIB)
                    {
                        // A leaf shows 0 until a reply arrives. X2 only sets a minimum of two
                        // digits, so id 0x9001 gives the key "0x9001", the same key UpdateData
                        // builds from a reply.
                        string strTreeNode = string.Format("0x{0:X2} - {1} = 0", (int)myPIB, Print.Enum(myPIB));
                        TreeNode node = _VariableNode.Nodes.Add(strTreeNode);
                        node.Name = string.Format("0x{0:X2}", (int)myPIB);
                        node.NodeFont = _NodeFont;
                    }
                }
            }

            myPIBs = (PLC_Host_Message_Library.MAC_PIB[])Enum.GetValues(typeof(PLC_Host_Message_Library.MAC_PIB));

            foreach (PLC_Host_Message_Library.MAC_PIB myPIB in myPIBs)
            {
                if ((int)myPIB >= 0x9000)
                {
                    System.Reflection.FieldInfo fi = typeof(PLC_Host_Message_Library.MAC_PIB).GetField(myPIB.ToString());

                    bool displayPIB = true;
                    PLC_Attributes.PIB_DataAttribute[] theattributes = (PLC_Attributes.PIB_DataAttribute[])fi.GetCustomAttributes(typeof(PLC_Attributes.PIB_DataAttribute), false);
                    foreach (PLC_Attributes.PIB_DataAttribute theattr in theattributes)
                    {
                        if (theattr.DeviceType != PLC_Attributes.PIB_DeviceType.MAC || !theattr.Clearable)
                        {
                            displayPIB = false;
                        }
                        else
                        {
                            displayPIB = theattr.Display;
                        }
                        break;
                    }
                    if (displayPIB)
                    {
                        string strTreeNode = string.Format("0x{0:X2} - {1} = 0", (int)myPIB, Print.Enum(myPIB));
                        TreeNode node = _CountersNode.Nodes.Add(strTreeNode);
                        node.Name = string.Format("0x{0:X2}", (int)myPIB);
                        node.NodeFont = _NodeFont;
                    }
                }
            }

            treeView_PIB.ExpandAll();
        }


        /// <summary>
        /// Can be called from any thread. Off the UI thread it posts itself with BeginInvoke and
        /// returns at once. On the UI thread it uses only MAC_PIB_Reply messages and ignores all
        /// others.
        /// </summary>
        public void UpdateData(iBaseMessage msg)
        {
            if (treeView_PIB.InvokeRequired)
            {
                UpdateDataDelegate bA = new UpdateDataDelegate(UpdateData);
                object[] parms = { msg };
                treeView_PIB.BeginInvoke(bA, parms);
            }
            // Code to update the GUI
            else if (msg is PLC_Host_Message_Library.MAC_PIB_Reply)
            {
                PLC_Host_Message_Library.MAC_PIB_Reply pib_rpy = msg as PLC_Host_Message_Library.MAC_PIB_Reply;

                foreach (PLC_Host_Message_Library.MAC_PIB_TLV tlv in pib_rpy.TLV_List)
                {
                    int displayid = (int)tlv.PIB;
                    string key = string.Format("0x{0:X2}", displayid);

                    // Searches every level for a node whose Name equals the key. Ids that are not
                    // in the tree are skipped, and if a key sits under both branches, only the
                    // first node returned is updated.
                    TreeNode[] nodes = treeView_PIB.Nodes.Find(key, true);
                    if (nodes.Length > 0)
                    {
                        SetNodeData(nodes[0], tlv);
                    }

                }
            }
        }

        /// <summary>
        /// Red marks a leaf's first value or bytes that differ from the array stored in Tag; black
        /// marks a value equal to the stored one. For example, a stored {0x01, 0x02} against a new
        /// {0x01, 0x03} turns red, and an identical array on the next reply turns it black again.
        /// </summary>
        private void SetNodeData(TreeNode node, PLC_Host_Message_Library.MAC_PIB_TLV tlv)
        {
            Color c = Color.Black;
            if (node.Tag == null)
            {
                c = Color.Red;
                node.Tag = tlv.Value;
            }
            else if (node.Tag is byte[])
            {
                byte[] oldBytes = node.Tag as byte[];
                if (oldBytes.Length != tlv.Value.Length)
                {
                    c = Color.Red;
                }
                else
                {
                    for (int byteInd = 0; (byteInd < oldBytes.Length) && (c != Color.Red); byteInd++)
                    {
                        if (oldBytes[byteInd] != tlv.Value[byteInd])
                        {
                            c = Color.Red;
                        }
                    }
                }
            }

            string s = string.Format("0x{0:X2} - {1} = {2}", (int)tlv.PIB, Print.Enum(tlv.PIB), DisplayTLV(tlv));

            node.Text = s;
            node.ForeColor = c;
            // Keeps the raw bytes so that the next reply can be compared with them.
            node.Tag = tlv.Value;
        }


        /// <summary>
        /// Displays a PIB_TLV message in a string.
        /// </summary>
        /// <param name="tlv"></param>
        /// <returns></returns>
        private string DisplayTLV(PLC_Host_Message_Library.MAC_PIB_TLV tlv)
        {
            StringBuilder s = new StringBuilder();
            s.Append(tlv.ConvertToString());

            return s.ToString();
        }


        /// <summary>
        /// The thread started here only calls Refresh_FLEX_LITE_MAC_PIB, which starts a second
        /// background thread for the requests, so the UI thread never waits on replies.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            System.Threading.ThreadStart refreshThread = delegate { Refresh_FLEX_LITE_MAC_PIB(); };
            if (Visible)
            {
                new System.Threading.Thread(refreshThread) { Name = "Refresh PRIME MAC PIB Thread", IsBackground = true }.Start();
            }
        }


        /// <summary>
        /// Queues the request, then blocks until a MAC_PIB_Reply with the request's Id arrives from
        /// origin BUE. If MessageTimeOutException is thrown, it shows a status message and returns
        /// false. The reply itself is not used here.
        /// </summary>
        protected bool SendMessage(PLC_Host_Message_Library.Request_MAC_PIB mp)
        {
            bool successfulTransmit = true;
            Basic.BasicForm._sendQueue.QueueMessage(mp);

            try
            {
                Basic.BasicForm.WaitForResponse(mp.Id, typeof(PLC_Host_Message_Library.MAC_PIB_Reply), Origin.BUE);
            }
            catch (MessageTimeOutException)
            {
                successfulTransmit = false;

                Basic.BasicForm.DisplayStatus(Basic.BasicForm._logStatus, "Timeout waiting for PRIME MAC PIB reply");
            }

            return successfulTransmit;
        }

        public void Refresh_FLEX_LITE_MAC_PIB()
        {
            new System.Threading.Thread(() => Refresh_FLEX_LITE_MAC_PIB_Thread())
            { IsBackground = true, Name = "Refresh FLEX LITE MAC PIB Thread" }.Start();
        }

        /// <summary>
        /// Requests every MAC_PIB member whose first PIB_DataAttribute has Display set and
        /// DeviceType MAC, with no 0x9000 lower bound; members with no attribute are requested too.
        /// One request object is reused with a single id each time. SendMessage waits for each
        /// reply or timeout, so the requests go out strictly one after another.
        /// </summary>
        public void Refresh_FLEX_LITE_MAC_PIB_Thread()
        {
            PLC_Host_Message_Library.Request_MAC_PIB reqPIB = new PLC_Host_Message_Library.Request_MAC_PIB();

            foreach (PLC_Host_Message_Library.MAC_PIB myPIB in (PLC_Host_Message_Library.MAC_PIB[])Enum.GetValues(typeof(PLC_Host_Message_Library.MAC_PIB)))
            {
                System.Reflection.FieldInfo fi = typeof(PLC_Host_Message_Library.MAC_PIB).GetField(myPIB.ToString());

                bool displayPIB = true;
                PLC_Attributes.PIB_DataAttribute[] attributes = (PLC_Attributes.PIB_DataAttribute[])fi.GetCustomAttributes(typeof(PLC_Attributes.PIB_DataAttribute), false);

                foreach (PLC_Attributes.PIB_DataAttribute attribute in attributes)
                {
                    displayPIB = attribute.Display;

                    if (attribute.DeviceType != PLC_Attributes.PIB_DeviceType.MAC)
                    {
                        displayPIB = false;
                    }

                    break;
                }
                if (displayPIB)
                {
                    reqPIB.AttributeIds.Clear();
                    reqPIB.AttributeIds.Add(myPIB);
                    SendMessage(reqPIB);
                }
            }
        }

    }
}
