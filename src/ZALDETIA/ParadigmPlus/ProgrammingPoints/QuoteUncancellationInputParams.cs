using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to UncancelOrder: the canceled lines that can be uncanceled, those that can't, and
    /// whether the whole quote is to be uncanceled.
    /// </summary>
    public class QuoteUncancellationInputParams
    {
        public QuoteUncancellationInputParams(CancelQuoteInfo cancelQuoteInfo, List<clsLineItemMaster> uncancellableLines,
            List<clsLineItemMaster> cannotBeUncancelledLines, bool uncancelEntireQuote)
        {
            CancelQuoteInfo = cancelQuoteInfo;
            UncancellableLines = uncancellableLines ?? new List<clsLineItemMaster>();
            CannotBeUncancelledLines = cannotBeUncancelledLines ?? new List<clsLineItemMaster>();
            UncancelEntireQuote = uncancelEntireQuote;
        }

        public CancelQuoteInfo CancelQuoteInfo { get; private set; }
        /// <summary>The canceled lines that can be uncanceled.</summary>
        public List<clsLineItemMaster> UncancellableLines { get; private set; }
        public List<clsLineItemMaster> CannotBeUncancelledLines { get; private set; }
        public bool HasUncancelLines { get { return UncancellableLines.Count > 0; } }
        public bool HasCannotBeUncancelledLines { get { return CannotBeUncancelledLines.Count > 0; } }
        public bool UncancelEntireQuote { get; set; }
    }
}
