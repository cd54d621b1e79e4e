namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// The parts configurator's settings.
    /// </summary>
    public class PartsAppConfig
    {
        public PartsAppConfig()
        {
            NonStockPartType = "";
        }

        /// <summary>Limit parts and tree nodes to the token the data access was opened with.</summary>
        public bool UseTokenFiltering { get; set; }

        /// <summary>The PartsToClients.PartType value that marks a non-stock part.</summary>
        public string NonStockPartType { get; set; }

        /// <summary>Show every brand when the security names none.</summary>
        public bool ReturnAllBrandsIfNoneSpecifiedInSecurity { get; set; }

        public PartConfiguratorBehaviorType PartConfiguratorBehaviorType { get; set; }
    }
}
