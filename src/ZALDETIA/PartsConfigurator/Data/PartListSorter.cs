/*
 * Compares parts for sorting search results: the constructor fixes the sort field and direction,
 * and Compare applies them to each pair of parts.
 */
using System;
using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// Orders parts by number or description (ordinal, case-insensitive), up or down.
    /// </summary>
    public class PartListSorter : IComparer<Part>
    {
        private readonly PartSearchOrderBy m_eOrderBy;
        private readonly bool m_bAscending;

        public PartListSorter(PartSearchOrderBy OrderBy, bool Ascending)
        {
            m_eOrderBy = OrderBy;
            m_bAscending = Ascending;
        }

        /// <summary>
        /// Descending order uses the same comparison with its sign flipped.
        /// </summary>
        public int Compare(Part x, Part y)
        {
            int iResult;
            switch (m_eOrderBy)
            {
                case PartSearchOrderBy.Description:
                    // Ordinal case-insensitive comparison, so "abc" and "ABC" tie; a null
                    // description sorts before any text.
                    iResult = string.Compare(x.Description, y.Description, StringComparison.OrdinalIgnoreCase);
                    break;
                case PartSearchOrderBy.PartNumber:
                    iResult = string.Compare(x.PartNumber, y.PartNumber, StringComparison.OrdinalIgnoreCase);
                    break;
                default:
                    // Any other value, such as PartSearchOrderBy.PartID, sorts by numeric part ID.
                    iResult = x.PartID.CompareTo(y.PartID);
                    break;
            }
            return m_bAscending ? iResult : -iResult;
        }
    }
}
