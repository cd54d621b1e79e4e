// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A product-tree node.</summary>
    [Serializable]
    public class NormalTreeNode : TreeNode
    {
        public Bitmap TreeIcon { get; set; }
        public string ShortInfo { get; set; }
        public string LongInfo { get; set; }
        public string ImageRelativePath { get; set; }
        public string QuestionName { get; set; }
        /// <summary>
        /// Both info links start as their own empty instances, so a new node has a link to read
        /// unless one is set to null; the Clone methods copy from these links.
        /// </summary>
        public InfoLink QuestionInfoLink { get; set; } = new InfoLink();
        public InfoLink AnswerInfoLink { get; set; } = new InfoLink();
        public object Tag { get; set; }
        public int PartTreeNodeID { get; set; }
        public bool HasBeenFiltered { get; set; }

        public NormalTreeNode Clone()
        {
            // MemberwiseClone copies every field shallowly, so TreeIcon, Tag and the strings are
            // shared with the original. The info links and the child list are then replaced, so
            // the copy's links and child list can be changed without touching this node.
            NormalTreeNode oCopy = (NormalTreeNode)MemberwiseClone();
            oCopy.QuestionInfoLink = new InfoLink();
            oCopy.QuestionInfoLink.CopyFrom(QuestionInfoLink);
            oCopy.AnswerInfoLink = new InfoLink();
            oCopy.AnswerInfoLink.CopyFrom(AnswerInfoLink);
            // When Children is null, the copy keeps the null it took over from MemberwiseClone.
            if (Children != null)
            {
                oCopy.Children = new System.Collections.ArrayList();
                foreach (object oChild in Children)
                {
                    NormalTreeNode oNormalChild = oChild as NormalTreeNode;
                    // Children that are not NormalTreeNode are kept as the same objects, while
                    // NormalTreeNode children are deep-copied by recursion.
                    oCopy.Children.Add(oNormalChild == null ? oChild : oNormalChild.Clone());
                }
            }
            return oCopy;
        }

        /// <summary>A copy holding only the children (at any depth) whose IDs are in ValidIDs.</summary>
        public NormalTreeNode Clone(HashSet<int> ValidIDs)
        {
            // The node itself is always copied whatever its ID; only its children are tested
            // against ValidIDs.
            NormalTreeNode oCopy = (NormalTreeNode)MemberwiseClone();
            oCopy.QuestionInfoLink = new InfoLink();
            oCopy.QuestionInfoLink.CopyFrom(QuestionInfoLink);
            oCopy.AnswerInfoLink = new InfoLink();
            oCopy.AnswerInfoLink.CopyFrom(AnswerInfoLink);
            if (Children != null)
            {
                oCopy.Children = new System.Collections.ArrayList();
                foreach (object oChild in Children)
                {
                    NormalTreeNode oNormalChild = oChild as NormalTreeNode;
                    // A child is kept when there is no filter, its ID is in the set, or it has any
                    // children at all, and a kept branch is filtered again one level down, so it
                    // can end up empty. Example: with ValidIDs {5}, a leaf with ID 5 stays and a
                    // leaf with ID 7 goes. A node with ID 9 and leaf children 5 and 8 stays,
                    // holding only 5. Children that are not NormalTreeNode are dropped.
                    if (oNormalChild != null && (ValidIDs == null || ValidIDs.Contains(oNormalChild.ID) || oNormalChild.Children != null && oNormalChild.Children.Count > 0))
                    {
                        oCopy.Children.Add(oNormalChild.Clone(ValidIDs));
                    }
                }
            }
            return oCopy;
        }

        /// <summary>This node or the first node below it with the ID; null when there is none.</summary>
        public NormalTreeNode FindTreeNodeByID(int ID)
        {
            // The search is depth-first in child order and tests a node before its children, so
            // when IDs repeat the first one met on that path wins.
            if (this.ID == ID)
            {
                return this;
            }
            if (Children != null)
            {
                foreach (object oChild in Children)
                {
                    // Children of other types are skipped, not searched.
                    NormalTreeNode oFound = oChild is NormalTreeNode ? ((NormalTreeNode)oChild).FindTreeNodeByID(ID) : null;
                    if (oFound != null)
                    {
                        return oFound;
                    }
                }
            }
            return null;
        }
    }
}
