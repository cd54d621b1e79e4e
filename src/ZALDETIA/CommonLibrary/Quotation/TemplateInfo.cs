using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The template a quote was created from and its option quotes; each option keeps the total
    /// of the retentions that point at it.
    /// </summary>
    public class TemplateInfo
    {
        public TemplateInfo()
        {
            Options = new List<TemplateInfo>();
        }

        public Guid QuoteID { get; set; }
        public double RetentionTotal { get; set; }
        public List<TemplateInfo> Options { get; private set; }

        public void ResetRetentionTotals()
        {
            RetentionTotal = 0;
            foreach (TemplateInfo option in Options)
                option.ResetRetentionTotals();
        }

        /// <summary>
        /// The option (at any depth) with the given quote ID, or null.
        /// </summary>
        public TemplateInfo FindOptionByQuoteID(Guid quoteID)
        {
            foreach (TemplateInfo option in Options)
            {
                if (option.QuoteID == quoteID)
                    return option;
                TemplateInfo found = option.FindOptionByQuoteID(quoteID);
                if (found != null)
                    return found;
            }
            return null;
        }
    }
}
