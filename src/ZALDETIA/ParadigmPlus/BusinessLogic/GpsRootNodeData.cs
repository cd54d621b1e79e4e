// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Tag of the guided product selection root node: the nomenclature version and the brands' product trees.</summary>
    public class GpsRootNodeData
    {
        public NomenclatureVersion Version { get; set; }
        public TreeNodeList BrandProductTrees { get; set; }
        public bool MappingsHaveBeenCreated { get; set; }
    }
}
