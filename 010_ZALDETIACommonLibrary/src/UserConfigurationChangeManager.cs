namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Collects the configuration changes suggested for a quote.
    /// </summary>
    public class UserConfigurationChangeManager
    {
    }
}
