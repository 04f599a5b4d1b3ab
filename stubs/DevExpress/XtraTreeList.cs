// Stand-in for the DevExpress XtraTreeList control, a commercial package that no registry serves:
// only the members the DC manager (011) calls, written from those callers. The tree is a WinForms
// ListView in details view with one row per node, each node's row after its parent's and
// indented under it in the first column; nodes are always shown expanded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using DevExpress.XtraTreeList.Columns;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;

namespace DevExpress.XtraTreeList
{
    /// <summary>
    /// Imitates the XtraTreeList tree on a WinForms ListView in details view: AppendNode,
    /// Nodes.Clear and EndUnboundLoad rebuild every row through ShowNodes, which writes each node's
    /// row after its parent's with the first column indented four spaces per level, and each row's
    /// Tag points back to its node, which Selection, CalcHitInfo and the focus event read.
    /// </summary>
    public enum LineStyle { None }

    public delegate void FocusedNodeChangedEventHandler(object sender, FocusedNodeChangedEventArgs e);

    public class FocusedNodeChangedEventArgs : EventArgs
    {
        public FocusedNodeChangedEventArgs(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }

    public class TreeListHitInfo
    {
        public TreeListHitInfo(TreeListNode node)
        {
            Node = node;
        }

        public TreeListNode Node { get; private set; }
    }

    /// <summary>
    /// The selected nodes, in row order, as they were when Selection was read.
    /// </summary>
    public class TreeListMultiSelection : IEnumerable
    {
        private List<TreeListNode> _Nodes;

        public TreeListMultiSelection(List<TreeListNode> nodes)
        {
            _Nodes = nodes;
        }

        public int Count { get { return _Nodes.Count; } }

        public TreeListNode this[int index] { get { return _Nodes[index]; } }

        public IEnumerator GetEnumerator()
        {
            return _Nodes.GetEnumerator();
        }
    }

    public class LookAndFeelSettings
    {
        public string SkinName { get; set; }
        public bool UseDefaultLookAndFeel { get; set; }
    }

    public class TreeListNodesIterator
    {
        private TreeList _TreeList;

        public TreeListNodesIterator(TreeList treeList)
        {
            _TreeList = treeList;
        }

        /// <summary>
        /// Visits the nodes parent first; stops as soon as the operation says it can't continue.
        /// </summary>
        public void DoOperation(TreeListOperation operation)
        {
            Visit(_TreeList.Nodes, operation);
        }

        private bool Visit(IEnumerable<TreeListNode> nodes, TreeListOperation operation)
        {
            foreach (TreeListNode node in nodes)
            {
                if (!operation.CanContinueIteration(node))
                {
                    return false;
                }
                operation.Execute(node);
                if (operation.NeedsVisitChildren(node) && !Visit(node.Nodes, operation))
                {
                    return false;
                }
            }
            return true;
        }
    }

    public class TreeList : ListView, ISupportInitialize
    {
        private TreeListColumnCollection _Columns;
        private TreeListNodes _Nodes;
        private int _UnboundLoad;
        private TreeListNode _FocusedNode;

        public event FocusedNodeChangedEventHandler FocusedNodeChanged;

        public TreeList()
        {
            View = View.Details;
            FullRowSelect = true;
            HideSelection = false;
            MultiSelect = true;
            _Columns = new TreeListColumnCollection(this);
            _Nodes = new TreeListNodes(this);
            NodesIterator = new TreeListNodesIterator(this);
            LookAndFeel = new LookAndFeelSettings();
        }

        /// <summary>
        /// The tree line style and the select image list are only stored in this stub, while
        /// DevExpress draws tree lines and node images from them.
        /// </summary>
        public LineStyle TreeLineStyle { get; set; }
        public LookAndFeelSettings LookAndFeel { get; private set; }
        public object SelectImageList { get; set; }
        public TreeListNodesIterator NodesIterator { get; private set; }
        public TreeListNodes Nodes { get { return _Nodes; } }
        public new TreeListColumnCollection Columns { get { return _Columns; } }

