using ZALDETIA.CustomUIFramework.Events;

namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>What a module is given when its region loads.</summary>
    public interface IModuleInitializationInfo
    {
        /// <summary>The host's parameters for the region (its context).</summary>
        object ModuleInitializationArgs { get; }

        IEventAggregator RegionEventAggregator { get; }

        IEventAggregator GlobalEventAggregator { get; }
    }
}
