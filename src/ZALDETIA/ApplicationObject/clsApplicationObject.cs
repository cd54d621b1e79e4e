using System;
using System.IO;

using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.RemoteDataAccess;
using ZALDETIA.User;

namespace ZALDETIA.ApplicationObject
{
    /// <summary>
    /// The program's shared state: its settings, the signed-in user and the data access objects.
    /// </summary>
    public class clsApplicationObject
    {
        /// <summary>The settings file that ships beside the program.</summary>
        public const string SETTINGS_FILE_NAME = "ParadigmPlus.settings.xml";

        /// <summary>
        /// Reads the settings beside the program in AppPath and opens the local database (created
        /// from the shipped schema when absent).
        /// </summary>
        public clsApplicationObject(string AppPath)
        {
            this.AppPath = AppPath.TrimEnd('\\', '/');
            this.AppConfig = new clsApplicationConfiguration(Path.Combine(this.AppPath, SETTINGS_FILE_NAME));
            this.TranslationConfig = new clsTranslationConfiguration(Path.Combine(this.AppPath, SETTINGS_FILE_NAME));
            this.User = new clsUser();
            this.LocalDataAccess = new clsDataAccess(ClientTaxCodeLocations.None, this.AppPath, BrandFilterType.None, null);
            this.LocalDataAccess.Initialize(this.AppConfig.LocalBrabeRenDatabase, null);
            this.RemoteDataAccess = new ZALDETIA.RemoteDataAccess.RemoteDataAccess(this.AppConfig, this.User);
        }

        /// <summary>An empty application object that LoadSerialization fills (the configurator's host copy).</summary>
        public clsApplicationObject(bool ForSerialization)
        {
        }

        /// <summary>The program's state for the program folder of the running program (SylaTro, PKTestingWorker).</summary>
        public clsApplicationObject()
            : this(AppDomain.CurrentDomain.BaseDirectory)
        {
        }

        public string AppPath { get; private set; }

        public clsApplicationConfiguration AppConfig { get; private set; }

        public clsTranslationConfiguration TranslationConfig { get; private set; }

        public clsUser User { get; set; }

        public clsDataAccess LocalDataAccess { get; private set; }

        public IRemoteDataAccess RemoteDataAccess { get; private set; }

        /// <summary>The versions of the program that runs (its entry assembly), which the login compares with the server's.</summary>
        public ZALDETIA.Versioning.FENMEROApplicationVersions ApplicationVersions
        {
            get
            {
                System.Reflection.AssemblyName oName = (System.Reflection.Assembly.GetEntryAssembly() ?? typeof(clsApplicationObject).Assembly).GetName();
                return new ZALDETIA.Versioning.FENMEROApplicationVersions { { oName.Name, oName.Version } };
            }
        }

        private ZALDETIA.IDataAccess.IDataAccess m_oDataAccess;

        /// <summary>The quote data the program works with: the local database unless set (the server's, for a manufacturer's user).</summary>
        public ZALDETIA.IDataAccess.IDataAccess DataAccess
        {
            get { return m_oDataAccess ?? this.LocalDataAccess; }
            set { m_oDataAccess = value; }
        }

        private clsDataAccess m_oThreadDataAccess;

        /// <summary>A second connection to the local database, for work on another thread (the messaging of 031).</summary>
        public clsDataAccess ThreadDataAccess
        {
            get
            {
                if (m_oThreadDataAccess == null)
                {
                    m_oThreadDataAccess = new clsDataAccess(ClientTaxCodeLocations.None, this.AppPath, BrandFilterType.None, null);
                    m_oThreadDataAccess.Initialize(this.AppConfig.LocalBrabeRenDatabase, null);
                }
                return m_oThreadDataAccess;
            }
        }

        /// <summary>The catalogue version of the machine's configurator when the configurators run in the program's domain.</summary>
        public Guid VersionIDNoAppDomain { get; set; }

        /// <summary>
        /// The server's database, used directly by manufacturer users only; none in a program
        /// signed in against the local database.
        /// </summary>
        public ZALDETIA.IDataAccess.ARemoteDataAccessSQL RemoteDataAccessSQL { get; set; }

        /// <summary>
        /// Opens RemoteDataAccessSQL on the server database of the settings for the signed-in user;
        /// with Logging each of its calls goes through the logging wrapper.
        /// </summary>
        public void CreateRemoteDataAccessSQL(bool Logging = false)
        {
            ZALDETIA.IDataAccess.ARemoteDataAccessSQL oRDA = new ZALDETIA.RemoteDataAccessSQL.RemoteDataAccessSQL();
            oRDA.AppConfig = this.AppConfig;
            oRDA.Initialize(this.AppConfig.SQLServerConnectionString);
            oRDA.UserID = this.User.UserID;
            oRDA.MachineID = this.User.MachineID;
            this.RemoteDataAccessSQL = Logging ? new ZALDETIA.RemoteDataAccessSQL.RemoteDataAccessSQLLogging(oRDA) : oRDA;
        }

        /// <summary>The key local contact data is encrypted with; none (plain) by default.</summary>
        public string LocalDataEncryptionKey { get; set; }

