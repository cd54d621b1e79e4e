using System;
using System.Collections;
using System.IO;
using System.Reflection;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.CallOldParadigm
{
    /// <summary>
    /// Calls an installed configurator (the ConfiguratorStruct's AssemblyName and ClassName, loaded from the
    /// program folder or BrabeRenOverridePath) for a quote's lines: the way of configurators before 4.3.
    /// </summary>
    public class CallConfigurator
    {
        private readonly ConfiguratorStruct m_oConfiguratorStruct;
        private readonly clsApplicationObject m_oAppObject;
        private readonly AProgrammingPoints m_oProgrammingPoints;
        private readonly clsQuotation m_oQuote;
        private readonly Hashtable m_htConfigurators;
        private IConfigurator m_oConfigurator;

        public CallConfigurator(ConfiguratorStruct ConfiguratorStruct, clsApplicationObject AppObject, AProgrammingPoints ProgrammingPoints, clsQuotation Quote, Hashtable Configurators)
        {
            m_oConfiguratorStruct = ConfiguratorStruct;
            m_oAppObject = AppObject;
            m_oProgrammingPoints = ProgrammingPoints;
            m_oQuote = Quote;
            m_htConfigurators = Configurators;
        }

        /// <summary>A configurator call without programming points (the load-test wrapper, 031).</summary>
        public CallConfigurator(ConfiguratorStruct ConfiguratorStruct, clsApplicationObject AppObject, clsQuotation Quote, Hashtable Configurators)
            : this(ConfiguratorStruct, AppObject, null, Quote, Configurators)
        {
        }

        /// <summary>
        /// Fills the application object's newest catalogue version of each configurator type from the local
        /// database when it isn't set yet (it is cleared to have it read again).
        /// </summary>
        public static void EnsureAppObjectConfiguratorLatestVersionsSet(clsApplicationObject AppObject)
        {
            if (AppObject.ConfiguratorLatestVersions != null)
                return;
            ConfiguratorLatestVersionList oList = new ConfiguratorLatestVersionList();
            foreach (ConfiguratorStruct oItem in AppObject.LocalDataAccess.GetAllConfigurators(true, true))
            {
                ConfiguratorTypes eType = (ConfiguratorTypes)oItem.ConfiguratorType;
                int iVersion;
                if (!oList.TryGetValue(eType, out iVersion) || oItem.PKVersion > iVersion)
                    oList[eType] = oItem.PKVersion;
            }
            AppObject.ConfiguratorLatestVersions = oList;
        }

        /// <summary>Window that owns the configurator's dialogs.</summary>
        public IntPtr ParentWindowHandle { get; set; }
        /// <summary>Configure against the newest catalogue version instead of the line's own.</summary>
        public bool UseLatestPK { get; set; }
        public bool RemoteMode { get; set; }
        public WebConfiguratorContext WebContext { get; set; }
        /// <summary>Folder the configurator is loaded from instead of the program folder.</summary>
        public string BrabeRenOverridePath { get; set; }

        /// <summary>The configurator, created on first use. Also set by a host that created it itself.</summary>
        public IConfigurator Configurator
        {
            get
            {
                if (m_oConfigurator == null)
                {
                    string sFolder = !string.IsNullOrEmpty(BrabeRenOverridePath) ? BrabeRenOverridePath : m_oAppObject.AppPath;
                    string sAssembly = m_oConfiguratorStruct.AssemblyName;
                    if (!sAssembly.EndsWith(".dll", StringComparison.OrdinalIgnoreCase))
                        sAssembly += ".dll";
                    Assembly oAssembly = Assembly.LoadFrom(Path.Combine(sFolder, sAssembly));
                    m_oConfigurator = (IConfigurator)oAssembly.CreateInstance(m_oConfiguratorStruct.ClassName, true);
                    if (m_oConfigurator == null)
                        throw new TypeLoadException(m_oConfiguratorStruct.ClassName);
                    if (m_oConfigurator is WindowAndDoorConfigurator)
                        StartWindowAndDoorConfigurator((WindowAndDoorConfigurator)m_oConfigurator);
                }
                return m_oConfigurator;
            }
            set { m_oConfigurator = value; }
        }

        /// <summary>
        /// Starts a window and door configurator the way its host does (Set, then InitializeNoDomain): the
        /// catalogue of the record's PK version under its working path in the program folder (Configurators\PP\PP1
        /// when the record names none) with the PK libraries the brand's PK_DLLList file names, the user's first
        /// brand, the signed-in user, the quote's client, and the quote's and the user's preferences.
        /// </summary>
        private void StartWindowAndDoorConfigurator(WindowAndDoorConfigurator Configurator)
        {
            string sPKPath = Path.Combine(m_oAppObject.AppPath, string.IsNullOrEmpty(m_oConfiguratorStruct.WorkingPath) ? @"Configurators\PP\PP1" : m_oConfiguratorStruct.WorkingPath);
            int iBrandID = m_oAppObject.User.BrandIDs != null && m_oAppObject.User.BrandIDs.Count > 0 ? m_oAppObject.User.BrandIDs[0] : 0;
            string sDLLList = sPKPath + @"\PK" + m_oConfiguratorStruct.PKVersion + @"\PK_DLLList_" + iBrandID + ".dat";
            PKDLLInfoByVersionList lDLLs = new PKDLLInfoByVersionList();
            if (File.Exists(sDLLList))
                lDLLs.LoadBinarySerialization(File.ReadAllBytes(sDLLList));
            Configurator.ApplicationObject = m_oAppObject;
            Configurator.ProgrammingPoints = m_oProgrammingPoints;
            Configurator.ParentWindowHandle = ParentWindowHandle;
            Configurator.WebContext = WebContext;
            Configurator.Set(sPKPath, m_oAppObject.AppPath, m_oConfiguratorStruct.PKVersion, lDLLs, PKDataMethods.PKGenClass, iBrandID, m_oAppObject.User,
                m_oAppObject.DataAccess.GetConfiguratorClientInfo(m_oQuote.ClientID), null);
            Configurator.InitializeNoDomain(m_oAppObject.DataAccess.GetQuotePreferences(m_oQuote.QuotationID, true));
        }

        /// <summary>
        /// Runs the configurator's global series change (GlobalChangesSeries of the configurator) with the
        /// given change on one line. The changed line replaces LIM only when the configurator succeeded.
        /// </summary>
        public bool ApplyGlobalChangesSeries(ref clsLineItemMaster LIM, string Change, string GlobalChangesSeries, ref string ErrorMessage, bool KeepCustomDealerPricing, bool KeepCustomCustomerPricing, out string ResultXml, bool UsePreferences, int SpecificWSID, bool DoUpdateLinesLogic, out string PKUpdateMessages, bool ShowAdditionalInfo)
        {
            GlobalChangesSeriesParameters oParams = new GlobalChangesSeriesParameters(LIM, Change, GlobalChangesSeries, SpecificWSID, DoUpdateLinesLogic, ShowAdditionalInfo)
            {
                KeepPrices = KeepCustomDealerPricing,
                KeepCustomerPrices = KeepCustomCustomerPricing,
                UsePreferences = UsePreferences,
                UseLatestPK = UseLatestPK
            };
            string sParams = oParams.GetSerialization();
            bool bResult = Configurator.ApplyGlobalChangesSeries(ref sParams);
            oParams.LoadSerialization(sParams);
            ErrorMessage = oParams.ErrorMessage;
            ResultXml = oParams.ResultXml ?? string.Empty;
            PKUpdateMessages = oParams.PKUpdateMessages ?? string.Empty;
            if (bResult)
                LIM = oParams.LIM;
            return bResult;
        }

        /// <summary>
        /// Prices the line anew from its catalogue: the configurator runs it with no change; the
        /// dealer prices (part and previous prices) and the customer prices are kept unless asked
        /// to be updated. The priced line replaces LIM when the configurator succeeded.
        /// </summary>
        public bool UpdatePrice(ref clsLineItemMaster LIM, bool UpdatePartPrices, bool UpdatePreviousPrices, bool UpdateCustomerPrices, ref string ErrorMessage, bool ShowAdditionalInfo)
        {
            string sResultXml;
            string sPKMessages;
            return ApplyGlobalChangesSeries(ref LIM, string.Empty, m_oConfiguratorStruct.GlobalChangesSeries, ref ErrorMessage,
                !(UpdatePartPrices || UpdatePreviousPrices), !UpdateCustomerPrices, out sResultXml, false, -1, false, out sPKMessages, ShowAdditionalInfo);
        }

        /// <summary>
        /// Brings a copied line up to the current catalogue through the window and door
        /// configurator's copy update; false for a configurator that has none.
        /// </summary>
        public bool UpdateLIMForCopy(CallConfiguratorCopyParams Params)
        {
            ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator oConfigurator = Configurator as ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator;
            if (oConfigurator == null)
                return false;
            clsLineItemMaster oLIM = Params.LineItemMaster;
            bool bResult = oConfigurator.NewLineItemMasterFromStockUnit(ref oLIM);
            Params.LineItemMaster = oLIM;
            return bResult;
        }

        /// <summary>
        /// Applies the global changes of the parameters to their line through the window and door
        /// configurator; the changed line and the results are in Params afterwards. False for a
        /// configurator that has no global changes, or when the changes failed.
        /// </summary>
        public bool ApplyGlobalChanges(ZALDETIA.ParadigmPlus.BusinessLogic.GlobalChangesParameters Params, bool KeepCustomDealerPricing, bool KeepCustomCustomerPricing)
        {
            ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator oConfigurator = Configurator as ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator;
            if (oConfigurator == null)
                return false;
            string sParams = Params.GetSerialization();
            bool bResult = oConfigurator.ApplyGlobalChanges(ref sParams);
            Params.LoadSerialization(sParams);
            return bResult && Params.WasSuccessful;
        }

        /// <summary>
        /// Opens the line in the window and door configurator's window (ConfigureLineItemMaster); after Finish the
        /// edited line is in Params. False for a configurator that has no window, or when it was closed unfinished.
        /// </summary>
        public bool CallConfiguratorEditLineItemMaster(CallConfiguratorEditParams Params)
        {
            return ConfigureLineItemMaster(new ZALDETIA.WindowAndDoorConfiguratorInterface.ConfiguratorLineItemMasterParams { LineItemMaster = Params.LineItemMaster },
                0, Params.ReadOnly, oLine => Params.LineItemMaster = oLine);
        }

        /// <summary>
        /// Configures a new line, starting from Params' line with the catalogue's window set WindowSetID, in the
        /// window and door configurator's window; after Finish the configured line is in Params.
        /// </summary>
        public bool NewLineItemMasterFromWindowSetID(CallConfiguratorNewParams Params)
        {
            return ConfigureLineItemMaster(new ZALDETIA.WindowAndDoorConfiguratorInterface.ConfiguratorLineItemMasterParams { BaseLIMObjectForNewLine = Params.LineItemMaster },
                Params.WindowSetID, false, oLine => Params.LineItemMaster = oLine);
        }

        /// <summary>The configurator's edit/new-line entry; the first line it built goes to SetLine.</summary>
        private bool ConfigureLineItemMaster(ZALDETIA.WindowAndDoorConfiguratorInterface.ConfiguratorLineItemMasterParams Params, int WindowSetID, bool ReadOnly, Action<clsLineItemMaster> SetLine)
        {
            ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator oConfigurator = Configurator as ZALDETIA.WindowAndDoorConfiguratorInterface.IWindowAndDoorConfigurator;
            if (oConfigurator == null || !oConfigurator.ConfigureLineItemMaster(Params, WindowSetID, ReadOnly))
                return false;
            SetLine(Params.LineItemMasterList[0]);
            return true;
        }

        /// <summary>
        /// UpdatePKToLatest on one line (the form the quote screen, 009, calls): Errors gets the
        /// update's message XML and LIM the updated line.
        /// </summary>
        public bool UpdatePKToLatest(ref clsLineItemMaster LIM, ref string Errors, bool KeepPrices, bool KeepCustomerPrices, bool IgnoreChangedPKData, bool ShowAdditionalInfo, int SpecificWSID)
        {
            CallConfiguratorUpdatePKToLatestParams oParams = new CallConfiguratorUpdatePKToLatestParams
            {
                LineItemMaster = LIM,
                KeepPrices = KeepPrices,
                KeepCustomerPrices = KeepCustomerPrices,
                IgnoreChangedPKData = IgnoreChangedPKData
            };
            bool bResult = UpdatePKToLatest(oParams);
            LIM = oParams.LineItemMaster;
            Errors = oParams.ChangesXml ?? string.Empty;
            return bResult;
        }

        /// <summary>
        /// Brings a line to the newest catalogue: the configurator runs it with no change and the update-lines
        /// logic on, keeping the price overrides the parameters ask for.
        /// </summary>
        public bool UpdatePKToLatest(CallConfiguratorUpdatePKToLatestParams Params)
        {
            bool bOldUseLatest = UseLatestPK;
            UseLatestPK = true;
            try
            {
                clsLineItemMaster oLIM = Params.LineItemMaster;
                string sError = string.Empty;
                string sResultXml;
                string sPKMessages;
                bool bResult = ApplyGlobalChangesSeries(ref oLIM, string.Empty, m_oConfiguratorStruct.GlobalChangesSeries, ref sError,
                    Params.KeepPrices, Params.KeepCustomerPrices, out sResultXml, false, -1, true, out sPKMessages, false);
                Params.LineItemMaster = oLIM;
                if (!string.IsNullOrEmpty(sError))
                    Params.ChangesXml = CommonLibrary.ConfiguratorAndEditor.ConfiguratorUtilities.GenerateErrorXml(sError, PKConversionErrorLevelsCommonLibrary.Error, string.Empty);
                else
                    Params.ChangesXml = string.IsNullOrEmpty(sPKMessages) ? "<messages></messages>" : sPKMessages;
                return bResult;
            }
            finally
            {
                UseLatestPK = bOldUseLatest;
            }
        }
    }
}
