// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using ZALDETIA.CommonLibrary.Quotation;

namespace AlviLin
{
    /// <summary>What the background lead-time call works on: the quote and the server's connection string.</summary>
    public class CalculateLeadTimeParameter
    {
        public CalculateLeadTimeParameter(clsQuotation quote, string sqlConnectionString)
        {
            Quote = quote;
            SQLConnectionString = sqlConnectionString;
        }

        public clsQuotation Quote { get; private set; }
        public string SQLConnectionString { get; private set; }
    }
}
