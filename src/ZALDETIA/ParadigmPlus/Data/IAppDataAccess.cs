// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus.Data
{
    /// <summary>The catalogue (PK) data access the configurator works through; LocalDataAccess and RemoteDataAccess implement it.</summary>
    public interface IAppDataAccess : IDataAccess
    {
        ConfigNameValue ConfigNameValues { get; }
        string UserSecurityXML { get; }
        ZALDETIA.User.clsUser UserObject { get; }
        string WorkingPath { get; set; }
        bool DebugMode { get; set; }
        string OperatingPath { get; set; }
        string AppDomainPrivatePath { get; set; }
        /// <summary>
        /// Write-only: callers can hand in a cache but cannot read it back through this interface,
        /// and because the value is typed object, the compiler accepts any type.
        /// </summary>
        object PKDataCache { set; }
        PricingVersions PricingVersion { get; set; }
        string AppPath { get; set; }
        string AppMDBPath { get; set; }
        string AppImagesPath { get; set; }
        string ConfiguratorPath { get; set; }
        string PKPath { get; set; }
        string PKMDBPath { get; set; }
        bool InSunRoomConfigurator { get; set; }
        string ConfiguratorImagesPath { get; set; }
        object GetLibrary();
        /// <summary>
        /// Returns nothing, so its effects show up only in the arguments it was given or in the
        /// implementing object; the cache, the exclusions, the DLL list and the already-cached IDs
        /// all come from the caller.
        /// </summary>
        void GeneratePKCache(PKDataCache cache, List<PKDLLTypes> exclusions, PKDLLInfoByVersionList dllList, List<int> alreadyCached);
        /// <summary>
        /// Matches the signature of IDisposable.Dispose, so RemoteDataAccess, which also lists
        /// IDisposable, meets both contracts with one public method.
        /// </summary>
        void Dispose();

        // The calls of the configurator business logic (012/019); LocalDataAccess and RemoteDataAccess hold them.
        string GetWindowSetName(int WindowSetID);
        int GetGrilleQuestionGroupOrder();
        void UpdatePreference(int BrandID, string GroupBackendName, string GroupName, string HeaderName, string QuestionName, string AnswerName, string AnswerValue);
        /// <summary>
        /// Typed object, like GetWindowGroup and GetWindowGroupStandardObject, so callers must cast
        /// the result to the type they expect.
        /// </summary>
        object GetWindowSet(int WSID);
        object GetWindowGroup();
        int CurrentBrandID { get; }
        bool IsNomenclatureBrand { get; }
        int GetNomenclatureVersionID(NomenclatureVersion nomenclatureVersion);
        string TranslateMessage(string defaultValue, string keyColumnValue, TranslationTables translationTable, string toTranslateColumnName);
        NomenclatureVersion GetEffectiveNomenclatureVersion(int nomenclatureWSID);
        NomenclatureVersionList GetEffectiveNomenclatureVersions();
        string LoadConfiguratorSettingsValue(string Key);
        void LoadBrandConfigurationFile();
        Dictionary<int, List<RetailProductCategoryMapping>> GetRetailProductCategoryMappings();
        List<string> GetNomenclatureBackendNamesForWindowSet(int wsid);
        HashSet<int> GetFilteredWindowSetIDs();
        Dictionary<QAPair, NomenclatureMappingRuleList> GetAllNomenclatureMappingRulesPerNomenclatureAnswer(int versionID);
        string ConfiguratorImagesRelativePath { get; set; }
        NomenclatureSearchResultList RunNomenclatureSearch(int versionID, QAPairList questionCriteria);
        bool PruneNomenclatureProductSearchTree(TreeNodeList tree, HashSet<int> skipIDs);
        List<string> LoadMarketingTextForNode(int nodeID, InTreeTypes nodeType, string orderByQuery);
        bool IsWindowSetsQuickcodesAtRoot();
        Dictionary<int, NomenclatureTreeNodeAnswerGroups> GetTreeNodesToAnswerIDsForVersion(string backendName);
        HashSet<int> GetTouchQuoteProductWindowsetFiltering(int productID);
        string GetTokenNodeName(int ID);
        int GetTokenNodeID(string Name);
        TreeNodeList GetProductCategoryNodes();
        List<GpsWindowSetMapping> GetGuidedProductSelectionMappingsForVersion(NomenclatureVersion nomenclatureVersion);
        bool DoesNomenclatureVersionsToWindowSetsContainWSID(int versionID, int wsid);
        /// <summary>
        /// Seven BuildProductTreeList overloads start here; each takes LoadWindowsetsIntoTree and
        /// TokenID, and they differ only in the other parameters, such as filters, a pruning flag,
        /// a window set restriction list, a window set ID or a location.
        /// </summary>
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters, bool PruneTreeNodesWithoutWindowsets);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets, List<int> RestrictToWindowSetIDs);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, bool PruneTreeNodesWithoutWindowsets);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID);
        TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, CustomLocation location, bool Opp, int TokenID);
        TreeNodeList BuildProductTreeList(bool LoadWindowsetsIntoTree, int TokenID, StackingInclusionFilterList Filters);
        TreeNodeList BuildProductTreeList(int WSID, bool LoadWindowsetsIntoTree, int TokenID);
        bool BrandContainsMappingToNomenclatureVersion(NomenclatureVersion nomenclatureVersion);
        /// <summary>
        /// Both counters are passed by ref, so the implementation can change the caller's
        /// WindowPrefsUsed and GrillePrefsUsed, and the caller should read them after the call; the
        /// first argument is typed object so that a window or a window group can be passed.
        /// </summary>
        void ApplyWindowAndGrillePreference(object windowOrWindowGroup, ref int WindowPrefsUsed, ref int GrillePrefsUsed, bool setPreferenceForStacking);
        /// <summary>
        /// Matches ICloneable.Clone, which RemoteDataAccess also lists, so one public Clone serves
        /// both interfaces; the object result needs a cast.
        /// </summary>
        object Clone();
        /// <summary>
        /// Returns void, so the display names can only come back by being added to the two lists
        /// the caller supplies; the caller must create both lists before calling.
        /// </summary>
        void GetAllGrilleAppAndGrillePatternQuestionDisplayNames(List<string> AllGrilleAppQuestions, List<string> AllGrillePatternQuestions);
        Template GetSeriesFamily(int seriesFamilyID);
        WindowSetImagesList GetWindowSetImages(int TreeID);
        // read by the WPF configurator controls (016): product-match pictures, the catalogue's publish version, preferences
        byte[] GetWindowSetImage(int WSID);
        /// <summary>
        /// The return value and the series ID come back separately: the string is returned and
        /// iSeriesID is set through the out parameter, which every implementation must assign
        /// before returning.
        /// </summary>
        string GetSeriesImage(int iWindowsetID, out int iSeriesID);
        int GetPublishVersion();
        ZALDETIA.CommonLibrary.Preferences.clsPreferencesList GetPreferences(List<int> Brands);
        // The calls of the configurator engine (011).
        ParadigmPlusAppConfig ParadigmPlusAppConfig { get; }
        System.Globalization.CultureInfo ReportsCulture { get; set; }
        object GetWindowGroupStandardObject();
        List<ProductListInfo> GetProductLists();
        /// <summary>
        /// Int32 here and in the next two members is the same type as int, so callers pass an
        /// ordinary int product list ID.
        /// </summary>
        QuestionList GetProductListQuestions(Int32 productListID);
        List<ProductListTile> GetProductListTiles(Int32 productListID);
        ProductListTile GetProductListTile(Int32 productListID, String productListTileBackendName);
    }
}
