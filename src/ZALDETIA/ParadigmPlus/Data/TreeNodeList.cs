// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The product tree as a flat list of nodes.</summary>
    [Serializable]
    public class TreeNodeList : List<TreeNode>
    {

        public System.Collections.ArrayList ToArrayList()
        {
            return new System.Collections.ArrayList(this);
        }

        /// <summary>Adds the nodes of Other whose ID and type this list does not hold yet.</summary>
        public void Merge(TreeNodeList Other)
        {
            if (Other == null)
            {
                return;
            }
            foreach (TreeNode oNode in Other)
            {
                if (!Exists(n => n.ID == oNode.ID && n.NodeType == oNode.NodeType))
                {
                    Add(oNode);
                }
            }
        }

        /// <summary>All the nodes of the tree, each parent before its children.</summary>
        public List<TreeNode> GetFlatTreeList()
        {
            List<TreeNode> lResult = new List<TreeNode>();
            foreach (TreeNode oNode in this)
            {
                AddFlat(oNode, lResult);
            }
            return lResult;
        }

        private static void AddFlat(TreeNode Node, List<TreeNode> Result)
        {
            Result.Add(Node);
            if (Node.Children != null)
            {
                foreach (object oChild in Node.Children)
                {
                    if (oChild is TreeNode)
                    {
                        AddFlat((TreeNode)oChild, Result);
                    }
                }
            }
        }

        public TreeNodeList()
        {
        }

        public TreeNodeList(IEnumerable<TreeNode> Nodes) : base(Nodes)
        {
        }

        public TreeNodeList(int Capacity) : base(Capacity)
        {
        }
    }
}
