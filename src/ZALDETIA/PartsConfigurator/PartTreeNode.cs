using System;
using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// A node of a parts database's tree (a row of Tree), or a part listed under a node. TreeIDs
    /// are the tree rows the node stands for: its own ID, and those of spacer nodes folded into it.
    /// </summary>
    public class PartTreeNode
    {
        public PartTreeNode(int AdditionalDatabaseID)
        {
            this.AdditionalDatabaseID = AdditionalDatabaseID;
            Label = "";
            TreeIDs = new List<int>();
        }

        public int AdditionalDatabaseID { get; private set; }
        public int ID { get; set; }
        public int ParentID { get; set; }
        public string Label { get; set; }
        public string ImageLocation { get; set; }
        public string ImageToolTip { get; set; }
        public string QuestionName { get; set; }
        public PartTreeNodeType Type { get; set; }
        public List<int> TreeIDs { get; private set; }

        /// <summary>For a part node: the part, its number, obsolete date and whether the client stocks it (null: not asked).</summary>
        public int PartID { get; set; }
        public string PartNumber { get; set; }
        public DateTime ObsoleteDate { get; set; }
        public bool? Stock { get; set; }
    }
}
