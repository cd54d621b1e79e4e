// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Orders quick codes.</summary>
    [Serializable]
    public class QuickCodeComparer : IComparer
    {
        /// <summary>By tree order, then by code.</summary>
        public int Compare(object x, object y)
        {
            QuickCode a = x as QuickCode;
            QuickCode b = y as QuickCode;
            if (a == null || b == null) return a == null ? (b == null ? 0 : -1) : 1;
            int i = a.TreeOrder.CompareTo(b.TreeOrder);
            return i != 0 ? i : string.Compare(a.Code, b.Code, StringComparison.OrdinalIgnoreCase);
        }
    }
}
