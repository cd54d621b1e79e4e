namespace ZALDETIA.CommonLibrary
{
    /// <summary>A vendor whose product knowledge (catalogue) is installed, with its local database file.</summary>
    public class PKVendor
    {
        public int PKVendorID { get; set; }
        public string Name { get; set; }
        public string DatabaseFile { get; set; }
    }
}
