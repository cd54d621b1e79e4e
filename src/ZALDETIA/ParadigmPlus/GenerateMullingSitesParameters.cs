// Missing type of the PK library hooks (root src/), written from its callers (the mull joinery configurator of 029).
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Parameters of AVSALibrary.GetMullingSiteSettings: the geometry of a window group's mulling sites.</summary>
    public class GenerateMullingSitesParameters
    {
        public GenerateMullingSitesParameters(AWindowGroup WindowGroup)
        {
            this.WindowGroup = WindowGroup;
        }

        public AWindowGroup WindowGroup { get; private set; }

        /// <summary>Thickness of a site drawn along a mull, in the drawing's units.</summary>
        public float SiteThickness { get; set; }
    }
}
