using System.Collections.Generic;

namespace ZALDETIA.PartsConfigurator.Data
{
    /// <summary>
    /// The parts catalogue's data access as the configurator uses it.
    /// </summary>
    public interface IDataAccess
    {
        bool DebugMode { get; set; }

        /// <summary>The parts database of the PK brand's vendor: 0 the main one, -1 none.</summary>
        int GetAdditionalDataBaseID(int PKBrandID);

        /// <summary>The whole tree of one parts database.</summary>
        List<PartTreeNode> GetAllTreeNodes(int AdditionalDatabaseID);

        /// <summary>The part tree node a window tree node or window set is mapped to, with its parents when asked.</summary>
        List<ListTreeParent> GetMappedTreePosition(string WindowTreeID, string WindowSetID, int PKBrandID, bool LoadParentHierarchy);
    }
}
