// Missing type of the common library, written from its callers (009 hands it out when a line is
// configured, 011 fills it): what is recorded about one configuring session.
namespace ZALDETIA.CommonLibrary.PerformanceData
{
    public class ConfigurationSessionPerformanceInfo
    {
        /// <summary>The session ran in the UX configurator.</summary>
        public bool UseUXConfigurator { get; set; }
    }
}
