namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The kind of item a quote discount item-level total belongs to.
    /// </summary>
    public enum QuoteDiscountItemLevelTotalTypes
    {
        LineItem = 0,
        SetupCharge = 1
    }
}
