// Missing type of the configurator engine (PK library hook parameters), written from its callers in the WPF configurator controls (016).
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A copy of one window mulled to the group at the chosen sites.</summary>
    public class MullCopyWindowParameters
    {
        public MullCopyWindowParameters(AWindowGroup WindowGroup, MullingSiteList MullingSites, AWindow SelectedWindow, AWindow CopiedWindow)
        {
            this.WindowGroup = WindowGroup;
            this.MullingSites = MullingSites;
            this.SelectedWindow = SelectedWindow;
            this.CopiedWindow = CopiedWindow;
        }

        public AWindowGroup WindowGroup { get; private set; }
        public MullingSiteList MullingSites { get; private set; }
        public AWindow SelectedWindow { get; private set; }
        public AWindow CopiedWindow { get; private set; }
    }
}
