// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
// Parameters of a hook of the PK library (AVSALibrary); the library reads and sets them.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A product tree answer whose display the library may override.</summary>
    public class OverrideAnswerDisplayPropertiesTreeNodeAnswerParam
    {
        public OverrideAnswerDisplayPropertiesTreeNodeAnswerParam(object TreeNode, List<string> MarketingText, object OverriddenAnswerDisplayProperties)
        {
            this.TreeNode = TreeNode;
            this.MarketingText = MarketingText;
            this.OverriddenAnswerDisplayProperties = OverriddenAnswerDisplayProperties;
        }

        public object TreeNode { get; set; }
        public List<string> MarketingText { get; set; }
        public object OverriddenAnswerDisplayProperties { get; set; }
    }
}
