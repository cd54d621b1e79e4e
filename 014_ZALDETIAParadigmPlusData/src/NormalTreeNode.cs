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
    public class NormalTreeNode
    {
        public System.Guid ID { get; set; }
        public List<TreeNode> Children { get; set; }
        public TreeNode Parent { get; set; }
        public int BrandID { get; set; }
        public string DisplayName { get; set; }
        public Bitmap TreeIcon { get; set; }
        public int Order { get; set; }
        public string ShortInfo { get; set; }
        public string LongInfo { get; set; }
        public string ImageRelativePath { get; set; }
        public string QuestionName { get; set; }
        public IInfoLinkEntity QuestionInfoLink { get; set; }
        public IInfoLinkEntity AnswerInfoLink { get; set; }
        public object NodeType { get; set; }
        public string Tag { get; set; }
        public int PartTreeNodeID { get; set; }
    }
}
