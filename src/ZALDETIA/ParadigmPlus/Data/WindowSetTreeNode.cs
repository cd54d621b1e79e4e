// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>A window-set product-tree node.</summary>
    [Serializable]
    public class WindowSetTreeNode : TreeNode
    {
        public int WindowSetID { get; set; }
        public bool? ActiveProductGroup { get; set; }
        public ZALDETIA.CommonLibrary.ProductGroups.FilteringTypes FilterType { get; set; }
        public object TreeIcon { get; set; }
        public object Siblings { get; set; }
    }
}
