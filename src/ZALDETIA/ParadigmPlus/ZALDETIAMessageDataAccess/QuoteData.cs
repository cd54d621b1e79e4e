using System;

namespace ZALDETIA.ParadigmPlus.ZALDETIAMessageDataAccess
{
    /// <summary>What a server message says of the quote it answers: its number on the server and when it was stored.</summary>
    public class QuoteData
    {
        public string UserQuoteNumber { get; set; }

        public DateTime LastServerUpdate { get; set; }
    }
}
