// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Tag of a guided product selection series family node: the family and its window sets.</summary>
    public class GpsSeriesFamilyNodeData
    {
        public int SeriesFamilyID { get; set; }
        public string SeriesFamilyBackendName { get; set; }
        public HashSet<int> WindowSetIDs { get; set; }
    }
}
