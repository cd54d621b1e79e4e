namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a quote discount's value is a percentage or an amount.
    /// </summary>
    public enum QuoteDiscountValueType
    {
        FixedPercentage = 0,
        FixedAmount = 1
    }
}
