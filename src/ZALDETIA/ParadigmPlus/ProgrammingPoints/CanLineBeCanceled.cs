// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Whether a line may be canceled.</summary>
    public enum CanLineBeCanceled
    {
        Yes,
        No
    }
}
