namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// Where a part's pricing unit of measure comes from, stored by number in Parts.PricingUnitOfMeasureSource.
    /// </summary>
    public enum PartUnitOfMeasureSource : byte
    {
    }
}
