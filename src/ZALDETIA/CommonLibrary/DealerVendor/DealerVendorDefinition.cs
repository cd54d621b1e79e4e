namespace ZALDETIA.CommonLibrary.DealerVendor
{
    /// <summary>
    /// A dealer vendor as configured: its ID, kind, name and icon (the line-item list shows the
    /// icon of a dealer-vendor line).
    /// </summary>
    public class DealerVendorDefinition
    {
        public int VendorID { get; set; }
        public DealerVendorType Type { get; set; }
        public string Name { get; set; }
        public System.Drawing.Bitmap Icon { get; set; }

        /// <summary>The spelling the line-item list uses for VendorID.</summary>
        public int ID
        {
            get { return VendorID; }
        }
    }
}
