// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace AlviLin
{
    /// <summary>The customer's own columns of the resource-scheduling search (numbered after the program's columns).</summary>
    public enum VALDENORResourceSchedulingSearchColumn
    {
        TradeDay = 1000,
        ServiceCommunity = 1001
    }
}
