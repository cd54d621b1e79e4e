// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Payment terms.</summary>
    public class PayTerms
    {
        /// <summary>
        /// PayTerms and PayTermsCode identify the same terms in two forms, a Guid and a text code,
        /// and callers may look them up by either.
        /// </summary>
        public Guid PayTermsID { get; set; }
        public string PayTermsCode { get; set; }
        public bool AlwaysVisible { get; set; }
        public string Abbrev { get; set; }
        public string Terms { get; set; }
        public string Notes { get; set; }
        public double DiscountPct { get; set; }
        public int DiscountDay { get; set; }
        public int InvoiceDay { get; set; }

        /// <summary>
        /// The four text fields start as empty strings, not null. The Guid starts as Guid.Empty and
        /// the numbers and flag at their defaults until a caller sets them.
        /// </summary>
        public PayTerms()
        {
            PayTermsCode = string.Empty;
            Abbrev = string.Empty;
            Terms = string.Empty;
            Notes = string.Empty;
        }
    }
}
