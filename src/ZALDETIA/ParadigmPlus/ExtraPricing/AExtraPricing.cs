namespace ZALDETIA.ParadigmPlus.ExtraPricing
{
    /// <summary>
    /// A customer's extra pricing data kept with a quote.
    /// </summary>
    public abstract class AExtraPricing
    {
        /// <summary>Carries the customer's extra pricing data over to a copy of a quote.</summary>
        public abstract void QuoteCopy(ZALDETIA.CommonLibrary.Quotation.clsQuotation CopyQuote);
    }
}
