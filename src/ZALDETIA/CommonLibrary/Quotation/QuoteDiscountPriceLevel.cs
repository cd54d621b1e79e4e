namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Which price a quote discount comes off.
    /// </summary>
    public enum QuoteDiscountPriceLevel
    {
        Dealer = 0,
        Customer = 1
    }
}
