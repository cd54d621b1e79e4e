// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A product-tree stacking filter.</summary>
    [Serializable]
    public class StackingInclusionFilter
    {
        public MullingSides Side { get; set; }
        public bool UseStandardInclusionsTable { get; set; }
        public int ExistingWSID { get; set; }
    }
}
