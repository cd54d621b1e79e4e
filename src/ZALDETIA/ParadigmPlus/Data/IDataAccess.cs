// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The catalogue data access as the PK libraries see it; LocalDataAccess and RemoteDataAccess implement it.</summary>
    public interface IDataAccess
    {
        int CurrentBrandID { get; }
        bool CreatingPKCache { get; set; }
        Hashtable ProductGroups { get; }
        object GetGrilleAppClass(int GAI, string monikeranddll);
        object GetGrillePatternClass(int GPI, string monikeranddll);
        object GetLibrary();
        ManufacturerMeasurementTypes UserMeasurementType { get; }
        ManufacturerMeasurementTypes BackendMeasurementType { get; }
        TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, int TokenID);
        TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets, List<int> RestrictToWindowSetIDs);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters);
    }
}
