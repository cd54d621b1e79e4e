// Missing core piece of WindowAndDoorConfigurator (part 011), written from its other pieces: the state
// the configurator keeps between its calls (brands, catalogue versions and paths, data access, user,
// quote and the settings the host hands in). HIDDEN: the PKInfo.dat key (m_btPKDatKey) is not part of it.
using System;
using System.Collections;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus
{
    public partial class WindowAndDoorConfigurator
    {
        // brands of the catalogue and the catalogue (PK) version of each
        private BrandList m_lBrands;
        private List<int> m_lBrandIdsAllowed;
        private int m_iCurrentBrandID;
        private int m_iPrevBrandID;
        private int m_iPrevTreeID;
        private int pkversionnum;
        private Dictionary<int, int> m_brandPKversions;
        private CommonLibrary.PKDLLInfoByVersionList m_alPKDLLList;
        private readonly Dictionary<string, CommonLibrary.PKDLLInfoByVersionList> m_alDataCachedByBrandAndPKVersion = new Dictionary<string, CommonLibrary.PKDLLInfoByVersionList>();
        private PKDLLTypes m_eCompiledPKDLLTypes;
        private PKDataCache m_oPKDataCache;
        private PKDataMethods ePKDataMethod;
        private ASIVSAClassFactory moClassFactory;
        private readonly object m_oLockObject = new object();

        // where the catalogue and the program's private files are
        private string spkpath;
        private string sprivatepath;

        // data access, settings, user and quote of the session
        private IAppDataAccess oDA;
        private BusinessLogic.MultiBrandDataAccess m_dctDataAccess;
        private ZALDETIA.ApplicationConfiguration.clsApplicationConfiguration m_oAppConfigCP;
        private BusinessLogic.ConfiguratorAppObject m_ConfigAppObject;
        private Hashtable m_ahPropertyBag;
        private ZALDETIA.User.clsUser m_oUser;
        private clsPreferencesList m_lPreferences;
        private clsQuotation m_oQuote;
        private ClientInfo oClientInfo;
        private ZALDETIA.StockUnitDataAccess.IStockUnitDataAccess m_oSKUDA;
        private bool m_NoClientStockUnits;
        private string m_sToken;
        private int m_iToken;
        private bool m_bRunNomenclaturePKTesting;

        // settings the host hands in
        private bool bRemote;
        private bool bDebug;
        private bool bScreensRequired;
        private bool bSpecialOrderUnit;
        private bool bLockMullType;
        private bool bCalculateDPRatings;
        public bool AllowChangeBrandOnEdit { get; set; }
        public bool RemoveConfiguratorDirectoryFromPrivateBinPaths { get; set; }
        /// <summary>How numbers (sizes) are shown in the session.</summary>
        public BusinessLogic.NumericDisplayParameters NumericDisplayParameters { get; set; } = new BusinessLogic.NumericDisplayParameters();
        public WebConfiguratorContext WebContext { get; set; }
        public bool DebugMode { get; set; }
        public bool IsBackupMode { get; set; }
        public bool RunningCacheGeneration { get; set; }
        public string UserXML { get; set; }
        public string ApplicationObjectSerialized { get; set; }
        public string ProdNodeImageOverlayRepositorySerialized { get; set; }
        public CommonLibrary.ProdNodeImageOverlayRepository ProdNodeImageOverlayRepository { get; set; }
        public IntPtr ParentWindowHandle { get; set; }
        public ConfiguratorTypes ParentConfiguratorType { get; set; }
        public WindowAndDoorConfiguratorTypes WindowAndDoorConfiguratorType { get; set; }
        /// <summary>The change of the quote's special-order approval the last configured line asks for.</summary>
        public QuoteSpecialOrderApprovalChanges ForceQuoteSpecialOrderApproval { get; set; }

        // the program's application object and the customer code it runs
        public ZALDETIA.ApplicationObject.clsApplicationObject ApplicationObject { get; set; }
        public ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints ProgrammingPoints { get; set; }

        /// <summary>The converter between the session's quote lines and window groups.</summary>
        private BusinessLogic.Convertor GetConvertor()
        {
            return new BusinessLogic.Convertor(m_NoClientStockUnits, m_ConfigAppObject, true);
        }
    }
}
