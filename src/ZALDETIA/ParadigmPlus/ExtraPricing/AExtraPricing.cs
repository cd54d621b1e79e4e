namespace ZALDETIA.ParadigmPlus.ExtraPricing
{
    /// <summary>
    /// A customer's extra pricing data kept with a quote.
    /// </summary>
    public abstract class AExtraPricing
    {
    }
}
