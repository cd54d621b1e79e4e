namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The hooks of the quote helpers (copy, alternate, pricing, global changes, service orders,
    /// cancel). Each default lets the program go on unchanged.
    /// </summary>
    public abstract partial class AProgrammingPoints
    {
        /// <summary>Asks the user to confirm canceling the quote's lines and cancels them.</summary>
        public virtual bool CancelOrder(QuoteCancellationInputParams quoteCancelParams)
        {
            return ProgrammingPointHelperClasses.ProcessQuoteCancelledStatusChange(quoteCancelParams);
        }

        /// <summary>Asks the user to confirm uncanceling the quote's lines and uncancels them.</summary>
        public virtual bool UncancelOrder(QuoteUncancellationInputParams quoteUncancelParams)
        {
            return ProgrammingPointHelperClasses.ProcessQuoteUncancelledStatusChange(quoteUncancelParams);
        }
    }
}
