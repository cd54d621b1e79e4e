// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System.Collections.Generic;
using System.Data;
using ZALDETIA.ResourceSchedulingClassLibrary;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed to the resource-scheduling search; the hook loads its rows into SearchResults.</summary>
    public class RunResourceSchedulingSearchParameters
    {
        public RunResourceSchedulingSearchParameters(ResourceSchedulingConfiguration resourceSchedulingConfig, Dictionary<string, object> filters, Dictionary<string, object> customFilters, DataTable searchResults)
        {
            ResourceSchedulingConfig = resourceSchedulingConfig;
            Filters = filters;
            CustomFilters = customFilters;
            SearchResults = searchResults;
        }

        public ResourceSchedulingConfiguration ResourceSchedulingConfig { get; private set; }
        public Dictionary<string, object> Filters { get; private set; }
        public Dictionary<string, object> CustomFilters { get; private set; }
        public DataTable SearchResults { get; private set; }
    }
}
