// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>One entry of a quote history.</summary>
    public class HistoryEntry
    {
        public HistoryEntry()
        {
        }

        /// <summary>A new entry of the quote's history.</summary>
        public HistoryEntry(Guid QuoteID)
        {
            this.ID = Guid.NewGuid();
            this.QuoteID = QuoteID;
        }

        public Guid ID { get; set; }
        public Guid QuoteID { get; set; }
        public HistoryAction HistoryAction { get; set; }
        public string Note { get; set; }
    

        #region Used by the workflow engine (part 022)
        public string UserName { get; set; }

        /// <summary>The quote's status when the entry was made.</summary>
        public QuoteStatus Status { get; set; }
        #endregion
    }
}
