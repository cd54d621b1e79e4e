// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>The quote was cloned for price differences.</summary>
    public class QuoteClonedEventArgs : EventArgs
    {
        /// <summary>The copy of the quote the price differences were worked out on.</summary>
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
    }
}
