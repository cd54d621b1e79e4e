// Missing type written from its callers (the customer programming points PeldaRo, part 041).

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>The customer's own discounts; Success is false when the hook gave none.</summary>
    public class GetCustomDiscountsResults
    {
        public bool Success { get; set; }
    }
}
