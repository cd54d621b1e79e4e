namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>Places one module into one named region.</summary>
    public class ModuleRegionMap
    {
        public ModuleInfo ModuleInfo { get; set; }

        public string RegionName { get; set; }
    }
}
