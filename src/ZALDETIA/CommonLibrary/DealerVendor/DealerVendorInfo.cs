namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// The dealer vendor a line item master is bought from (VendorID 0: none).
    /// </summary>
    public class DealerVendorInfo
    {
        public int VendorID { get; set; }
    }
}
