using System;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A stored quote as a search lists it.
    /// </summary>
    public class QuoteArchiveBase
    {
        public Guid QuotationID { get; set; }
        public string ProjectName { get; set; }
        public string QuotationName { get; set; }
        public int QuoteNumber { get; set; }
        public Guid ClientID { get; set; }
        public DateTime LastModified { get; set; }
    }
}
