/*
 * Carries the three values LoadCustomRegion builds for each module: the host's context object, the
 * region's own aggregator, and the bootstrapper's global aggregator.
 */
using ZALDETIA.CustomUIFramework.Events;

namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>The initialization info ABootstrapper hands each module it loads.</summary>
    public class ModuleInitializationInfo : IModuleInitializationInfo
    {
        /// <summary>
        /// The arguments are stored without checks, so a module can receive a null context when the
        /// host passes one.
        /// </summary>
        public ModuleInitializationInfo(object ModuleInitializationArgs, IEventAggregator RegionEventAggregator, IEventAggregator GlobalEventAggregator)
        {
            this.ModuleInitializationArgs = ModuleInitializationArgs;
            this.RegionEventAggregator = RegionEventAggregator;
            this.GlobalEventAggregator = GlobalEventAggregator;
        }

        public object ModuleInitializationArgs { get; private set; }

        public IEventAggregator RegionEventAggregator { get; private set; }

        public IEventAggregator GlobalEventAggregator { get; private set; }
    }
}
