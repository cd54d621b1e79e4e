namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// Which configurator interface a global change goes through: the one of configurators
    /// before 4.3 (CallConfigurator), or the configurator of each line's brand.
    /// </summary>
    public enum GlobalChangesContext
    {
        IsPre4_3,
        ByBrand
    }
}
