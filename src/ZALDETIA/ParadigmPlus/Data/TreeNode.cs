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
    public class TreeNode
    {
        public int ID { get; set; }
        public TreeNodeType NodeType { get; set; }
        public string DisplayName { get; set; }
        public int BrandID { get; set; }
        public int Order { get; set; }
        public TreeNode Parent { get; set; }
        /// <summary>The child nodes (TreeNode items).</summary>
        public System.Collections.ArrayList Children { get; set; }
        public Guid UniqueID { get; set; }
        public System.Collections.IList Siblings { get; set; }
    }
}
