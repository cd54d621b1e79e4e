/*
 * Carries a cancel request to CancelOrder; the constructor fixes the two line lists and the Has
 * flags are read from their counts.
 */
using System.Collections.Generic;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Handed to CancelOrder: the lines that can be canceled, those that can't, and whether the
    /// whole quote is to be canceled.
    /// </summary>
    public class QuoteCancellationInputParams
    {
        public QuoteCancellationInputParams(CancelQuoteInfo cancelQuoteInfo, List<clsLineItemMaster> cancellableLines,
            List<clsLineItemMaster> uncancellableLines, bool cancelEntireQuote)
        {
            CancelQuoteInfo = cancelQuoteInfo;
            // Null lists become empty lists, so HasCancellableLines and HasUncancellableLines can
            // count them without a null check; passing null gives false.
            CancellableLines = cancellableLines ?? new List<clsLineItemMaster>();
            UncancellableLines = uncancellableLines ?? new List<clsLineItemMaster>();
            CancelEntireQuote = cancelEntireQuote;
        }

        public CancelQuoteInfo CancelQuoteInfo { get; private set; }
        public List<clsLineItemMaster> CancellableLines { get; private set; }
        public List<clsLineItemMaster> UncancellableLines { get; private set; }
        public bool HasCancellableLines { get { return CancellableLines.Count > 0; } }
        public bool HasUncancellableLines { get { return UncancellableLines.Count > 0; } }
        /// <summary>
        /// Unlike the other properties, this flag has a public setter, so it can still be changed
        /// after construction.
        /// </summary>
        public bool CancelEntireQuote { get; set; }
    }
}
