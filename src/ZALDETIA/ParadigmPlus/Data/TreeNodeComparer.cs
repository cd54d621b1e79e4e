// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Orders product-tree nodes.</summary>
    [Serializable]
    public class TreeNodeComparer : IComparer<TreeNode>, IComparer
    {
        /// <summary>By Order, then by display name.</summary>
        public int Compare(TreeNode x, TreeNode y)
        {
            if (ReferenceEquals(x, y)) return 0;
            if (x == null) return -1;
            if (y == null) return 1;
            int i = x.Order.CompareTo(y.Order);
            return i != 0 ? i : string.Compare(x.DisplayName, y.DisplayName, StringComparison.CurrentCultureIgnoreCase);
        }

        int IComparer.Compare(object x, object y)
        {
            return Compare(x as TreeNode, y as TreeNode);
        }
    }
}