        /// <summary>True when the server answers.</summary>
        public bool NetworkIsAvailable
        {
            get { return !this.User.LocalMode && this.RemoteDataAccess.HaveServerConnection(this.AppConfig.SecureService); }
        }

        /// <summary>Set when the local database must be backed up before any new quote (until restart).</summary>
        public bool IsBackupModeRequired { get; set; }

        /// <summary>The newest catalogue version of each configurator type; null until worked out.</summary>
        public ConfiguratorLatestVersionList ConfiguratorLatestVersions { get; set; }

        /// <summary>True when the client (any client of the user for an empty ID) uses customer list price codes.</summary>
        public bool UseCustomerListPriceCodes(Guid ClientID)
        {
            return !this.User.Manufacturer && this.LocalDataAccess.UseCustomerListPriceCodes(ClientID);
        }

        /// <summary>
        /// Sets the customer prices of a master's lines from the quote's markup type and the lines'
        /// markup (nothing when UpdateCustomerPrices is false). A promotion price item, given or
        /// held by the quote for the master, prices the master's first line; with customer list
        /// price codes a line's customer list price is its customer price.
        /// </summary>
        public void UpdateMarginFromQuote(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LIM, ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote,
            bool UpdateCustomerPrices, bool UseCustomerListPriceCodes, ZALDETIA.CommonLibrary.Quotation.CustomerPriceItem PriceItem = null)
        {
            if (!UpdateCustomerPrices)
                return;
            if (PriceItem == null && Quote.CustomerPriceItems != null && Quote.CustomerPriceItems.ContainsKey(LIM.LineItemMasterID))
                PriceItem = Quote.CustomerPriceItems[LIM.LineItemMasterID];
            bool bTwoStep = this.User.ValidateSecurity("TwoStepUser") || this.User.ValidateSecurity("TwoStep");
            for (int i = 0; i < LIM.LineItems.Count; i++)
            {
                ZALDETIA.CommonLibrary.Quotation.clsLineItem oLine = LIM.LineItems[i];
                if (UseCustomerListPriceCodes && oLine.CustomerListPrice > 0 && !oLine.CustomerPriceLocked)
                {
                    oLine.CustomerPrice = oLine.CustomerListPrice;
                    continue;
                }
                Pricing.UpdateMargin(oLine, Quote.CustomerPriceItems, bTwoStep, bTwoStep, Quote.MarkupType, Quote.QuoteType,
                    useCustomerListPrice: this.AppConfig.UseCustomerListPrice, customerPriceItem: i == 0 ? PriceItem : null,
                    copyDealerPriceToCustomerPriceForManualLines: this.AppConfig.CopyDealerPriceToCustomerPriceForManualLines,
                    twoStepCompanyMarkupPriceType: Quote.TwoStepCompanyMarkupPriceType, twoStepCompanyDiscounts: Quote.TwoStepCompanyDiscounts);
            }
        }

        /// <summary>
        /// Sets a setup charge's customer price from its markup and the quote's markup type
        /// (nothing when UpdateCustomerPrices is false or KeepCustomerPrice is set). LIM is null
        /// for the quote's own setup charges.
        /// </summary>
        public void UpdateMarginFromQuote(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LIM, ZALDETIA.CommonLibrary.Quotation.SetupCharge Charge,
            ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, bool UpdateCustomerPrices, bool KeepCustomerPrice, bool UseCustomerListPriceCodes)
        {
            if (!UpdateCustomerPrices)
                return;
            bool bTwoStep = this.User.ValidateSecurity("TwoStepUser") || this.User.ValidateSecurity("TwoStep");
            Pricing.UpdateMargin(Charge, Quote.CustomerPriceItems, bTwoStep, bTwoStep, Quote.MarkupType, Quote.QuoteType,
                useCustomerListPrice: this.AppConfig.UseCustomerListPrice, keepCustomerPrice: KeepCustomerPrice,
                copyDealerPriceToCustomerPriceForManualLines: this.AppConfig.CopyDealerPriceToCustomerPriceForManualLines,
                twoStepCompanyMarkupPriceType: Quote.TwoStepCompanyMarkupPriceType, twoStepCompanyDiscounts: Quote.TwoStepCompanyDiscounts);
        }

        /// <summary>Records an operation's use with the performance recorder, when one is set.</summary>
        public void InsertPerformanceRecordOperationTotals(OperationType Operation, bool LocalOperation, ConfiguratorTypes ConfiguratorType, PreferenceTotalsInfoList PrefsList, bool IsConfiguratorData, string SubOperationData)
        {
            if (AddPerformanceDataStatic.AddPerformanceDataObject != null)
            {
                AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals(Operation, LocalOperation, ConfiguratorType, PrefsList, IsConfiguratorData, SubOperationData);
            }
        }

        /// <summary>
        /// Creates the server clients ahead of their first use (the thread start of the login
        /// screen); the server stand-in needs no warm-up.
        /// </summary>
        public void InstantiateRDAWebServices(object State)
        {
            this.RemoteDataAccess.HaveServerConnection(this.AppConfig.SecureService);
        }

