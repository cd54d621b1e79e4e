namespace ZALDETIA.AutoloaderLib.Shared.DatabaseAccessLibrary
{
    /// <summary>A PK vendor as the update service names it.</summary>
    public class PKVendorInfo
    {
        public string BackendName { get; set; }
    }
}