        internal ColumnHeaderCollection Headers { get { return base.Columns; } }

        public TreeListMultiSelection Selection
        {
            get
            {
                List<TreeListNode> selected = new List<TreeListNode>();
                foreach (ListViewItem item in SelectedItems)
                {
                    selected.Add((TreeListNode)item.Tag);
                }
                return new TreeListMultiSelection(selected);
            }
        }

        public TreeListNode AppendNode(object nodeData, TreeListNode parentNode)
        {
            TreeListNodes owner = (parentNode == null) ? _Nodes : parentNode.Nodes;
            TreeListNode node = new TreeListNode(this, parentNode, nodeData as object[]);
            owner.Add(node);
            ShowNodes();
            return node;
        }

        public void ClearNodes()
        {
            _Nodes.Clear();
        }

        /// <summary>
        /// This stub always shows every node's children, so ExpandAll only rebuilds the rows; in
        /// DevExpress it expands each node.
        /// </summary>
        public void ExpandAll()
        {
            ShowNodes();
        }

        public void BeginUnboundLoad()
        {
            _UnboundLoad++;
        }

        public void EndUnboundLoad()
        {
            _UnboundLoad--;
            ShowNodes();
        }

        public TreeListHitInfo CalcHitInfo(Point point)
        {
            ListViewItem item = GetItemAt(point.X, point.Y);
            return new TreeListHitInfo((item == null) ? null : (TreeListNode)item.Tag);
        }

        void ISupportInitialize.BeginInit()
        {
        }

        void ISupportInitialize.EndInit()
        {
        }

        /// <summary>
        /// Rebuilds the rows from the nodes, unless an unbound load is in progress.
        /// </summary>
        internal void ShowNodes()
        {
            if (_UnboundLoad > 0)
            {
                return;
            }
            BeginUpdate();
            Items.Clear();
            AddRows(_Nodes, 0);
            EndUpdate();
        }

        private void AddRows(TreeListNodes nodes, int level)
        {
            foreach (TreeListNode node in nodes)
            {
                string[] text = new string[Math.Max(1, Headers.Count)];
                for (int i = 0; i < text.Length; i++)
                {
                    object value = node.GetValue(i);
                    text[i] = (value == null) ? string.Empty : value.ToString();
                }
                text[0] = new string(' ', 4 * level) + ((level == 0) ? "o " : "|- ") + text[0];
                node.Item = new ListViewItem(text);
                node.Item.Tag = node;
                Items.Add(node.Item);
                AddRows(node.Nodes, level + 1);
            }
        }

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            base.OnSelectedIndexChanged(e);
            TreeListNode focused = (FocusedItem != null && FocusedItem.Selected) ? (TreeListNode)FocusedItem.Tag : null;
            if (focused == null && SelectedItems.Count > 0)
            {
                focused = (TreeListNode)SelectedItems[0].Tag;
            }
            if (focused != _FocusedNode)
            {
                _FocusedNode = focused;
                if (FocusedNodeChanged != null)
                {
                    FocusedNodeChanged(this, new FocusedNodeChangedEventArgs(focused));
                }
            }
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes
{
    public class TreeListNodes : IEnumerable<TreeListNode>
    {
        private List<TreeListNode> _Nodes = new List<TreeListNode>();
        private TreeList _TreeList;

        internal TreeListNodes(TreeList treeList)
        {
            _TreeList = treeList;
        }

        internal void Add(TreeListNode node)
        {
            _Nodes.Add(node);
        }

        public void Clear()
        {
            _Nodes.Clear();
            _TreeList.ShowNodes();
        }

        public IEnumerator<TreeListNode> GetEnumerator()
        {
            return _Nodes.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _Nodes.GetEnumerator();
        }
    }

    public class TreeListNode
    {
        private object[] _Values;

        internal TreeListNode(TreeList treeList, TreeListNode parent, object[] values)
        {
            TreeList = treeList;
            ParentNode = parent;
            _Values = values ?? new object[0];
            Nodes = new TreeListNodes(treeList);
        }

        internal ListViewItem Item { get; set; }

        public TreeList TreeList { get; private set; }
        public TreeListNode ParentNode { get; private set; }
        public TreeListNodes Nodes { get; private set; }
        public object Tag { get; set; }
        /// <summary>
        /// These image indexes are only stored, and the rows show no image, unlike DevExpress,
        /// which draws a node's images from them.
        /// </summary>
        public int ImageIndex { get; set; }
        public int SelectImageIndex { get; set; }
        public int StateImageIndex { get; set; }
        /// <summary>
        /// Expanded is only stored here: the rows show a node's children whatever it holds, while
        /// DevExpress hides the children of a collapsed node.
        /// </summary>
        public bool Expanded { get; set; }

        public bool Selected
        {
            get { return Item != null && Item.Selected; }
            set
            {
                if (Item != null)
                {
                    Item.Selected = value;
                    Item.EnsureVisible();
                }
            }
        }

        /// <summary>
        /// The value of a column, given as its index, its field name or the column itself.
        /// </summary>
        public object GetValue(object column)
        {
            int index = -1;
            if (column is int)
            {
                index = (int)column;
            }
            else
            {
                index = TreeList.Columns.IndexOf(column);
            }
            return (index >= 0 && index < _Values.Length) ? _Values[index] : null;
        }
    }
}

namespace DevExpress.XtraTreeList.Nodes.Operations
{
    public abstract class TreeListOperation
    {
        public abstract void Execute(TreeListNode node);

