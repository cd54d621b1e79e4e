namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// One vendor's part number, description and cost for an item.
    /// </summary>
    public class VendorPart
    {
        public VendorPart()
        {
            VendorName = "";
            VendorPartNumber = "";
            VendorPartDescription = "";
        }

        public string VendorName { get; set; }
        public string VendorPartNumber { get; set; }
        public string VendorPartDescription { get; set; }
        public decimal Cost { get; set; }
    }
}
