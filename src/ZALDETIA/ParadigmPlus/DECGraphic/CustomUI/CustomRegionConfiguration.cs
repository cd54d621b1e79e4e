// Missing type of the DEC configurator (part 016), written from its callers (CustomMullRegionParameters.Configuration in 029).
namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUI
{
    /// <summary>The configurator's settings a custom region's dialogs use.</summary>
    public class CustomRegionConfiguration
    {
        /// <summary>The icon the configurator's dialogs show.</summary>
        public System.Drawing.Icon FormIcon { get; set; }
    }
}
