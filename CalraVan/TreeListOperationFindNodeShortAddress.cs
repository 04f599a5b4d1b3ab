/*
 * Searches a DevExpress tree list for a node whose tag holds a short address equal to the given
 * value, and stores the match in FoundNode so the caller can read it after the operation runs.
 */
using System;
using System.Windows.Forms;
using DevExpress.XtraTreeList;
using DevExpress.XtraTreeList.Nodes;
using DevExpress.XtraTreeList.Nodes.Operations;
using CalraVan;
using CalraVan.Messages;

namespace CalraVan
{
    public class TreeListOperationFindNodeShortAddress : TreeListOperation
    {
        public TreeListNode FoundNode { get; set; }
        public UInt16 ShortAddress { get; set; }

        public TreeListOperationFindNodeShortAddress(UInt16 shortAddress)
        {
            ShortAddress = shortAddress;
            FoundNode = null;
        }

        public override void Execute(TreeListNode node)
        {
            // Nodes whose Tag is not a G3_DC_NodeInfo are skipped.
            G3_DC_NodeInfo nodeInfo = node.Tag as G3_DC_NodeInfo;
            if (nodeInfo != null)
            {
                if(nodeInfo.Get_UInt16(TLV_Id.Short_Address) == ShortAddress){
                    FoundNode = node;
                }
            }
        }    
    
        public override bool NeedsVisitChildren(TreeListNode node)
        {
            // Once a match is stored, the children of later nodes are no longer visited.
            return FoundNode == null;
        }
    }
}
