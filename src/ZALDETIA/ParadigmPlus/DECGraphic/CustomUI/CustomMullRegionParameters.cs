// Missing type of the DEC configurator (part 016), written from its callers (the mull joinery module of 029).
using System.Windows;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus.DECGraphic.CustomUI
{
    /// <summary>
    /// What the configurator hands to a module in its custom mull region: the window group being configured and
    /// the configurator's window, styles, settings and user.
    /// </summary>
    public class CustomMullRegionParameters
    {
        public AWindowGroup WindowGroup { get; set; }
        public clsUser User { get; set; }
        public ConfiguratorAppObject ConfigAppObject { get; set; }
        public CustomRegionConfiguration Configuration { get; set; }
        /// <summary>The configurator's window; a module's dialog takes its title and is owned by it.</summary>
        public System.Windows.Window ParentForm { get; set; }
        /// <summary>The configurator's themed styles (see UIHelper.GetStyle).</summary>
        public ResourceDictionary ParentStyles { get; set; }
    }
}
