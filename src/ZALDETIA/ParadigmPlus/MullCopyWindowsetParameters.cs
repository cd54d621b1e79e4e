// Missing type of the configurator engine (PK library hook parameters), written from its callers in the WPF configurator controls (016).
namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A copy of a windowset mulled to the group at the chosen sites.</summary>
    public class MullCopyWindowsetParameters
    {
        public MullCopyWindowsetParameters(AWindowGroup WindowGroup, MullingSiteList MullingSites, AWindowset SelectedWindowSet, AWindowset CopiedWindowSet)
        {
            this.WindowGroup = WindowGroup;
            this.MullingSites = MullingSites;
            this.SelectedWindowSet = SelectedWindowSet;
            this.CopiedWindowSet = CopiedWindowSet;
        }

        public AWindowGroup WindowGroup { get; private set; }
        public MullingSiteList MullingSites { get; private set; }
        public AWindowset SelectedWindowSet { get; private set; }
        public AWindowset CopiedWindowSet { get; private set; }
    }
}
