namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// An item's stock in one sub-location (bin) of a location; LocationID is the location's branch.
    /// </summary>
    public class SubLocationForItem
    {
        public SubLocationForItem()
        {
            Name = "";
            Code = "";
        }

        public int ID { get; set; }
        public int LocationID { get; set; }
        public string Name { get; set; }
        public string Code { get; set; }
        public double Quantity { get; set; }
        public int BackflushOrder { get; set; }
        public int BackflushPriority { get; set; }
        public bool IsDeleted { get; set; }
    }
}
