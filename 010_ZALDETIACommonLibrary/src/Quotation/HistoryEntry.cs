// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>One entry of a quote history.</summary>
    public class HistoryEntry
    {
        public Guid ID { get; set; }
        public Guid QuoteID { get; set; }
        public HistoryAction HistoryAction { get; set; }
        public string Note { get; set; }
    }
}
