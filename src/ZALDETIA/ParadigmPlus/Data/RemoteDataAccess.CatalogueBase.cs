using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Data.SqlTypes;

using RaptorDB;

using ZALDETIA.ParadigmPlus;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.StockUnitDataAccess;


using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.Data.Cache;

namespace ZALDETIA.ParadigmPlus.Data
{
	/// <summary>
	/// This class contains all methods defined in the DataAccessInterface that
	/// make remote calls to the server and use Remoting to obtain their information.
	/// </summary>
	public partial class RemoteDataAccess : IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
    }

    /// <summary>
    /// The fields, construction, settings and disposal that the catalogue data access on the server
    /// (RemoteDataAccess) and on the local catalogue (LocalDataAccess) share; TDataAccess is the kind
    /// each keeps per brand, TConnection the connection it opens.
    /// </summary>
    public abstract partial class ACatalogueDataAccess<TDataAccess, TConnection> where TConnection : IDbConnection
    {
        #region Variables and constructor

        /// <summary>
        /// Path for the master data database.
        /// </summary>
        private string m_sDatabasePath = string.Empty;

        /// <summary>
        /// Threading lock.
        /// </summary>
        internal readonly Object m_sLocker = new Object ();

        /// <summary>
        /// Base path for images
        /// </summary>
        internal string sBasePath = "";

        /// <summary>
        /// Private path for images.
        /// </summary>
        internal string privatepath = "";

        internal Dictionary<int, List<List<string>>> m_QuestionFilteringLookupTable;

        /// <summary>
        /// This cache handles information about window sets and zero-height
        /// windows.
        /// </summary>
        internal ZALDETIA.ParadigmPlus.ZALDETIACache oCache;

        /// <summary>
        /// The parametric cache keeps track of information that deals with
        /// parametric windows.
        /// </summary>
        internal ZALDETIA.ParadigmPlus.ZALDETIACache oParametricCache;

        //NFRC Cache
        internal ZALDETIA.ParadigmPlus.ZALDETIACacheGeneric<NFRCQuestionSet, Tuple<NFRCCacheResults, List<NFRCAnswerValues>>> NFRC_Cache;

        /// <summary>
        /// An instance of AVSALibrary in the Masterpoint database.  This pointer
        /// exists so that an AVSALibrary can be constructed at the beginning of the
        /// call and reused throughout for acceleration.
        /// </summary>
        internal AVSALibrary libraryobject = null;

        /// <summary>
        /// The markup date for the program
        /// </summary>
        internal DateTime m_dtMarkupDate;

        /// <summary>
        /// This is the effective date of things; could be the markup date, the
        /// last modified date, or something else entirely.
        /// </summary>
        internal DateTime dtEffectiveDate;

        /// <summary>
        /// A place to cache the user interface type
        /// </summary>
        internal ManufacturerMeasurementTypes m_eUserType;

        /// <summary>
        /// A place to cache the backend interface type
        /// </summary>
	    internal ManufacturerMeasurementTypes m_eBackendType;

        /// <summary>
        /// Debug mode is used when the software is in development.
        /// </summary>
        internal bool debugmode = false;

        internal ManufacturerMeasurementTypes UserType = ManufacturerMeasurementTypes.DecimalInches;

        /// <summary>
        /// This is the Database location as found in the WindowTestSuite
        /// connections.xml file.
        /// </summary>
        internal string sDataBaseLocation;

        /// <summary>
        /// This is the BrabeRen database for the storing of BrabeRen
        /// H&T products.
        /// </summary>
        internal string m_sBrabeRenDB;

        /// <summary>
        /// The configurator context that this data access object represents.
        /// </summary>
        internal ZALDETIA.CommonLibrary.WebConfiguratorContext m_eWebContext;

        /// <summary>
        /// Whether this PK version uses the new dimension pricing tables.
        /// </summary>
        internal bool m_bNewDimPricingTable = false;

        /// <summary>
        /// A nullable property that represents whether this remote data
        /// access represents a masterpoint environment or not.
        /// </summary>
        internal bool? m_IsMasterpointEnvironment = null;

        /// <summary>
        /// A nullable property that caches whether the database is a PK vendor database.
        /// </summary>
        internal bool? m_IsPKVendorDB;

        /// <summary>
        /// An nullable property to determine if the environment has already been determined
        /// if it is a nomenclature brand or not.
        /// </summary>
        internal bool? m_bIsNomenclatureBrand = null;

        /// <summary>
        /// The security XML is what tells the software whether the user is an admin or not.
        /// </summary>
        internal string sSecurityXML;

        /// <summary>
        /// The application path is needed when several calls to the remote
        /// object are needed without a reset of the data access classes.
        /// </summary>
        internal string sAppPath;

        internal string m_sAppPath;
        internal string m_sAppMDBPath;
        internal string m_sConfiguratorPath;
        internal string m_sAppImagesPath;
        internal string m_sConfiguratorImagesPath;
        internal string m_sPKPath;
        internal string m_sPKMDBPath;
        private string m_sConfiguratorImagesRelativePath;

        /// <summary>
        /// The custom setup charge is the name of the setup charge for a custom unit.
        /// Typically this is read as CUSTOM, but there can be substitutions for this.
        /// </summary>
        internal string m_sPKCustomSetupChargeName;

        /// <summary>
        /// The way the PK data is accessed.
        /// </summary>
        internal PKDataMethods ePKDataMethod;

        /// <summary>
        /// The performance list for timing information.
        /// </summary>
        internal ZALDETIA.CommonLibrary.ParadigmPerformanceList ppl;

        /// <summary>
        /// A cache member variable for the ClientInfo associated with the
        /// running configurator.
        /// </summary>
        internal ClientInfo oClientInfo;

        /// <summary>
        /// A collection of all contract and non-contract (but available) discounts in
        /// ascending order of applicability.
        /// </summary>
        internal DiscountInfoList m_oAvailableDiscounts;

        /// <summary>
        /// A collection of all available promotions in
        /// ascending order of applicability.
        /// </summary>
        internal PromotionList m_oAvailablePromotions;

        /// <summary>
        /// A collection of all applied promotions in
        /// ascending order of applicability.
        /// </summary>
        internal AppliedPromotionList m_oAppliedPromotions;

        /// <summary>
        /// A collection of all warranties available to this configurator instance.
        /// </summary>
        internal WarrantyList m_oWarrantiesAvailable;

        /// <summary>
        /// The business segment code; this may be the actual business segment
        /// code or it may be literally any description the vendor has given
        /// the field.
        /// 
        /// This code should describe the product being manufactured in this
        /// particular unit package.  For example, one would expect wood to be
        /// different as a BizSegment than vinyl, even though both might share
        /// the same quote engine.
        /// </summary>
        internal string m_sBizSegmentCode;

        /// <summary>
        /// Property bags contain extra objects that can be tied to a
        /// remote object call.
        /// </summary>
        internal System.Collections.Hashtable m_ahPropertyBag;

        /// <summary>
        /// Either IIS or an EXE on the client (usually)
        /// </summary>
        internal IASIClassFactory moClassFactory;

        /// <summary>
        /// The user object is where all of the Active Directory logic is housed.
        /// </summary>
        internal ZALDETIA.User.clsUser oUser;

        /// <summary>
        /// Production version (only).  This is the version of the PK DLLs
        /// that will be called for the Pricing and Quote object calls.
        /// </summary>
        internal int m_iPKVersion;

        /// <summary>
        /// Data access objects per brand, keyed by brand ID. They are disposed along with this
        /// object.
        /// </summary>
        internal Dictionary<int, TDataAccess> m_dicBrandToDA;
        /// <summary>
        /// Brand setup entries taken as given from Initialize. A null list is stored as null.
        /// </summary>
        internal List<BrandDataAccessInitialization> m_oBrandInitList;
        internal List<int> m_oReferencedBrandIDs;

        /// <summary>
        /// The quote that this data access object works for.
        /// </summary>
        internal clsQuotation m_oQuote;

        /// <summary>
        /// The index to an externalized list of configuration strings that have
        /// been divorced from the database for performance reasons.
        /// </summary>
        internal ConfigNameValue cnvList;

        /// <summary>
        /// The preferences list is used for holding the user's default settings
        /// - such as which price resolution to use.
        /// </summary>
        internal clsPreferencesList preferences;

        internal PricingVersions m_ePricingVersion;
        internal Dictionary<string, string> m_oDimAttrBestFitCache = new Dictionary<string, string>();
        internal Dictionary<string, string> m_oDimAttrSingleCache = new Dictionary<string, string>();
        internal Dictionary<string, Guid> m_oDimAttrSingleIDCache = new Dictionary<string, Guid>();
        internal DimensionGroup m_oCachedWindowDimensionGroup;
        internal WrappingQAGroup m_oCachedWrappingQAGroup;
        internal GrilleQuestionGroup m_oCachedGrilleGroup;
        internal DataAccessCacheTimeToLiveSettings m_oCacheSettings;

        /// <summary>
        /// The schema version of the database in use.
        /// </summary>
        internal DBSchemaVersions m_eCurrentSchemaVersion;

        internal HashSet<int> m_FilteredWindowSetsCache;
        internal Hashtable m_ProductGroups;
        internal bool? m_UsedProductGroupDatesForProductGroupLoading;
        internal IDictionary<string, clsProductGroup> m_ProductGroupsByName;
        internal LinkedObjectsForProductGroupsFlags m_UsedProductGroupObjectFilterTypes;
        internal int m_iWSID;
        internal Hashtable m_oTreeNodeAltDescriptions;
        internal Hashtable m_oWSAltDescriptions;
        private bool m_bInSunRoomConfigurator = false;

        internal ZALDETIACacheGeneric<string, AWindow> m_TemplatedWindowCache = new ZALDETIACacheGeneric<string, AWindow>();
        internal ZALDETIACacheGeneric<string, LimitationValueList> m_LimValCache = new ZALDETIACacheGeneric<string, LimitationValueList>();
        internal ZALDETIACacheGeneric<string, CallWidthToCallHeightList> m_CallSizeCache = new ZALDETIACacheGeneric<string, CallWidthToCallHeightList>();
        internal ZALDETIACacheGeneric<string, CallWidthToCallHeightList> m_WindowsetCallSizeCache = new ZALDETIACacheGeneric<string, CallWidthToCallHeightList>();
        internal ZALDETIACacheGeneric<string, DimensionAnswerTargetValueList> m_ExtraCallSizeCache = new ZALDETIACacheGeneric<string, DimensionAnswerTargetValueList>();
        internal ZALDETIACacheGeneric<string, DrawingOffsetList> m_OffsetCache = new ZALDETIACacheGeneric<string, DrawingOffsetList>();
        internal ZALDETIACacheGeneric<int, Mull> m_VMullCache = new ZALDETIACacheGeneric<int, Mull>();
        internal ZALDETIACacheGeneric<int, Mull> m_HMullCache = new ZALDETIACacheGeneric<int, Mull>();
        internal ZALDETIACacheGeneric<int, QuestionGroupList> m_WrapQACache;
        internal ZALDETIACacheGeneric<int, AWindowset> m_WindowSetCache;

        internal Translator m_oTranslator;
        internal bool m_bEnableTranslator;

        /// <summary>
        /// The brands available to this data access object.
        /// </summary>
        internal BrandList m_lBrands = new BrandList();
        internal int m_iCurrentBrandID = 0;
        #endregion

        #region Constructor


        /// <summary>
        /// The constructor creates the locations of the programmable objects
        /// and reads in all of the default localized settings.
        /// </summary>
        protected ACatalogueDataAccess ()
			: base()
		{
			oCache = new ZALDETIA.ParadigmPlus.ZALDETIACache();
			oParametricCache = new ZALDETIA.ParadigmPlus.ZALDETIACache();
			// The NFRC cache is built with a capacity argument of 20 when the field is null.
			if(this.NFRC_Cache == null) this.NFRC_Cache = new ZALDETIACacheGeneric<NFRCQuestionSet, Tuple<NFRCCacheResults, List<NFRCAnswerValues>>>(20);
			// Reports default to the invariant culture, so formatting does not depend on the
			// machine's regional settings until a caller sets ReportsCulture.
			ReportsCulture = CultureInfo.InvariantCulture;
		}

        #endregion

        /// <summary>
        /// Null until Initialize runs with a client.
        /// </summary>
        public ClientInfo SourceClient
        {
            get
            {
                return oClientInfo;
            }
        }

        /// <summary>
        /// The product group helper house all available product group information.
        /// </summary>
        internal clsProductGroupsHelper m_oProductGroupHelper;

        /// <summary>
        /// Reading this can open a SQL connection and load the product groups. See
        /// EnsureProductGroupsLoaded.
        /// </summary>
        public Hashtable ProductGroups
        {
            get
            {
                EnsureProductGroupsLoaded();
                return m_ProductGroups;
            }
        }
        /// <summary>
        /// Loads the product group tables the first time they are read, and loads them again
        /// whenever the load mode changes. The load mode is by date only when there is an app
        /// config with UseProductGroupDates set and a client. A null
        /// m_UsedProductGroupDatesForProductGroupLoading means nothing has been loaded yet.
        /// </summary>
        private void EnsureProductGroupsLoaded()
        {
            bool bLoadByDate = (m_oAppConfig != null
                && m_oAppConfig.UseProductGroupDates
                && oClientInfo != null);

            // A reload happens when nothing has been loaded yet, or when the by-date decision
            // differs from the last load. Setting a client or changing the app config can
            // therefore cause the next read to query the database again.
            if ((!m_UsedProductGroupDatesForProductGroupLoading.HasValue) || (bLoadByDate != m_UsedProductGroupDatesForProductGroupLoading.Value))
            {
                if (bLoadByDate)
                {
                    // The connection lives only for this one call. m_oProductGroupHelper is
                    // created in Initialize, so loading by date needs Initialize to have run
                    // first.
                    using (var conn = GetSQLConnection())
                    {
                        // The helper fills the by-name map and the filter flags through the ref
                        // arguments. All three collections therefore come from the same load.
                        m_ProductGroups = m_oProductGroupHelper.GetAllProductGroups(conn,
                            oClientInfo.ClientID,
                            true,
                            ref m_ProductGroupsByName,
                            ref m_UsedProductGroupObjectFilterTypes,
                            true,
                            m_eCurrentSchemaVersion);
                    }
                }
                else
                {
                    // When not loading by date, the collections are empty rather than null, so
                    // readers can enumerate them without a null check.
                    m_ProductGroups = new Hashtable();
                    m_ProductGroupsByName = new Dictionary<string, clsProductGroup>();
                    m_UsedProductGroupObjectFilterTypes = default(LinkedObjectsForProductGroupsFlags);
                }
                // The mode is recorded only after a load succeeds. If GetAllProductGroups throws,
                // the flag keeps its old value and the next read tries again.
                m_UsedProductGroupDatesForProductGroupLoading = bLoadByDate;
            }
        }

        internal CentralizedProductFilterRuleSet CentralizedProductFilterRules { get; set; }

        /// <summary>
        /// Returns 0 when there is no rule set or the set is empty, so an empty set reads the same
        /// as none.
        /// </summary>
        public int GetCentralizedProductFilterRuleVersion()
        {
            return (CentralizedProductFilterRules != null && CentralizedProductFilterRules.Count > 0) ? CentralizedProductFilterRules.VersionNumber : 0;
        }

        /// <summary>
        /// Same load trigger as ProductGroups. The map is replaced on each reload.
        /// </summary>
        public IDictionary<string, clsProductGroup> ProductGroupsByName
        {
            get
            {
                EnsureProductGroupsLoaded();
                return m_ProductGroupsByName;
            }
        }

        /// <summary>
        /// Same load trigger as ProductGroups. Without loading by date this is the default flags
        /// value.
        /// </summary>
        public LinkedObjectsForProductGroupsFlags UsedProductGroupObjectFilterTypes
        {
            get
            {
                EnsureProductGroupsLoaded();
                return m_UsedProductGroupObjectFilterTypes;
            }
        }

        private string NomenclatureVersion { get; set; }

        private bool DoesBrandUseNomenclatureValue { get; set; }

        /// <summary>
        /// A copy of the application configuration file for this version.
        /// This file holds version-independant information about many files
        /// that are going to be connected to using the software.
        /// </summary>
        internal ParadigmPlusAppConfig m_oAppConfig = null;
		
        public ParadigmPlusAppConfig ParadigmPlusAppConfig
        {
            get { return m_oAppConfig; }
        }
		
        /// <summary>
        /// Whether or not PKDLLs are allowed (or otherwise could be found)
        /// </summary>
        internal bool m_NoPkDLLs = false;
		
        public bool NoPkDLLs
        {
            get { return m_NoPkDLLs; }
            set { m_NoPkDLLs = value; }
        }

        /// <summary>
        /// Whether or not create FENMERO schema is created.
        /// </summary>
        [System.Obsolete("Schema 3 is always used for a system using Masterpoint.", true)]
        public bool UseFENMEROSchema
        {
            // Always true. The Obsolete error flag makes any use a compile error.
            get
            {
                return true;
            }
        }
		#region Internal use variables

        /// <summary>
        /// This is the client identifier.  The client identifier is a
        /// globally unique identifier.
        /// </summary>
        internal Guid m_gClientID = System.Guid.Empty;
        #endregion

		/// <summary>
		/// Gets the name of the Setup Charge to be assigned to a custom (i.e.
		/// user-added) setup item.
		/// </summary>
		/// <returns>The name of the product code assigned to the setup charge.</returns>
		public string PKCustomSetupChargeName
		{
			get
			{
				return m_sPKCustomSetupChargeName;
			}
		}

		/// <summary>
		/// Gets or sets the configurator images relative path.
		/// </summary>
		public string ConfiguratorImagesRelativePath
		{
			get
			{
                return m_sConfiguratorImagesRelativePath;
			}
			set
			{
				m_sConfiguratorImagesRelativePath = value;
			}
		}

        /// <summary>
        /// Always returns "Unknown", whatever the brand ID.
        /// </summary>
        [System.Obsolete("Avoid using brand display names from PK scripts since the brand display name and ID values can differ between environments. If needed, access the brand's display name through the Brands property on the ParadigmPlusAppConfig object instead.")]
        public string GetBrandDisplayName(int BrandID)
        {
            return "Unknown";
        }

        /// <summary>
        /// Always returns null, whatever the brand ID.
        /// </summary>
        [System.Obsolete("Avoid using brand details from PK scripts, since the brand ID and other property values can differ between environments. If needed, access the brand's display name through the Brands property on the ParadigmPlusAppConfig object instead.")]
        public Brand GetBrand(int BrandID)
        {
            return null;
        }

        #region Disposing Methods

        internal Cache.FENMEROObjectCache m_oCache;
        /// <summary>
        /// Clean up and resource deallocation
        /// </summary>
        public void Dispose()
        {
            Dispose(true);

        }
        internal PKDataCache m_oPKDataCache = null;

        /// <summary>
        /// Assign a PKDataCache object reference to the RemoteDataAccess
        /// </summary>
        public object PKDataCache
        {
            set
            {
                m_oPKDataCache = (PKDataCache)value;
            }
        }

        public bool CreatingPKCache { get; set; }


        /// <summary>A new open connection to the catalogue database; the caller disposes it.</summary>
        protected abstract TConnection GetSQLConnection();

        /// <summary>Releases what the data access holds (Dispose).</summary>
        protected abstract void Dispose(bool disposing);

        /// <summary>
        /// Initialize's reading of the database (not on a clone): the schema version (unless given),
        /// the backend measurement type, the quote's business segment code and the alt descriptions.
        /// </summary>
        protected abstract void ReadDatabaseSettings(DBSchemaVersions? SchemaVersion, ManufacturerMeasurementTypes BackendType);

        /// <summary>Sets m_IsPKVendorDB from the database's Published setting (schemas 37 and up).</summary>
        protected abstract void ReadIsPKVendorDatabase();

        /// <summary>The brand the data access works for (IsNomenclatureBrand).</summary>
        public abstract int CurrentBrandID { get; }

        /// <summary>How the PK data is read when Initialize is given no method.</summary>
        protected abstract PKDataMethods DeterminePKVersionAccess();

        /// <summary>Whether the database has the new dimension pricing tables (Initialize).</summary>
        protected abstract bool DimPricingTotalWidthAndHeightColumnExists();
    }

    /// <summary>RemoteDataAccess reads the catalogue database on the server (SQL Server).</summary>
    public partial class RemoteDataAccess : ACatalogueDataAccess<RemoteDataAccess, SqlConnection>
    {
        // IDisposable
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                lock (m_sLocker)
                {
                    // The RaptorDB string tables are disposed first and the fields nulled, so a
                    // second Dispose skips them.
                    if (m_oAttributeTableThreeAttrKey != null)
                    {
                        m_oAttributeTableThreeAttrKey.Dispose();
                        m_oAttributeTableThreeAttrKey = null;
                    }

                    if (m_oAttributeTableTwoAttrKey != null)
                    {
                        m_oAttributeTableTwoAttrKey.Dispose();
                        m_oAttributeTableTwoAttrKey = null;
                    }

                    m_oPKDataCache = null;
                    m_oQuote = null;

                    if (m_oTranslator != null)
                    {
                        m_oTranslator.Dispose();
                        m_oTranslator = null;
                    }

                    // The table is cleared before its reference is dropped. Other holders of the
                    // same Hashtable therefore see it empty as well.
                    if (m_ProductGroups != null)
                    {
                        m_ProductGroups.Clear();
                        m_ProductGroups = null;
                        m_ProductGroupsByName = null;
                    }

                    if (m_oTreeNodeAltDescriptions != null)
                    {
                        m_oTreeNodeAltDescriptions = null;
                    }

                    if (m_oWSAltDescriptions != null)
                    {
                        m_oWSAltDescriptions = null;
                    }

                    if (oCache != null)
                    {
                        oCache.Dispose();
                        oCache = null;
                    }

                    // These generic caches are disposed but keep their field references. Unlike
                    // oCache and oParametricCache, they are not set to null.
                    if (m_TemplatedWindowCache != null)
                    {
                        m_TemplatedWindowCache.Dispose();
                    }
                    if (m_LimValCache != null)
                    {
                        m_LimValCache.Dispose();
                    }
                    if (m_CallSizeCache != null)
                    {
                        m_CallSizeCache.Dispose();
                    }
                    if (m_WindowsetCallSizeCache != null)
                    {
                        m_WindowsetCallSizeCache.Dispose();
                    }
                    if (m_ExtraCallSizeCache != null)
                    {
                        m_ExtraCallSizeCache.Dispose();
                    }
                    if (m_OffsetCache != null)
                    {
                        m_OffsetCache.Dispose();
                    }
                    if (m_VMullCache != null)
                    {
                        m_VMullCache.Dispose();
                    }
                    if (m_HMullCache != null)
                    {
                        m_HMullCache.Dispose();
                    }
                    if (m_WrapQACache != null)
                    {
                        m_WrapQACache.Dispose();
                    }
                    if (m_WindowSetCache != null)
                    {
                        m_WindowSetCache.Dispose();
                    }

                    if (oParametricCache != null)
                    {
                        oParametricCache.Dispose();
                        oParametricCache = null;
                    }

                    if (libraryobject != null)
                    {
                        libraryobject.Dispose();
                        libraryobject = null;
                    }

                    if (moClassFactory != null)
                    {
                        moClassFactory = null;
                    }

                    //Brand-to-data-access pair
                    if (m_dicBrandToDA != null)
                    {
                        foreach (RemoteDataAccess oDataAccess in m_dicBrandToDA.Values)
                        {
                            oDataAccess.Dispose();
                        }
                        m_dicBrandToDA = null;
                    }
                }
            }
        }
        #endregion

        protected override void ReadDatabaseSettings(DBSchemaVersions? SchemaVersion, ManufacturerMeasurementTypes BackendType)
        {
            using (SqlConnection oConnection = GetSQLConnection())
            {
                if (SchemaVersion.HasValue)
                {
                    m_eCurrentSchemaVersion = SchemaVersion.Value;
                }
                else
                {
                    m_eCurrentSchemaVersion = GetDBSchema(oConnection);
                }

                // Schemas 42 and up store the measurement type in the database. The
                // caller's BackendType is used only when that lookup returns false, or on
                // older schemas.
                if ((int)m_eCurrentSchemaVersion >= 42)
                {
                    if (!LoadMeasurementType(ref m_eBackendType, oConnection))
                    {
                        m_eBackendType = BackendType;
                    }
                }
                else
                {
                    m_eBackendType = BackendType;
                }

                // A business segment of 0 or less gives an empty code rather than null.
                if (m_oQuote != null && m_oQuote.BusinessSegment > 0)
                {
                    m_sBizSegmentCode = GetBusinessSegmentCode(m_oQuote.BusinessSegment, oConnection);
                }
                else
                {
                    m_sBizSegmentCode = "";
                }

                // Both alt description tables are always created, even with no client, so
                // later lookups find an empty table instead of null.
                m_oTreeNodeAltDescriptions = new Hashtable();
                m_oWSAltDescriptions = new Hashtable();
                if (oClientInfo != null)
                {
                    GetAltDescriptions(oClientInfo.ClientID, m_oTreeNodeAltDescriptions, m_oWSAltDescriptions, oConnection);
                }
            }
        }

        protected override void ReadIsPKVendorDatabase()
        {
            using (SqlConnection oConnection = GetSQLConnection())
            {
                // Schema 44 and up asks a stored procedure, passing the setting name
                // and reading a bit output parameter. If @RESULT comes back as DBNull,
                // the cast throws and nothing is cached.
                if ((int)m_eCurrentSchemaVersion >= 44)
                {
                    SqlCommand oCommand = new SqlCommand("IsPKVendorDatabase", oConnection) { CommandType = CommandType.StoredProcedure };
                    SqlParameter oName = new SqlParameter("@NAME", SqlDbType.NVarChar, 255);
                    oName.Direction = ParameterDirection.Input;
                    oName.Value = "Published";
                    SqlParameter oResult = new SqlParameter("@RESULT", SqlDbType.Bit);
                    oResult.Direction = ParameterDirection.Output;
                    oCommand.Parameters.Add(oName);
                    oCommand.Parameters.Add(oResult);
                    oCommand.ExecuteNonQuery();
                    m_IsPKVendorDB = (bool)oResult.Value;
                }
                else
                {
                    // Older schemas read the TemplateSettings row directly. Only a
                    // value whose text is exactly "1" counts as true, and a missing
                    // row gives false. NOLOCK reads without shared locks, so the value
                    // may be uncommitted.
                    object oValue = new SqlCommand("select [Value] from TemplateSettings with (NOLOCK) where [Name] = 'Published'", oConnection).ExecuteScalar();
                    m_IsPKVendorDB = (oValue != null && oValue.ToString() == "1");
                }
            }
        }
    }

    public abstract partial class ACatalogueDataAccess<TDataAccess, TConnection>
    {

        #region IAppDataAccess Members

        /// <summary>
        /// Set only by Initialize. Null before then.
        /// </summary>
        public ZALDETIA.StockUnitDataAccess.IStockUnitDataAccess StockUnitDataAccess { get; private set; }

        #endregion
        #region "From DataAccess.cs"

        public System.Globalization.CultureInfo ReportsCulture { get; set; }

        #endregion

        #region Initialization and settings

        public AppliedPromotionList AppliedPromotions
        {
            get { return m_oAppliedPromotions; }
        }

        /// <summary>
        /// Whether this object is a clone of another data access object.
        /// </summary>
        internal bool IsClone { get; set; }

        public WebConfiguratorContext WebContext
        {
            get { return m_eWebContext; }
        }

        /// <summary>
        /// Sets up the data access object for the given database, user, client and quote.
        /// </summary>
        public void Initialize(string DataBaseLocation, clsPreferencesList preferences, string BrabeRenDB, string SecurityXML, IASIClassFactory oClassFactory, ZALDETIA.User.clsUser UserObject, ClientInfo clientinfo, ZALDETIA.CommonLibrary.ParadigmPerformanceList paradigmPerformanceList, PKDataMethods PKDataMethod, ParadigmPlusAppConfig AppConfig, int PKVersion, Hashtable PropertyBag, DateTime EffectiveDate, DateTime MarkupDate, bool EnableTranslator, clsQuotation Quote, BrandList AvailableBrands, int CurrentBrandID, ManufacturerMeasurementTypes UserType, ManufacturerMeasurementTypes BackendType, string PKCustomSetupChargeName, ZALDETIA.StockUnitDataAccess.IStockUnitDataAccess StockUnitDA, DBSchemaVersions? SchemaVersion, DiscountInfoList discounts, PromotionList promotions, AppliedPromotionList appliedPromotions, WarrantyList warranties, DateTime productGroupDate, List<BrandDataAccessInitialization> referenceBrandSetupList, CentralizedProductFilterRuleSet centralizedProdFilterRules, WebConfiguratorContext webContext)
        {
            // Initialize and Dispose take the same lock, so a dispose cannot interleave with
            // setup.
            lock (m_sLocker)
            {
                DatabasePath = DataBaseLocation;
                m_iCurrentBrandID = CurrentBrandID;
                m_lBrands = AvailableBrands;
                // A null brand list is replaced with an empty one, so m_lBrands is never null
                // after Initialize.
                if (m_lBrands == null)
                {
                    m_lBrands = new BrandList();
                }
                m_oBrandInitList = referenceBrandSetupList;
                // The product group date is fixed into the helper here. Changing the date needs a
                // new Initialize.
                m_oProductGroupHelper = new clsProductGroupsHelper(productGroupDate);
                CentralizedProductFilterRules = centralizedProdFilterRules;
                m_dtMarkupDate = MarkupDate;
                this.StockUnitDataAccess = StockUnitDA;
                m_oQuote = Quote;
                dtEffectiveDate = EffectiveDate;
                ppl = paradigmPerformanceList;
                m_oAppConfig = AppConfig;
                m_oCacheSettings = new DataAccessCacheTimeToLiveSettings(m_oAppConfig);
                // The object cache is scoped to the PK version and the current brand passed in
                // this call.
                m_oCache = new Cache.FENMEROObjectCache(PKVersion, CurrentBrandID);
                m_eWebContext = webContext;
                m_iPKVersion = PKVersion;
                m_ahPropertyBag = PropertyBag;
                ePKDataMethod = PKDataMethod;
                // The default enum value means the caller did not choose an access method, so one
                // is determined here.
                if (ePKDataMethod == default(PKDataMethods))
                {
                    ePKDataMethod = DeterminePKVersionAccess();
                }
                moClassFactory = oClassFactory;
                oClientInfo = clientinfo;
                m_oAvailableDiscounts = discounts;
                m_oAvailablePromotions = promotions;
                m_oAppliedPromotions = appliedPromotions;
                m_oWarrantiesAvailable = warranties;
                this.preferences = preferences;
                sSecurityXML = SecurityXML;
                sDataBaseLocation = DataBaseLocation;
                // Without a client, m_gClientID stays Guid.Empty.
                if (oClientInfo != null)
                {
                    m_gClientID = oClientInfo.ClientID;
                }
                m_sBrabeRenDB = BrabeRenDB;
                oUser = UserObject;
                m_eUserType = UserType;
                m_sPKCustomSetupChargeName = PKCustomSetupChargeName;
                // cnvList stays null when no user object is given.
                if (oUser != null)
                {
                    cnvList = new ConfigNameValue(oUser.ConfiguratorSecurityXML);
                }
                // Every Initialize resets the window set ID to -1.
                m_iWSID = -1;

                // Clones skip every database round trip. They take the schema and backend type as
                // given, so SchemaVersion must have a value here or .Value throws. The business
                // segment code, alt descriptions, translator and new dimension pricing flag are
                // left unset on a clone.
                if (IsClone)
                {
                    m_eCurrentSchemaVersion = SchemaVersion.Value;
                    m_eBackendType = BackendType;
                }
                else
                {
                    ReadDatabaseSettings(SchemaVersion, BackendType);

                    // The translator needs schema 9 or later. With an older schema the
                    // EnableTranslator argument has no effect and m_oTranslator stays null.
                    m_bEnableTranslator = EnableTranslator && (int)m_eCurrentSchemaVersion >= 9;
                    if (m_bEnableTranslator)
                    {
                        m_oTranslator = new Translator(sDataBaseLocation, true, m_sBrabeRenDB);
                        m_oTranslator.LoadAllTranslationData(ePKDataMethod, m_eCurrentSchemaVersion);
                    }
                    // This runs only on the non-clone path. A clone keeps m_bNewDimPricingTable at
                    // false.
                    m_bNewDimPricingTable = DimPricingTotalWidthAndHeightColumnExists();
                }

                // This applies to clones as well. Without an app config, RaptorDB use stays off.
                if (AppConfig != null)
                {
                    m_bUseRaptorDB = AppConfig.UseRaptorDB;
                }
            }
        }

        public string UserSecurityXML
        {
            get { return sSecurityXML; }
        }

        public ConfigNameValue ConfigNameValues
        {
            get { return cnvList; }
        }

        public ZALDETIA.CommonLibrary.ParadigmPerformanceList ParadigmPerformanceList
        {
            get { return ppl; }
        }

        public int PKVersion
        {
            get { return m_iPKVersion; }
        }

        public DateTime EffectiveDate
        {
            get { return dtEffectiveDate; }
        }

        /// <summary>
        /// PricingDate and MarkupDate both return the markup date, not the effective date.
        /// </summary>
        public DateTime PricingDate
        {
            get { return m_dtMarkupDate; }
        }

        public DateTime MarkupDate
        {
            get { return m_dtMarkupDate; }
        }

        internal string DatabasePath
        {
            get { return m_sDatabasePath; }
            set { m_sDatabasePath = value; }
        }

        public ManufacturerMeasurementTypes UserMeasurementType
        {
            get { return m_eUserType; }
        }

        public ManufacturerMeasurementTypes BackendMeasurementType
        {
            get { return m_eBackendType; }
        }

        /// <summary>
        /// The flag is pushed to an existing AVSALibrary. A library created after this setter runs
        /// does not get the value from here.
        /// </summary>
        public bool InSunRoomConfigurator
        {
            get { return m_bInSunRoomConfigurator; }
            set
            {
                m_bInSunRoomConfigurator = value;
                if (libraryobject != null)
                {
                    libraryobject.InSunRoomConfigurator = value;
                }
            }
        }

        /// <summary>
        /// Whether the database is marked as a published PK vendor database.
        /// </summary>
        public bool IsPKVendorDatabase
        {
            // The answer is worked out once and cached for the life of the object. Schemas before
            // 37 are never treated as vendor databases and need no query.
            get
            {
                if (!m_IsPKVendorDB.HasValue)
                {
                    if ((int)m_eCurrentSchemaVersion < 37)
                    {
                        m_IsPKVendorDB = false;
                    }
                    else
                    {
                        ReadIsPKVendorDatabase();
                    }
                }
                return m_IsPKVendorDB.Value;
            }
        }

        /// <summary>
        /// Worked out once from the app config and current brand, then cached. A later change to
        /// either is not picked up.
        /// </summary>
        public bool IsNomenclatureBrand
        {
            get
            {
                if (!m_bIsNomenclatureBrand.HasValue)
                {
                    m_bIsNomenclatureBrand = DataAccessStatic.IsNomenclatureBrand(this.ParadigmPlusAppConfig, CurrentBrandID);
                }
                return m_bIsNomenclatureBrand.Value;
            }
        }

        #endregion

        #region Parameterized Data Access Methods

        #region Local variables

        // NFRC calculations
        // create one object per enviroment, only want to do these calculations once
        internal Dictionary<NFRCWindow, Dictionary<int, NFRCValue2>> _NFRCValueLookupCache = new Dictionary<NFRCWindow, Dictionary<int, NFRCValue2>>();
        internal Dictionary<NFRCWindow, List<NFRCGroup2>> _NFRCGroupCache = new Dictionary<NFRCWindow, List<NFRCGroup2>>();
        internal NFRCRatingsDynamicTableColumnMappings m_oNFRCRatingsDynamicTableColumnList = null;
        #endregion

        #region Data and Property Related
        internal NomenclatureVersionList m_oEffectiveNomenclatureVersions = null;
        #endregion

        internal Dictionary<int, List<string>> m_oWindowSetToNomenclatures = null;
        internal NomenclatureMappingRuleList m_oCachedMappingRules = null;
        internal int m_iCachedMappingRuleVersionID = 0;
        internal Dictionary<QAPair, NomenclatureMappingRuleList> m_oCachedMappingRulesPerAnswer = null;
        internal NameID m_oCachedNomenclatureVersionID = null;
        internal Dictionary<int, bool> m_oPKClientGroupingCache;
        #endregion

        #region "Database Methods"

        internal List<DeferredConversionData> m_lDeferredConversionData = null;

        internal Dictionary<string, List<GpsWindowSetMapping>> m_oGpsBackendNameToMappingCache = null;
        /// <summary>
        /// A place to cache the series families
        /// </summary>
        internal Dictionary<int, Template> m_oSeriesFamilyCache = null;
        #endregion

        #region "New_Services For WindowConfiguration"
        internal Dictionary<string, string> m_oConfiguratorSettingsCache = null;
        #endregion

        /// <summary>
        /// The product category mapping(s) of this query
        /// </summary>
        internal Dictionary<int, List<RetailProductCategoryMapping>> m_oRetailProductCategoryCache = null;

        #region RaptorDB Configuration Lookup Information
		/// <summary>
		/// Copied from the app config in Initialize. Stays false when no config is given.
		/// </summary>
		internal bool m_bUseRaptorDB = false;

		internal bool m_bLookedUpRaptorTwoKeyDBInfo = false;
		internal bool m_bLookedUpRaptorThreeKeyDBInfo = false;
		internal RaptorDBAttributeSchemaVersion m_eRaptorAttributeSchemaVersion = RaptorDBAttributeSchemaVersion.Unknown;
		/// <summary>
		/// Disposed and set to null in Dispose.
		/// </summary>
		internal ARaptorDBString m_oAttributeTableThreeAttrKey = null;
		internal ARaptorDBString m_oAttributeTableTwoAttrKey = null;
		private LRUCache<float> m_oGlobalAttributeCache = null;
        #endregion

		#region PK DLL Related
		/// <summary>
		/// Stores the list of PK DLLs available
		/// </summary>
		internal PKDLLInfoByVersionList m_oPKDLLList = null;
		public PKDLLInfoByVersionList DLLList { get { return m_oPKDLLList; } set { m_oPKDLLList = value; } }
		#endregion

        #region Entry Door

        internal Dictionary<int, List<QuestionToQuestionGroup>> m_oEntryDoorQuestionsPerGroup = new Dictionary<int, List<QuestionToQuestionGroup>>();
        private Dictionary<Guid, List<QuestionToQuestionGroup>> m_dicWindowEntryDoorQuestions = new Dictionary<Guid, List<QuestionToQuestionGroup>>();
        internal Dictionary<string, QuestionList> m_dicEntryDoorQuestions;
        internal Dictionary<string, Question> m_dicEntryDoorMainGlassQuestions = new Dictionary<string, Question>();
        internal Dictionary<string, bool> m_dicEntryDoorQuestionsAnswersLoaded = new Dictionary<string, bool>();
        internal Dictionary<string, EntryDoorGlassDefinition> m_dicEntryDoorGlassDefinitions = new Dictionary<string, EntryDoorGlassDefinition>();
        internal Dictionary<string, EntryDoorSlabDefinition> m_dicEntryDoorSlabDefinitions = new Dictionary<string, EntryDoorSlabDefinition>();
        internal Dictionary<string, EntryDoorSlabGlassOffsetGroup> m_dicEntryDoorSlabGlassOffsetGroups = new Dictionary<string, EntryDoorSlabGlassOffsetGroup>();
        internal Dictionary<string, Dictionary<Guid, List<EntryDoorGlassDefinition>>> m_dicMainGlassAnswersToEntryDoorGlassDefinitions = new Dictionary<string, Dictionary<Guid, List<EntryDoorGlassDefinition>>>();

        #endregion

	}
}
