// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Where an update of line items to the latest product knowledge was started from.</summary>
    public enum UpdateLocations
    {
        None,
        RunCustomIntegration
    }
}
