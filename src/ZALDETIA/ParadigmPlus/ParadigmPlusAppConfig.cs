// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary.Brands;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>The application settings the PK data layer runs with.</summary>
    [Serializable]
    public class ParadigmPlusAppConfig
    {
        public bool UseProductGroupDates { get; set; }
        public bool UseTokenFiltering { get; set; }
        public bool ApplyUnansweredInsteadOfDefaultAnswer { get; set; }
        public bool LogPKCacheLoadingErrors { get; set; }
        public ZALDETIA.ParadigmPlus.Data.PKCacheUsageOptions LogPKCacheUsage { get; set; }
        public bool WindowGrilleAppsAndGrillePatternsContainGenericObjects { get; set; }
        public Brand Brands { get; set; }
        public bool UseExtendedMullDatabaseStructure { get; set; }
        public string CommentDefaultValue { get; set; }
        public bool CacheNFRCDataToFileSystem { get; set; }
        public object SharedDatabasesForTerminalServices { get; set; }
        public bool AllowLooks { get; set; }
        public bool EnableMarketingText { get; set; }
        public object PKCacheExclusion { get; set; }
        public bool SetParentWindowsetOnLoad { get; set; }
        public int CalculateStartYsVersion { get; set; }
        public bool ShowAlignedWithMull { get; set; }
        public bool UseRaptorDB { get; set; }
        public string PKCustomSetupChargeName { get; set; }
        public int LoadedBrandID { get; set; }
        public int CommandTimeOut { get; set; }
        public bool UseSharedAppFolderForTerminalServices { get; set; }
    }
}
