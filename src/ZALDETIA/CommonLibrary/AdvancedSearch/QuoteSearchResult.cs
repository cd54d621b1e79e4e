using System;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
    /// <summary>A quote found by a search (SqlSearchParameters).</summary>
    public class QuoteSearchResult
    {
        public Guid QuotationID { get; set; }
    }
}
