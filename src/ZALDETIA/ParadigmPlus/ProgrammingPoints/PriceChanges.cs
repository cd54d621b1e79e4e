namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>
    /// The price change a global pricing change applies (ValidateGlobalChangesPricing checks it).
    /// </summary>
    public class PriceChanges
    {
    }
}
