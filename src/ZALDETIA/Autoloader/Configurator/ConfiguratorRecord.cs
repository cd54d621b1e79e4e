namespace ZALDETIA.Autoloader.Configurator
{
    /// <summary>A configurator the manifest lists for the Configurators table of the local database.</summary>
    public class ConfiguratorRecord
    {
        public int ConfiguratorID { get; set; }

        public int ConfiguratorVersion { get; set; }

        public string ConfiguratorPath { get; set; }
    }
}