        public virtual bool NeedsVisitChildren(TreeListNode node)
        {
            return true;
        }

        public virtual bool CanContinueIteration(TreeListNode node)
        {
            return true;
        }
    }
}

namespace DevExpress.XtraTreeList.Columns
{
    public class TreeListOptionsColumn
    {
        public bool ReadOnly { get; set; }
        public bool AllowEdit { get; set; }
        public bool AllowSort { get; set; }
        public bool AllowMove { get; set; }
        public bool AllowFocus { get; set; }
        public bool ShowInCustomizationForm { get; set; }
        public bool AllowMoveToCustomizationForm { get; set; }
    }

    /// <summary>
    /// A column of the tree, shown as a header of the list view; a hidden column has width 0.
    /// </summary>
    public class TreeListColumn
    {
        private ColumnHeader _Header;
        private int _Width;
        private bool _Visible = true;

        internal TreeListColumn(ColumnHeader header)
        {
            _Header = header;
            _Width = header.Width;
            OptionsColumn = new TreeListOptionsColumn();
        }

        public TreeListOptionsColumn OptionsColumn { get; private set; }
        public int VisibleIndex { get; set; }
        public string Name { get; set; }
        public string FieldName { get; set; }

        public string Caption
        {
            get { return _Header.Text; }
            set { _Header.Text = value; }
        }

        public int Width
        {
            get { return _Width; }
            set
            {
                _Width = value;
                _Header.Width = _Visible ? value : 0;
            }
        }

        public bool Visible
        {
            get { return _Visible; }
            set
            {
                _Visible = value;
                _Header.Width = value ? _Width : 0;
            }
        }
    }

    public class TreeListColumnCollection
    {
        private TreeList _TreeList;
        private List<TreeListColumn> _Columns = new List<TreeListColumn>();

        internal TreeListColumnCollection(TreeList treeList)
        {
            _TreeList = treeList;
        }

        public TreeListColumn Add()
        {
            TreeListColumn column = new TreeListColumn(_TreeList.Headers.Add(string.Empty));
            _Columns.Add(column);
            return column;
        }

        internal int IndexOf(object column)
        {
            string fieldName = column as string;
            for (int i = 0; i < _Columns.Count; i++)
            {
                if (_Columns[i] == column || (fieldName != null && _Columns[i].FieldName == fieldName))
                {
                    return i;
                }
            }
            return -1;
        }
    }
}