        /// <summary>A copy sharing the settings, user and data access (each quote tab gets one).</summary>
        public clsApplicationObject Clone()
        {
            return (clsApplicationObject)this.MemberwiseClone();
        }

        /// <summary>The program folder and the signed-in user, for a worker process (PKTestingWorker).</summary>
        public string GetSerialization()
        {
            return new System.Xml.Linq.XElement("ApplicationObject",
                new System.Xml.Linq.XAttribute("AppPath", this.AppPath),
                new System.Xml.Linq.XAttribute("UserID", this.User.UserID),
                new System.Xml.Linq.XAttribute("UserName", this.User.UserName ?? string.Empty),
                new System.Xml.Linq.XAttribute("LocalMode", this.User.LocalMode)).ToString();
        }

        /// <summary>Opens the program folder GetSerialization names, for its user.</summary>
        public void LoadSerialization(string XML)
        {
            System.Xml.Linq.XElement oRoot = System.Xml.Linq.XElement.Parse(XML);
            clsApplicationObject oLoaded = new clsApplicationObject((string)oRoot.Attribute("AppPath"));
            this.AppPath = oLoaded.AppPath;
            this.AppConfig = oLoaded.AppConfig;
            this.TranslationConfig = oLoaded.TranslationConfig;
            this.LocalDataAccess = oLoaded.LocalDataAccess;
            this.RemoteDataAccess = oLoaded.RemoteDataAccess;
            this.User = oLoaded.User;
            this.User.UserID = (Guid)oRoot.Attribute("UserID");
            this.User.UserName = (string)oRoot.Attribute("UserName");
            this.User.LocalMode = (bool)oRoot.Attribute("LocalMode");
        }

        /// <summary>Opens the program folder GetSerialization names, with the settings and user the host hands in.</summary>
        public void LoadSerialization(string XML, ApplicationObjectCreationParams Params)
        {
            LoadSerialization(XML);
            if (Params.AppConfig != null)
            {
                this.AppConfig = Params.AppConfig;
            }
            if (Params.User != null)
            {
                this.User = Params.User;
            }
        }
    

        #region Used by the quote helpers (part 022)
        /// <summary>The configured special order statuses.</summary>
        public SpecialOrderStatusList SpecialOrderStatuses { get; set; } = new SpecialOrderStatusList();

        /// <summary>The dealer's vendors.</summary>
        public ZALDETIA.CommonLibrary.DealerVendor.VendorDefinitionList VendorDefinitionList { get; set; } = new ZALDETIA.CommonLibrary.DealerVendor.VendorDefinitionList();

        /// <summary>The program runs for a vendor (its quotes are for the vendor's dealers).</summary>
        public bool VendorMode { get; set; }

        /// <summary>Whether customer prices are hidden from the user (the HideCustomerPricing right).</summary>
        public bool HideCustomerPrice(Guid ClientID, bool IgnoreUserPreference)
        {
            if (User == null)
                return false;
            return User.ValidateSecurity("HideCustomerPricing");
        }

        /// <summary>The pricing settings of the quote for the signed-in user.</summary>
        public ZALDETIA.CommonLibrary.Quotation.QuotePricingParams GetQuotePricingParams(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote)
        {
            bool bTwoStepUser = User != null && (User.ValidateSecurity("TwoStepUser") || User.ValidateSecurity("TwoStep"));
            return new ZALDETIA.CommonLibrary.Quotation.QuotePricingParams
            {
                TwoStep = Quote.QuoteType == ZALDETIA.CommonLibrary.Quotation.QuoteTypes.TwoStep,
                TwoStepUser = bTwoStepUser,
                UseTwoStepPrice = Quote.QuoteType == ZALDETIA.CommonLibrary.Quotation.QuoteTypes.TwoStep && !bTwoStepUser,
                UseCustomerPrice = AppConfig.UseCustomerListPrice,
                CopyDealerPriceToCustomerPriceForManualLines = AppConfig.CopyDealerPriceToCustomerPriceForManualLines
            };
        }
        #endregion

        #region Used by the line-item list (026)
        /// <summary>
        /// The folder of the window and door configurator's pictures that a line master's drawing
        /// reads (Configurators\PP\Images beside the program); a dealer vendor's master reads its
        /// vendor's subfolder (named by the vendor ID) when there is one.
        /// </summary>
        public string GetWindowAndDoorConfiguratorImagesPathForLineItemMasterVendor(ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster LineItemMaster)
        {
            string sPath = Path.Combine(this.AppPath, "Configurators", "PP", "Images");
            if (LineItemMaster != null && LineItemMaster.IsDealerVendorLine)
            {
                string sVendorPath = Path.Combine(sPath, LineItemMaster.DealerVendor.VendorID.ToString(System.Globalization.CultureInfo.InvariantCulture));
                if (Directory.Exists(sVendorPath))
                    return sVendorPath;
            }
            return sPath;
        }
        #endregion
    
        /// <summary>The licence the signed-in user holds for the module (its ID; 0 when none).</summary>
        public int GetUserLicense(string Module)
        {
            return User == null ? 0 : DataAccess.GetLicenseIDForClient(User.UserID, Module);
        }
}
}
