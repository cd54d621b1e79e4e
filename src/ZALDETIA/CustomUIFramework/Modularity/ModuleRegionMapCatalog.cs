using System;
using System.Collections.Generic;

namespace ZALDETIA.CustomUIFramework.Modularity
{
    /// <summary>The module-to-region mappings of a bootstrapper, in the order they were added.</summary>
    public class ModuleRegionMapCatalog
    {
        private readonly List<ModuleRegionMap> m_lMappings = new List<ModuleRegionMap>();

        public IList<ModuleRegionMap> Mappings
        {
            get { return m_lMappings.AsReadOnly(); }
        }

        public void AddMapping(ModuleRegionMap Map)
        {
            m_lMappings.Add(Map);
        }

        /// <summary>The mappings of a region; the name must match exactly.</summary>
        public List<ModuleRegionMap> GetMappings(string RegionName)
        {
            return m_lMappings.FindAll(m => string.Equals(m.RegionName, RegionName, StringComparison.Ordinal));
        }
    }
}
