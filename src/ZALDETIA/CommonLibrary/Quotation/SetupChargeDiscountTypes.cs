namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Where the dealer discount of a setup charge comes from.
    /// </summary>
    public enum SetupChargeDiscountTypes
    {
        None,
        GlobalDiscount,
        ItemPricingDiscount
    }
}
