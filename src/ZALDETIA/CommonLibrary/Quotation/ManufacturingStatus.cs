// Missing type written from its callers (the customer programming points PeldaRo, part 041).
namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>The manufacturing states of a line item (clsLineItem.ManufacturingStatus) that the add-ons test for.</summary>
    public static class ManufacturingStatus
    {
        public const int New = 0;
        public const int Planned = 1;
    }
}
