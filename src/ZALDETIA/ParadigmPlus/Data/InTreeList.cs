// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>Product-tree membership list.</summary>
    [Serializable]
    public class InTreeList : List<ImageOverlayTreeNode>
    {
    }
}
