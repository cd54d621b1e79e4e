// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace AlviLin
{
    /// <summary>The numbers of the client extra fields that hold the customer's values.</summary>
    public enum enumClientExtraFields
    {
        BusinessSegment = 6
    }
}
