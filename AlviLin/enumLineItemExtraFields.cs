// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace AlviLin
{
    /// <summary>The slots of a line item's ExtraFields that hold the customer's values.</summary>
    public static class enumLineItemExtraFields
    {
        public const int PackagedScreenQuantity = 5;
        public const int HandleQuantity = 6;
    }
}
