/*
 * Two DevExpress tree list operations that walk a tree's nodes and locate one by the data in its
 * Tag. The tree list calls Execute for each visited node and asks NeedsVisitChildren before
 * descending into a node's children. Where it is overridden, CanContinueIteration is asked before
 * the walk goes on. The caller reads the found node back from the operation once the walk is done.
 */
using DevExpress.XtraTreeList.Nodes.Operations;
using DevExpress.XtraTreeList.Nodes;
using CalraVan.Messages;

namespace CalraVan
{
    /// <summary>
    /// Finds the node whose tag's LSID equals the SID of the given NodeInformation. Nodes whose Tag
    /// is not a NodeInformation are skipped.
    /// </summary>
    public class TreeListOperationFindNodeByLSID : TreeListOperation
    {
        /// <summary>
        /// Node we have found
        /// </summary>
        private TreeListNode _FoundNode;

        private NodeInformation _NodeInfo;

        public TreeListNode FoundNode
        {
            get { return _FoundNode; }
            set { _FoundNode = value; }
        }

        public NodeInformation NodeInfo
        {
            get { return _NodeInfo; }
            set { _NodeInfo = value; }
        }

        public TreeListOperationFindNodeByLSID(NodeInformation ni )
        {
            NodeInfo = ni;
            FoundNode = null;
        }

        public override void Execute(TreeListNode node)
        {
            NodeInformation ni = node.Tag as NodeInformation;
            if (ni != null)
            {
                if (ni.Get_UInt16(TLV_Id.LSID) == NodeInfo.Get_UInt16(TLV_Id.SID))
                {
                    FoundNode = node;
                }
            }

        }
        /// <summary>
        /// Once a match is found, only descent into children is cut off. CanContinueIteration is
        /// not overridden here, and Execute sets FoundNode again on any later match it visits.
        /// </summary>
        public override bool NeedsVisitChildren(TreeListNode node)
        {
            return FoundNode == null;
        }


    }


    /// <summary>
    /// Finds the first node whose PRIME_NodeInfo tag holds an EUI equal, byte for byte, to the
    /// given six-byte address.
    /// </summary>
    public class TreeListOperationFindNodeByEUI : TreeListOperation
    {
        /// <summary>
        /// True if the node was found
        /// </summary>
        private bool _Found = false;
        /// <summary>
        /// Node we have found
        /// </summary>
        private TreeListNode _FoundNodeValue;


        /// <summary>
        /// _EUI Address of node
        /// </summary>
        private byte[] _EUI_AddressValue;


        public TreeListNode _FoundNode
        {
            get { return _FoundNodeValue; }
            set { _FoundNodeValue = value; }
        }

        private byte[] _EUI_Address
        {
            get { return _EUI_AddressValue; }
            set { _EUI_AddressValue = value; }
        }

        public TreeListOperationFindNodeByEUI(byte[] euiAddress)
        {
            _EUI_Address = euiAddress;
            _FoundNode = null;
            _Found = false;
        }

        public override void Execute(TreeListNode node)
        {
            PRIME_NodeInfo ni = node.Tag as PRIME_NodeInfo;
            if (ni != null)
            {
                byte[] address = (byte[])ni.GetValue(TLV_Id.EUI);
                // Both addresses must be exactly six bytes long. A tag with no EUI, or with an EUI
                // of another length, is passed over without changing the result.
                if (address != null && address.Length == 6 && _EUI_Address.Length == 6)
                {
                    // assume this is the one
                    _FoundNode = node;
                    // check address, and see if it is
                    for (int i = 0; i < 6; ++i)
                    {
                        if (address[i] != _EUI_Address[i])
                        {
                            _FoundNode = null;
                            break;
                        }
                    }
                    if (_FoundNode != null)
                    {
                        _Found = true;
                    }
                }
            }

        }

        /// <summary>
        /// _Found becomes true on the first full match and ends the walk, so _FoundNode keeps that
        /// first match.
        /// </summary>
        public override bool CanContinueIteration(DevExpress.XtraTreeList.Nodes.TreeListNode node)
        {
            return ((_Found == false) );
        }
        public override bool NeedsVisitChildren(TreeListNode node)
        {
            return _FoundNode == null;
        }
    }

}
