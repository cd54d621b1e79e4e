namespace TelreRex
{
    /// <summary>
    /// An item of the customer's item list (VALDENOR_Item): its number and long description.
    /// </summary>
    public class SKU
    {
        public string SKUNumber { get; set; }
        public string Description { get; set; }
    }
}
