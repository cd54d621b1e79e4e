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
        public IInfoLinkEntity QuestionInfoLink { get; set; }
        public IInfoLinkEntity AnswerInfoLink { get; set; }
        public object Tag { get; set; }
        public int PartTreeNodeID { get; set; }
    }
}
