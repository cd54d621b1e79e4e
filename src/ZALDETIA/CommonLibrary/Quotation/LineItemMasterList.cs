using System;
using System.Collections;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The line item masters of a quote, in quote order. Its callers treat it as an ArrayList
    /// (they cast it and copy it with ToArray); the indexer and LINQ see the masters typed.
    /// </summary>
    public class LineItemMasterList : ArrayList, IEnumerable<clsLineItemMaster>
    {
        public new clsLineItemMaster this[int index]
        {
            get { return (clsLineItemMaster)base[index]; }
            set { base[index] = value; }
        }

        /// <summary>The master with the given ID; null when the list holds none.</summary>
        public clsLineItemMaster GetLineItemMaster(Guid LineItemMasterID)
        {
            foreach (clsLineItemMaster lim in this)
            {
                if (lim.LineItemMasterID == LineItemMasterID)
                    return lim;
            }
            return null;
        }

        IEnumerator<clsLineItemMaster> IEnumerable<clsLineItemMaster>.GetEnumerator()
        {
            foreach (clsLineItemMaster lim in this)
                yield return lim;
        }
    
        /// <summary>Whether a master with this ID is in the list.</summary>
        public bool ContainsID(Guid LineItemMasterID)
        {
            return GetLineItemMaster(LineItemMasterID) != null;
        }
}
}
