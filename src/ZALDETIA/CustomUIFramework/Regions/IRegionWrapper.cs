using System.Collections.Generic;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;

namespace ZALDETIA.CustomUIFramework.Regions
{
    /// <summary>
    /// A custom region placed on one of the program's forms.
    /// </summary>
    public interface IRegionWrapper
    {
        string RegionName { get; }

        /// <summary>The modules loaded into the region.</summary>
        IList<IModule> Modules { get; }

        /// <summary>The aggregator through which the host and the region's modules talk.</summary>
        IEventAggregator RegionEventAggregator { get; }
    }
}
