namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A special order status as configured: its ID, name, what it applies to and whether new
    /// special orders get it.
    /// </summary>
    public class SpecialOrderStatusInfo
    {
        public int ID { get; set; }
        public string Name { get; set; }
        public SpecialOrderTypes Type { get; set; }
        public bool IsDefault { get; set; }
    }
}
