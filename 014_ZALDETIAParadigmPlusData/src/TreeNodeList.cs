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
        public int Count { get; set; }

        public System.Collections.ArrayList ToArrayList()
        {
            return new System.Collections.ArrayList(this);
        }
    }
}
