namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Where BeforeUpdateMargin is called from.
    /// </summary>
    public enum BeforeUpdateMarginParametersTypes
    {
        BeforeUpdateMargin,
        UpdateLineItemDealerPricing
    }
}
