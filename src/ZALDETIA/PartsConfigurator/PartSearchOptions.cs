using System;
using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator
{
    /// <summary>
    /// What a part search looks for: number and description words, tree nodes, a client's stock,
    /// and the order of the results.
    /// </summary>
    public class PartSearchOptions
    {
        public string PartNumber { get; set; }
        public string Description { get; set; }
        public List<PartTreeNode> PartTreeNodes { get; set; }
        public Guid? ClientID { get; set; }
        public StockItemSearchOption StockOption { get; set; }
        public PartSearchOrderBy OrderBy { get; set; }
        public bool OrderByAscending { get; set; }
    }
}
