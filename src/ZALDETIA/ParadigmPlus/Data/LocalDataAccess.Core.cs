// The missing piece of LocalDataAccess (part 014): the local catalogue connection and what Initialize
// reads through it; the fields, constructor and the rest of Initialize are ACatalogueDataAccess's (RemoteDataAccess.CatalogueBase.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Globalization;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.NameValue;
using ZALDETIA.CommonLibrary.CentralizedProductFiltering;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.ProductGroups;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.Data.Cache;
using RaptorDB;

namespace ZALDETIA.ParadigmPlus.Data
{
    public partial class LocalDataAccess : ACatalogueDataAccess<IAppDataAccess, DbConnection>, IAppDataAccess, IDataAccess, ICloneable, IDisposable
    {
        #region Local database

        /// <summary>The class name the trace entries start with.</summary>
        private const string m_cTracePrefix = "LocalDataAccess.";

        /// <summary>Names of the machine-wide mutexes that guard the NFRC disk caches.</summary>
        private const string NFRC_VALUES_MUTEX = "Global\\ZALDETIA_NFRC_VALUES";
        private const string NFRC_GROUPS_MUTEX = "Global\\ZALDETIA_NFRC_GROUPS";

        /// <summary>
        /// The key PKInfo.dat is read with. It is not part of this source, so it stays empty and
        /// no SQLite password is recovered from that file.
        /// </summary>
        private static readonly byte[] m_btPKDatKey = new byte[0];

        /// <summary>The provider of the local catalogue (set from the file in Initialize).</summary>
        private DataProviderType m_ProviderType = DataProviderType.SqlServerCe;

        /// <summary>The open connection to the local catalogue, shared by the calls under m_oLocker.</summary>
        private DbConnection pplusConn;

        /// <summary>The connection string the local catalogue was opened with.</summary>
        private string m_sPPConnectionString;

        /// <summary>The SQLite page cache size (pages) of the local catalogue connection; 0 keeps SQLite's default.</summary>
        public int SQLiteBufferSize { get; set; }

        /// <summary>The password of the local catalogue file.</summary>
        private string m_sDBPassword;

        /// <summary>The DesignPoint (OleDb) connection string, when the property bag names one.</summary>
        private string sDesignPointConnectionString;

        /// <summary>Whether NFRC results are cached on disk; worked out on first use.</summary>
        private bool? m_bUseNfrcDiskCache;

        /// <summary>
        /// Opens the local catalogue named by DatabasePath: an Access file (.mdb) through OleDb,
        /// any other file through SQLite.
        /// </summary>
        private void OpenLocalConnection()
        {
            if (pplusConn != null)
            {
                pplusConn.Dispose();
                pplusConn = null;
            }
            string sPath = DatabasePath ?? string.Empty;
            VerifyDataBase(sPath);
            string sConnection;
            if (sPath.EndsWith(".mdb", StringComparison.OrdinalIgnoreCase))
            {
                m_ProviderType = DataProviderType.MDB;
                System.Data.OleDb.OleDbConnectionStringBuilder oBuilder = new System.Data.OleDb.OleDbConnectionStringBuilder();
                oBuilder.Provider = "Microsoft.Jet.OLEDB.4.0";
                oBuilder.DataSource = sPath;
                if (!string.IsNullOrEmpty(m_sDBPassword))
                {
                    oBuilder["Jet OLEDB:Database Password"] = m_sDBPassword;
                }
                sConnection = oBuilder.ConnectionString;
            }
            else
            {
                m_ProviderType = DataProviderType.SqlServerCe;
                System.Data.SQLite.SQLiteConnectionStringBuilder oBuilder = new System.Data.SQLite.SQLiteConnectionStringBuilder();
                oBuilder.DataSource = sPath;
                oBuilder.FailIfMissing = true;
                // GUIDs are kept as text, the form the inline SQL (DBFactory.GetGuidSyntax) writes.
                oBuilder.BinaryGUID = false;
                if (!string.IsNullOrEmpty(m_sDBPassword))
                {
                    oBuilder.Password = m_sDBPassword;
                }
                if (SQLiteBufferSize > 0)
                {
                    oBuilder.CacheSize = SQLiteBufferSize;
                }
                sConnection = oBuilder.ConnectionString;
            }
            m_sPPConnectionString = sConnection;
            pplusConn = DBFactory.GetConnection(m_ProviderType, sConnection);
            pplusConn.Open();
            if (m_ahPropertyBag != null && m_ahPropertyBag.ContainsKey("DesignPointConnectionString"))
            {
                sDesignPointConnectionString = (string)m_ahPropertyBag["DesignPointConnectionString"];
            }
        }

