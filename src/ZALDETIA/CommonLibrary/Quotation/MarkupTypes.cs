namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a quote's customer prices are marked up from dealer prices.
    /// </summary>
    public enum MarkupTypes
    {
        Both,
        Percentage,
        Division,
        /// <summary>The customer price is marked up from a custom dealer price (a customer custom price may be entered).</summary>
        CustomerMarkupBasedOffCustomDealerPrice,
        Percent = Percentage,
        CostPlus,
        PercentageFromDealer
    }
}
