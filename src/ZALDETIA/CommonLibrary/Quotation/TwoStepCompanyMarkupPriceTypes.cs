namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Which price a two-step company marks up from.
    /// </summary>
    public enum TwoStepCompanyMarkupPriceTypes
    {
    }
}