        /// <summary>The window set's standards (no groups excluded).</summary>
        public StandardList GetAllWindowSetStandards(int WSID)
        {
            StandardList oList = new StandardList();
            oList.AddRange(GetAllWindowSetStandards(WSID, null));
            return oList;
        }

        public bool DebugMode
        {
            get { lock (m_oLocker) { return this.debugmode; } }
            set { lock (m_oLocker) { this.debugmode = value; } }
        }

        public string OperatingPath
        {
            get { lock (m_oLocker) { return this.sAppPath; } }
            set { lock (m_oLocker) { this.sAppPath = value; } }
        }

        #endregion

        /// <summary>The lock the local pieces take: the one the shared part takes.</summary>
        private object m_oLocker
        {
            get { return m_sLocker; }
        }

        /// <summary>
        /// Sets up the data access object for the local catalogue file DataBaseLocation (opened with
        /// DBPassword), the user, client and quote.
        /// </summary>
        public void Initialize(string DataBaseLocation, clsPreferencesList preferences, string BrabeRenDB, string SecurityXML, IASIClassFactory oClassFactory, ZALDETIA.User.clsUser UserObject, ClientInfo clientinfo, ZALDETIA.CommonLibrary.ParadigmPerformanceList paradigmPerformanceList, PKDataMethods PKDataMethod, ParadigmPlusAppConfig AppConfig, int PKVersion, Hashtable PropertyBag, DateTime EffectiveDate, DateTime MarkupDate, bool EnableTranslator, clsQuotation Quote, BrandList AvailableBrands, int CurrentBrandID, ManufacturerMeasurementTypes UserType, ManufacturerMeasurementTypes BackendType, string PKCustomSetupChargeName, ZALDETIA.StockUnitDataAccess.IStockUnitDataAccess StockUnitDA, DBSchemaVersions? SchemaVersion, DiscountInfoList discounts, PromotionList promotions, AppliedPromotionList appliedPromotions, WarrantyList warranties, DateTime productGroupDate, List<BrandDataAccessInitialization> referenceBrandSetupList, string DBPassword, CentralizedProductFilterRuleSet centralizedProdFilterRules, WebConfiguratorContext webContext)
        {
            m_sDBPassword = DBPassword;
            Initialize(DataBaseLocation, preferences, BrabeRenDB, SecurityXML, oClassFactory, UserObject, clientinfo, paradigmPerformanceList, PKDataMethod, AppConfig, PKVersion, PropertyBag, EffectiveDate, MarkupDate, EnableTranslator, Quote, AvailableBrands, CurrentBrandID, UserType, BackendType, PKCustomSetupChargeName, StockUnitDA, SchemaVersion, discounts, promotions, appliedPromotions, warranties, productGroupDate, referenceBrandSetupList, centralizedProdFilterRules, webContext);
        }

        /// <summary>A new open connection to the local catalogue; the caller disposes it.</summary>
        protected override DbConnection GetSQLConnection()
        {
            DbConnection conn = DBFactory.GetConnection(m_ProviderType, m_sPPConnectionString);
            conn.Open();
            return conn;
        }

        protected override void ReadDatabaseSettings(DBSchemaVersions? SchemaVersion, ManufacturerMeasurementTypes BackendType)
        {
            // The local catalogue: an Access file (.mdb) through OleDb, any other file is
            // the SQLite database that took the place of SQL Server CE. The connection stays
            // open for the life of the object (closed in Dispose).
            OpenLocalConnection();
            if (SchemaVersion.HasValue)
            {
                m_eCurrentSchemaVersion = SchemaVersion.Value;
            }
            else
            {
                m_eCurrentSchemaVersion = GetDBSchema(pplusConn);
            }

            // Schemas 42 and up store the measurement type in the database. The caller's
            // BackendType is used only when that lookup returns false, or on older schemas.
            if ((int)m_eCurrentSchemaVersion >= 42)
            {
                if (!LoadMeasurementType(ref m_eBackendType))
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
                m_sBizSegmentCode = GetBusinessSegmentCode(m_oQuote.BusinessSegment);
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
                GetAltDescriptions(oClientInfo.ClientID, m_oTreeNodeAltDescriptions, m_oWSAltDescriptions);
            }
        }

        protected override void ReadIsPKVendorDatabase()
        {
            // The local catalogue has no stored procedures: the TemplateSettings row is
            // read directly. Only a value whose text is exactly "1" counts as true.
            using (DbCommand oCommand = DBFactory.GetCommand(m_ProviderType, "select [Value] from TemplateSettings where [Name] = 'Published'", pplusConn))
            {
                object oValue = oCommand.ExecuteScalar();
                m_IsPKVendorDB = (oValue != null && oValue.ToString() == "1");
            }
        }
    }
}
