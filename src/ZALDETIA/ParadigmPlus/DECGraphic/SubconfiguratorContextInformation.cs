// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>What a unit configurator opened from another configurator (stacking, mulling) is for.</summary>
    public class SubconfiguratorContextInformation
    {
        public bool IsStacking { get; set; }
        public bool UseSideBySideWorkflow { get; set; }
        public MullingSiteList MullingSites { get; set; }
        public AWindowset LowerWindowset { get; set; }
        public int WrappingIndex { get; set; }
        /// <summary>The product tree offered for the unit being stacked or mulled, and the windowsets it is restricted to.</summary>
        public ZALDETIA.ParadigmPlus.Data.TreeNodeList ProductTreeForStackingOrMulling { get; set; }
        public System.Collections.Generic.Dictionary<int, System.Collections.Generic.HashSet<int>> RestrictToWindowsetsForStackingOrMulling { get; set; }
    }
}
