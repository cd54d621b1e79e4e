// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Why line items are being updated.</summary>
    public enum LineItemsOutOfDateReason
    {
        GenericUpdate
    }
}
