using System;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// A quote as the dealer-integration (export) lists show it: its numbers and names, status and
    /// whether and when it was integrated.
    /// </summary>
    public class QuotesDealerIntegrationData
    {
        public Guid QuoteID { get; set; }
        public string QuoteNumber { get; set; }
        public string ProjectName { get; set; }
        public string QuoteName { get; set; }
        public string PONumber { get; set; }
        /// <summary>The quote's QuoteStatus as a number.</summary>
        public int Status { get; set; }
        public bool IntegrationStatus { get; set; }
        /// <summary>DateTime.MinValue while the quote was never integrated.</summary>
        public DateTime IntegrationDate { get; set; }
    }
}
