// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>The data of a product tree node shown to the user.</summary>
    public class TreeNodeData
    {

        public int BrandID { get; set; }
        public int ID { get; set; }
        public TreeNodeDataTypes TreeNodeDataType { get; set; }
        public string ImageRelativePath { get; set; }
        public object TreeIcon { get; set; }
        public List<TreeNodeData> Siblings { get; set; }

        public void AddSiblings(object Siblings)
        {
            AddSiblings(Siblings, TreeNodeDataType);
        }

        /// <summary>Adds a node data of the type for each sibling tree node.</summary>
        public void AddSiblings(object Siblings, TreeNodeDataTypes DataType)
        {
            if (this.Siblings == null)
            {
                this.Siblings = new List<TreeNodeData>();
            }
            System.Collections.IEnumerable oSiblings = Siblings as System.Collections.IEnumerable;
            if (oSiblings == null)
            {
                return;
            }
            foreach (object oSibling in oSiblings)
            {
                TreeNode oNode = oSibling as TreeNode;
                if (oNode != null)
                {
                    this.Siblings.Add(new TreeNodeData { ID = oNode.ID, BrandID = oNode.BrandID, TreeNodeDataType = DataType });
                }
            }
        }
    }
}
