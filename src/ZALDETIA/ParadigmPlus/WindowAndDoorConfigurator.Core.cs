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

        /// <summary>
        /// The key PKInfo.dat is read with. It is not part of this source, so it stays empty and
        /// no SQLite password is recovered from that file.
        /// </summary>
        private static readonly byte[] m_btPKDatKey = new byte[0];

        /// <summary>
        /// What the host hands in before InitializeNoDomain: the configurator folder (PKPath, holding
        /// PK[version]) and the private path it is relative to, the catalogue version with its PK
        /// libraries and how their data is read, the brand to configure (-1: none), the user, the
        /// client and the product token.
        /// </summary>
        public void Set(string PKPath, string PrivatePath, int PKVersion, CommonLibrary.PKDLLInfoByVersionList PKDLLList, PKDataMethods PKDataMethod,
            int BrandID, ZALDETIA.User.clsUser User, ClientInfo Client, string Token)
        {
            ePKDataMethod = PKDataMethod;
            spkpath = PKPath;
            sprivatepath = PrivatePath ?? string.Empty;
            pkversionnum = PKVersion;
            m_alPKDLLList = PKDLLList;
            m_iCurrentBrandID = BrandID;
            m_oUser = User;
            oClientInfo = Client;
            m_sToken = Token;
            m_ConfigAppObject = m_ConfigAppObject ?? new BusinessLogic.ConfiguratorAppObject();
        }

        /// <summary>The A/B test codes of the order being configured (handed in by the host).</summary>
        public CommonLibrary.ABTesting.ABTestCodeCollection ABTestCodes { get; set; }

        /// <summary>
        /// Hooks a new data access up to the A/B test framework right after it is created. This
        /// configurator is the evaluator state: a test code, or an action code, is active when the
        /// order's codes put it in the treatment group.
        /// </summary>
        private void InitializeABTestFramework(IAppDataAccess IDA)
        {
            (IDA as global::ZALDETIA.ParadigmPlus.Data.LocalDataAccess)?.SetABTestCodeEvaluator(this,
                (State, Windowset, Window, TestCode) => ((WindowAndDoorConfigurator)State).ABTestCodes?.IsInTreatmentGroup(TestCode) == true,
                (State, Windowset, Window, ActionCode) => ((WindowAndDoorConfigurator)State).ABTestCodes?.GetTestCodeGroupForActionCode(ActionCode) == ABTestLib.ABTestGroup.Treatment);
        }

        /// <summary>
        /// A product change: the line's group has its product selection changed by the global
        /// changes and, when they succeed with side effects, the line is rewritten from the
        /// changed group. Exceptions become one catastrophic result and return false.
        /// </summary>
        protected virtual bool DoGlobalChangeToSimilarProduct(BusinessLogic.GlobalChangesParameters parameters)
        {
            clsLineItemMaster lim = parameters.LIM;
            try
            {
                BusinessLogic.Convertor convertor = GetConvertor();
                BusinessLogic.ConvertLIMToWGParams conversionParameters = GetConversionParametersForGlobalChange(parameters);
                AWindowGroup wndGrp = convertor.ConvertLIMToWG(lim, conversionParameters);
                parameters.PKUpdateMessages = conversionParameters.PKUpdateMessages;

                AWindowGroup configuredGroup = null;
                int? baseItemId = lim.TouchQuote != null ? (int?)lim.TouchQuote.ProductId : null;
                BusinessLogic.ApplyGlobalChangesToProductSelectionResult result = BusinessLogic.BusinessLogicGlobalChanges.ApplyGlobalChangesToProductSelection(
                    wndGrp, parameters.GlobalChanges, parameters.Results, false, ref configuredGroup, m_dctDataAccess, wndGrp.ParadigmPlusAppConfig,
                    this.ApplicationObject, m_ConfigAppObject, baseItemId);

                parameters.WasSuccessful = result.Success;
                parameters.MadeAnyChanges = result.AppliedChanges;
                if (result.Success && parameters.DoSideEffects && result.AppliedChanges)
                {
                    AWindowGroup useGroup = configuredGroup ?? wndGrp;
                    parameters.LIM = ConvertWGToLIMForExistingLine(lim, useGroup, false, true, false, true, parameters.DoUpdateLinesLogic,
                        parameters.DoUpdateLinesLogic, true, InitialConfigurationMethods.Unknown, false, configuredGroup != null ? wndGrp : null, false);
                }
                return result.Success;
            }
            catch (Exception ex)
            {
                if (parameters.Results != null)
                {
                    parameters.Results.AddGlobalChangeResult(string.Empty, string.Empty, GlobalChangeResult.Error, "There was a catastrophic error while applying global changes.\r\n\r\n" + ex.Message, null, false);
                }
                parameters.WasSuccessful = false;
                return false;
            }
        }

        /// <summary>
        /// A global series change of one line: the question the configurator's series definition
        /// names (GlobalChangesSeries) gets the new series (Change) as a product change on every
        /// line. With no change the line is only converted through the current catalogue. The
        /// changed line, the messages and the results are put back into the parameters.
        /// </summary>
        public bool ApplyGlobalChangesSeries(GlobalChangesSeriesParameters parameters)
        {
            if (parameters.LIM == null)
            {
                parameters.ErrorMessage = "No line item was passed.";
                return false;
            }

            ZALDETIA.CommonLibrary.GlobalChangeList changes = new ZALDETIA.CommonLibrary.GlobalChangeList();
            if (!string.IsNullOrEmpty(parameters.Change))
            {
                changes.Add(new ZALDETIA.CommonLibrary.GlobalChange { Name = parameters.GlobalChangesSeries, ReplacementValue = parameters.Change, IsProductSelection = true, BrandID = parameters.LIM.BrandID });
            }

            List<Guid> lineIDs = new List<Guid>();
            foreach (clsLineItem oLine in parameters.LIM.LineItems ?? new LineItemList())
            {
                lineIDs.Add(oLine.LineItemID);
            }

            BusinessLogic.GlobalChangesParameters gcp = new BusinessLogic.GlobalChangesParameters
            {
                LIM = parameters.LIM,
                GlobalChanges = changes,
                LineIDs = lineIDs,
                DoSideEffects = true,
                DoUpdateLinesLogic = parameters.DoUpdateLinesLogic,
                IsProductChange = changes.Count > 0,
                Results = new GlobalChangesResultInfoList()
            };

            bool bResult = ApplyGlobalChanges(gcp);
            parameters.LIM = gcp.LIM;
            parameters.PKUpdateMessages = gcp.PKUpdateMessages ?? string.Empty;

            System.Xml.Linq.XElement oResults = new System.Xml.Linq.XElement("Results");
            foreach (GlobalChangesResultInfo oInfo in gcp.Results)
            {
                oResults.Add(new System.Xml.Linq.XElement("Result", new System.Xml.Linq.XAttribute("Name", oInfo.Name ?? string.Empty),
                    new System.Xml.Linq.XAttribute("ReplacementValue", oInfo.ReplacementValue ?? string.Empty),
                    new System.Xml.Linq.XAttribute("ResultCode", oInfo.ResultCode), new System.Xml.Linq.XAttribute("Message", oInfo.Message ?? string.Empty)));
                if (oInfo.ResultCode == GlobalChangeResult.Error && string.IsNullOrEmpty(parameters.ErrorMessage))
                {
                    parameters.ErrorMessage = oInfo.Message;
                }
            }
            parameters.ResultXml = gcp.Results.Count > 0 ? oResults.ToString() : string.Empty;
            return bResult;
        }

        /// <summary>
        /// Opens a configuration session: an existing line is loaded into its window group, else
        /// a new group starts from the base line. The session's new lines start from a copy of
        /// the base line (or the edited line), so each built line is its own object.
        /// </summary>
        private BusinessLogic.ConfigurationSession StartEditSession(clsLineItemMaster LineItemMaster, object p1, clsLineItemMaster BaseLIMObjectForNewLine, bool p3, bool p4, object p5)
        {
            AWindowGroup oGroup = LineItemMaster != null && !string.IsNullOrEmpty(LineItemMaster.UnitConfiguration)
                ? ConvertExistingLIMToWG(LineItemMaster, false, TQWinAssessmentTypes.NotSpecified, true)
                : GetNewWindowGroup(BaseLIMObjectForNewLine ?? LineItemMaster);
            clsLineItemMaster oStart = BaseLIMObjectForNewLine ?? LineItemMaster;
            string sStart = oStart != null ? oStart.GetSerialization() : null;
            return new BusinessLogic.ConfigurationSession(oGroup, oWG =>
            {
                clsLineItemMaster oCopy = null;
                if (sStart != null)
                {
                    oCopy = new clsLineItemMaster();
                    oCopy.LoadSerialization(sStart);
                }
                return ConvertWGToLIMForNewLine(oCopy, oWG);
            });
        }

        /// <summary>
        /// Brings a stock unit up to the current product knowledge through the same path a new
        /// line from a stock unit takes. Each line then gets the hash code of the refreshed unit
        /// configuration, and an empty list of price overrides (none are held here). oLIM may be
        /// replaced; Changes is left as passed.
        /// </summary>
        public bool UpdateStockUnitProductKnowledge(ref clsLineItemMaster oLIM, ref string Changes, bool IgnoreChangedPKData, bool p4,
            out ZALDETIA.CommonLibrary.StockUnits.StockUnitHashCodeList HashCodes, out ZALDETIA.CommonLibrary.NameValue.clsNameValueVisibleList[] OverridePriceModsPerLine)
        {
            bool bRet = NewLineItemMasterFromStockUnit(ref oLIM);
            HashCodes = new ZALDETIA.CommonLibrary.StockUnits.StockUnitHashCodeList();
            OverridePriceModsPerLine = null;
            if (oLIM == null)
                return bRet;

            LineItemList lLines = oLIM.LineItems ?? new LineItemList();
            OverridePriceModsPerLine = new ZALDETIA.CommonLibrary.NameValue.clsNameValueVisibleList[lLines.Count];
            string sHash = Hash.CalculateBoneyardHashCode(oLIM.UnitConfiguration);
            for (int i = 0; i < lLines.Count; i++)
            {
                HashCodes[lLines[i].LineItemID] = sHash;
                OverridePriceModsPerLine[i] = new ZALDETIA.CommonLibrary.NameValue.clsNameValueVisibleList();
            }
            return bRet;
        }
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
