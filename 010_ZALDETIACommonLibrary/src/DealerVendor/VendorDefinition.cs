namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// A dealer vendor as configured: its ID and kind.
    /// </summary>
    public class VendorDefinition
    {
        public int VendorID { get; set; }
        public DealerVendorType Type { get; set; }
    }
}
