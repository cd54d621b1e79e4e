// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>What is out of date in a quote's line items.</summary>
    [System.Flags]
    public enum OutOfDateReasons
    {
        None = 0,
        PricingOutOfDate = 1
    }
}
