namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// How the parts configurator behaves; Express shows a reduced tree.
    /// </summary>
    public enum PartConfiguratorBehaviorType
    {
        Standard = 0,
        Express,
    }
}
