// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Filters on which window sets a product-tree node shows.</summary>
    [Serializable]
    public class StackingInclusionFilterList : List<ZALDETIA.ParadigmPlus.StackingInclusionFilter>
    {
        public int Count { get; set; }
    }
}
