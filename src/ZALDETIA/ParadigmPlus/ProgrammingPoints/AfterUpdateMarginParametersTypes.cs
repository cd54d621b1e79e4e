namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// Where AfterUpdateMargin is called from.
    /// </summary>
    public enum AfterUpdateMarginParametersTypes
    {
        UpdateLineItemDealerPricing
    }
}
