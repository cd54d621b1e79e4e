/*
 * Holds a region's name and aggregator, which LoadCustomRegion gives to the constructor, and the
 * modules it loads into the region.
 */
using System.Collections.Generic;
using ZALDETIA.CustomUIFramework.Events;
using ZALDETIA.CustomUIFramework.Modularity;

namespace ZALDETIA.CustomUIFramework.Regions
{
    /// <summary>A region loaded by ABootstrapper.LoadCustomRegion.</summary>
    public class RegionWrapper : IRegionWrapper
    {
        private readonly List<IModule> m_lModules = new List<IModule>();

        public RegionWrapper(string RegionName, IEventAggregator RegionEventAggregator)
        {
            this.RegionName = RegionName;
            this.RegionEventAggregator = RegionEventAggregator;
        }

        public string RegionName { get; private set; }

        /// <summary>
        /// Returns the inner list itself rather than a copy, so LoadCustomRegion and any other
        /// holder can add or remove modules through it.
        /// </summary>
        public IList<IModule> Modules
        {
            get { return m_lModules; }
        }

        public IEventAggregator RegionEventAggregator { get; private set; }
    }
}
