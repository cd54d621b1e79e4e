using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// What a tablet quote recorded for a line master: the line number it had on the tablet and
    /// the group of lines it was taken in.
    /// </summary>
    public class TabletInformation
    {
        public int LineNumber { get; set; }
        public Guid QuoteLineGroupID { get; set; }

        /// <summary>Whether the tablet recorded anything for the line.</summary>
        public bool HasData()
        {
            return LineNumber != 0 || QuoteLineGroupID != Guid.Empty;
        }
    }
}
