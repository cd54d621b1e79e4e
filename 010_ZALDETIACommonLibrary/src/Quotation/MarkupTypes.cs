namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// How a quote's customer prices are marked up from dealer prices.
    /// </summary>
    public enum MarkupTypes
    {
        Both,
        Percentage,
        Division
    }
}
