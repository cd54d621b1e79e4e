using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

using ZALDETIA.Authenticate;

namespace ZALDETIA.ApplicationConfiguration
{
    /// <summary>
    /// The program's settings, read from the appSettings of a settings file beside the program
    /// (ParadigmPlus.exe.config). Each setting has the name of its property; a missing setting keeps
    /// the default below.
    /// </summary>
    public class clsApplicationConfiguration : ILoginConfiguration
    {
        /// <summary>Reads the settings file beside the running program (used by SylaTro).</summary>
        public clsApplicationConfiguration()
            : this(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, ZALDETIA.ApplicationObject.clsApplicationObject.SETTINGS_FILE_NAME))
        {
        }

        /// <summary>Reads the settings file; relative paths in it are taken from the file's folder.</summary>
        public clsApplicationConfiguration(string SettingsFile)
        {
            this.AppPath = Path.GetDirectoryName(Path.GetFullPath(SettingsFile));
            LoadSettings(this, SettingsFile);
            CustomXML = File.Exists(SettingsFile) ? LoadCustomXML(SettingsFile) : null;
            if (!string.IsNullOrEmpty(LocalBrabeRenDatabase) && !Path.IsPathRooted(LocalBrabeRenDatabase))
            {
                LocalBrabeRenDatabase = Path.Combine(AppPath, LocalBrabeRenDatabase);
            }
            if (!string.IsNullOrEmpty(CustomizationPath) && !Path.IsPathRooted(CustomizationPath))
            {
                CustomizationPath = Path.Combine(AppPath, CustomizationPath);
            }
        }

        /// <summary>
        /// Sets each writable property of Target named by a key of the file's appSettings.
        /// </summary>
        internal static void LoadSettings(object Target, string SettingsFile)
        {
            if (!File.Exists(SettingsFile))
            {
                return;
            }
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(SettingsFile);
            foreach (XmlElement oAdd in oDoc.SelectNodes("/configuration/appSettings/add"))
            {
                PropertyInfo oProp = Target.GetType().GetProperty(oAdd.GetAttribute("key"));
                if (oProp != null && oProp.CanWrite)
                {
                    oProp.SetValue(Target, TypeDescriptor.GetConverter(oProp.PropertyType).ConvertFromInvariantString(oAdd.GetAttribute("value")));
                }
            }
        }

        private static XmlElement LoadCustomXML(string SettingsFile)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(SettingsFile);
            return oDoc.SelectSingleNode("/configuration/CustomConfiguration") as XmlElement;
        }

        /// <summary>The folder of the settings file (the program's folder).</summary>
        public string AppPath { get; private set; }

        public string ApplicationName { get; set; } = "Paradigm Plus";
        /// <summary>The program's icon; null shows the standard icon.</summary>
        public Icon ApplicationIconActual { get; set; }
        public string LocalBrabeRenDatabase { get; set; } = "ParadigmPlus.db3";
        public string DebugAppPath { get; set; }
        public string SplashImage { get; set; }
        public bool ShowLocalLogin { get; set; } = true;
        public bool HideFENMEROLogo { get; set; }
        public bool HideChangePasswordOption { get; set; }
        public bool AllowChangeExpiredPassword { get; set; } = true;
        public string ForgotPasswordURL { get; set; }
        public bool SecureService { get; set; }
        public int LastLoginDayLimit { get; set; } = 30;
        public int PasswordExpirationWarningDays { get; set; } = 7;
        public string PasswordExpirationApproachingMessage { get; set; } = "Your password will expire in {0}.";
        public string PasswordExpiredMessage { get; set; } = "Your password has expired.";
        public string RemoteServer1 { get; set; }
        /// <summary>The update service's path under RemoteServer1 (the autoloader downloads from there).</summary>
        public string AutoloaderService { get; set; }
        public bool SkipAutoLoaderUpdate { get; set; }
        /// <summary>Where SylaTro mails the connectivity test report.</summary>
        public string ConnectivityTestCompanyEmail { get; set; }
        public bool RunInRetailMode { get; set; }
        /// <summary>The name of a quote as users see it (singular, lower case).</summary>
        public string SystemNameRetailQuoteSingular { get; set; } = "quote";
        public string SDFCorruptionHandlingMessage { get; set; }
        public bool ShowNGENDiagnostic { get; set; }
        public string DefaultProjectName { get; set; } = "New Project";
        public string DefaultQuoteName { get; set; } = "New Quote";
        /// <summary>The name and folder image of the favorites node of the product tree.</summary>
        public string MyFavoritesName { get; set; } = "My Favorites";
        public string MyFavoritesFolderIcon { get; set; }
        /// <summary>The name of one favourite as users see it.</summary>
        public string MyFavoritesNameSingular { get; set; } = "My Favorite";
        /// <summary>The name of a quote as users see it (singular, capitalised).</summary>
        public string SystemNameRetailQuoteSingularCaps { get; set; } = "Quote";
        /// <summary>Where files a terminal server session writes go when the program folder is shared.</summary>
        public string TerminalServerDatabaseDirectory { get; set; }
        public string SystemNameStockUnit { get; set; } = "stock unit";
        public string SystemNameSKU { get; set; } = "SKU";
        /// <summary>The name of a contact as users see it (singular).</summary>
        public string SystemNameContactSingular { get; set; } = "Contact";
        /// <summary>The name of cash deposits (payments on quotes) as users see it.</summary>
        public string CashDepositsDisplayNamePlural { get; set; } = "Cash Deposits";
        public string CashDepositsDisplayNameSingular { get; set; } = "Cash Deposit";
        /// <summary>Cash deposits are payments with transactions (complete, void, refund); otherwise plain notes of money taken.</summary>
        public bool ProcessCashDepositsAsPayments { get; set; }
        /// <summary>Card payments go through QuickBooks Merchant Services.</summary>
        public bool QuickBooksMerchantServicesIntegration { get; set; }
        /// <summary>QuickBooks Merchant Services runs against its test (beta) site.</summary>
        public bool QBMSBetaMode { get; set; }
        /// <summary>Dealer systems create quotes without the contact workflow.</summary>
        public bool DealerSystem { get; set; }
        /// <summary>The new quote form is skipped when the contact workflow is not allowed.</summary>
        public bool NewQuoteContactDriven { get; set; }
        public bool SkipCopyQuoteScreen { get; set; }
        public bool PreloadQuoteControls { get; set; }
        public bool BypassVerifyLatestPKVersion { get; set; }
        public bool AllowReverseContactCreation { get; set; }
        public bool DiscountCodesVisible { get; set; }
        public bool ShowPromotionalCustomerPricing { get; set; }
        // service orders made by the delayed-release wizard (038): their quote expiry, notes and PK update
        public bool AllowOverrideForQuoteExpirationDateDuringOrdering { get; set; }
        public int QuoteExpirationDaysInFutureForOrder { get; set; }
        public ZALDETIA.CommonLibrary.NoteStructureVersion NoteStructure { get; set; }
        public bool EditServiceLinesWithOriginalPK { get; set; }
        public bool ServiceOrdersSkipPKUpdate { get; set; }
        /// <summary>The quote note tabs' settings, by tab (index 0 is tab 1).</summary>
        public System.Collections.Generic.List<QuoteNoteConfig> QuoteNoteConfigs { get; } = new System.Collections.Generic.List<QuoteNoteConfig>();
        public bool UsePreferenceGroups { get; set; }
        public bool OnlyFilterPreferenceGroupsByUserSecurity { get; set; }
        public bool EnableGCCustomerTaxes { get; set; }
        public bool UseProductGroupDates { get; set; }
        public bool ShowPricingTabOnPreferencesForm { get; set; }
        /// <summary>Contacts are kept on the server (users with the UseServerContacts right).</summary>
        public bool UseServerContacts { get; set; }
        /// <summary>Contacts are also kept in a shared contacts database.</summary>
        public bool EnableSharedContacts { get; set; }
        /// <summary>The folder of the customisation assembly.</summary>
        public string CustomizationPath { get; set; }
        /// <summary>The customisation assembly whose programming points the program runs (none when empty).</summary>
        public string ProgrammingPointsAssembly { get; set; }
        /// <summary>The server database, read directly by manufacturer users and the customer add-ons.</summary>
        public string SQLServerConnectionString { get; set; }
        /// <summary>The customer add-ons' settings: the CustomConfiguration element of the settings file (null when absent).</summary>
        public XmlElement CustomXML { get; set; }
        public bool DiscountUserEnteredParts { get; set; }
        public bool UseCustomerListPrice { get; set; }
        public bool CopyDealerPriceToCustomerPriceForManualLines { get; set; }
        /// <summary>The message when an order lacks its cash deposit ({0}: the percent); the built-in one when null.</summary>
        public string CashDepositRequiredText { get; set; }
        /// <summary>The question added for users who may order without the deposit; the built-in one when null.</summary>
        public string CashDepositRequiredOrderConfirmText { get; set; }
        /// <summary>The ship date may not be earlier than the quote's lead time allows.</summary>
        public bool ShipDateRestrictionOnLeadTimes { get; set; }
        /// <summary>How many days ahead of today a ship date may be chosen.</summary>
        public int ShipDateRestrictionMaxShipDateFromTodayDays { get; set; } = 365;
        /// <summary>The quote web service's file, after RemoteServer1 (e.g. "QuoteService.svc").</summary>
        public string QuoteService { get; set; }
        /// <summary>What a global change does with a question the line has not answered.</summary>
        public ZALDETIA.CommonLibrary.StopTypeEnum UnansweredGlobalStopType { get; set; }
        /// <summary>A change of a line's quantity runs its configurator again.</summary>
        public bool CallConfiguratorOnQtyChange { get; set; }

        /// <summary>
        /// A connection (not opened) to a customer database file (.db3, SQLite) kept beside the local
        /// database, e.g. "\\Braberen2.db3". The access key names the file's password; such files
        /// are kept without one here.
        /// </summary>
        public System.Data.IDbConnection GetSQLToAccessDBConnection(string DatabaseRelativePath, string PasswordAccessKey)
        {
            string folder = Path.GetDirectoryName(Path.GetFullPath(LocalBrabeRenDatabase));
            string file = Path.Combine(folder, DatabaseRelativePath.Replace('\\', Path.DirectorySeparatorChar).TrimStart(Path.DirectorySeparatorChar));
            return new System.Data.SQLite.SQLiteConnection(new System.Data.SQLite.SQLiteConnectionStringBuilder { DataSource = file }.ConnectionString);
        }

        #region Used by the server data layer (part 048)
        public DataSyncConfiguration DataSyncConfiguration { get; set; } = new DataSyncConfiguration();
        public ArchiveConfiguraton ArchiveConfiguraton { get; set; }
        public ZALDETIA.ResourceSchedulingClassLibrary.ResourceSchedulingConfiguration ResourceSchedulingConfiguration { get; set; }
        public string CustomStoredProcedureToExecuteOnProjectSQLSave { get; set; }
        public bool ProjectLevelDataForOpportunities { get; set; }
        public bool ShowAllLinesForSpecialOrderLIMsInCustomProcess { get; set; }
        public bool SwitchToLatestDBSchemaVersion { get; set; }
        public bool CheckForTranslatedPrefsGlobalChanges { get; set; }
        #endregion
    

        #region Used by the quote helpers (part 022)
        public bool AllowReEngineerCanceledLines { get; set; }

        public bool AllowReturnsOnServiceOrders { get; set; }

        public ZALDETIA.CommonLibrary.AllowVendorIndependentPricingChanges AllowVendorIndependentPricingChanges { get; set; }

        public string AlternateQuoteNamePrePend { get; set; } = "Alternate of ";

        public bool ApplyDealerTaxToServiceOrderLines { get; set; }

        public bool AutoUpdateInstalltionLineTaxes { get; set; }

        public ZALDETIA.CommonLibrary.Brands.BrandFilterType BrandFilter { get; set; }

        public string ContractorSecuritySetting { get; set; }

        public bool CopyDepositsOnCreateAlternate { get; set; }

        public bool CopyDepositsOnQuoteCopy { get; set; }

        public bool DefaultSpecialOrderStatusUponEngineering { get; set; }

        public bool DisableHidePricingButtonOnLIControl { get; set; }

        public bool DisableUpdateNewTaxCodeRatesToQuote { get; set; }

        public bool DisplayCopyLinesCheckBox { get; set; }

        public bool DisplayWarningsOnPKUpdate { get; set; }

        public bool EditDealerPrice { get; set; }

        public bool EnableCustomProcessWF { get; set; }

        public bool EnableGlobalChangeFromConfigurator { get; set; }

        public bool EnableStandardChildQuoteNumbering { get; set; }

        public bool EnableTwoStepCompanyPricingFields { get; set; }

        public bool GCDealerPrice { get; set; }

        public bool GenerateWorkflowTasksForLineItemChildLines { get; set; }

        public bool GlobalSeriesChangeShowAdditionalInfo { get; set; }

        public bool HideManufacturerPricesOnLIControl { get; set; }

        public bool InstallationLinesEnabled { get; set; }

        public bool IntegrateUpdateLineItemsIntoAlternateOptionChanges { get; set; }

        /// <summary>The most line item masters a quote may hold; -1: no limit.</summary>
        public int MaximumLineItemMastersPerQuote { get; set; } = -1;

        public bool OnlyDisplayCustomerPriceOnLIControl { get; set; }

        public bool PKSetsSpecialOrderPrice { get; set; }

        /// <summary>The quote fields a copy clears (their names, separated by commas).</summary>
        public string QuoteFieldsToResetOnCopy { get; set; }

        /// <summary>The longest quote name; 0: the database's limit.</summary>
        public int QuoteNameMaxLength { get; set; }

        public bool RemoveCanceledAndDeletedLinesForCreateAlternate { get; set; }

        public bool ResetDateRequestedOnCopyOrAlternate { get; set; }

        public bool ResetPricingTypeOnQuoteCopy { get; set; }

        public bool ResetShipDateOnCopyOrAlternate { get; set; }

        public bool SeriesChangeUsePreferences { get; set; }

        public bool ServiceOrderAllowExternalUsers { get; set; }

        public bool ServiceOrderEnabled { get; set; }

        public bool ShowAlternateQuotesAsChildren { get; set; }

        public bool ShowFirstLIOnlyOnLIControl { get; set; }

        public bool SpecialOrder { get; set; }

        public string SystemNameCustomerPriceSingular { get; set; } = "Customer";

        public string SystemNameDealerPriceSingular { get; set; } = "Dealer";

        public string SystemNameManufacturerPriceSingular { get; set; } = "Manufacturer";

        public bool UniqueMinorLineNumber { get; set; }

        public bool UpdateCertifedPricing { get; set; }

        public bool UseAlternativeItemID { get; set; }

        public bool UseCustomerPriceForTaxCodes { get; set; }

        public bool UseDateRangeFilteringFEIFMode { get; set; }

        public bool UseDynamicSpecialOrderStatus { get; set; }

        public bool UseMultipleCurrencies { get; set; }

        public bool UseShippingCalendar { get; set; }

        /// <summary>
        /// The setup charge rules: the SetupChargeRules element of the settings file's custom
        /// configuration (none when it has none).
        /// </summary>
        public ZALDETIA.CommonLibrary.Quotation.SetupChargeRuleList GetSetupChargeRules()
        {
            System.Xml.XmlElement oRules = CustomXML == null ? null : CustomXML.SelectSingleNode("SetupChargeRules") as System.Xml.XmlElement;
            return ZALDETIA.CommonLibrary.Quotation.SetupChargeRuleList.Load(oRules);
        }
        #endregion

        /// <summary>Whether purchase-order functions are on (read when a favorite's unit configuration is loaded).</summary>
        public bool EnablePOFunctionality { get; set; }
    

        #region Used by the quote helpers (part 022), header fields
        public BaseQuoteHeaderConfiguration baseQuoteHeaderConfiguration { get; set; } = new BaseQuoteHeaderConfiguration();
        #endregion

        #region Customer add-ons the program creates (036, 040), each named "assembly file|type name"
        /// <summary>The quote header's panel of extra fields (ABaseQuoteHeaderCustomControl.Create); none when empty.</summary>
        public string QuoteHeaderCustomControl { get; set; }
        /// <summary>The invoice creator (BaseInvoiceCreator.Create); the base creator when empty.</summary>
        public string InvoiceCreator { get; set; }
        #endregion
    

        #region Used by the attribute display (034)
        public bool HideExportButtonOnConsistencyCheck { get; set; }
        public bool IncludeAllConfiguratorsInAttributeDisplay { get; set; }
        public bool HideParentAttributes { get; set; }
        public bool HideAccessoryAttributes { get; set; }
        public bool HideAdditionalLinesInAttributeDisplay { get; set; }
        public bool AttributeDisplayRoomColumnAfterLineNumber { get; set; }
        /// <summary>The title of the room (comment) field.</summary>
        public string CommentRoomFieldTitle { get; set; } = "Room";
        #endregion

        #region Handed to the window and door configurator (011)
        public string CommentDefaultValue { get; set; }
        public int CommentRoomFieldLength { get; set; }
        public string CustomRenderBackgroundImage { get; set; }
        public bool UseSharedAppFolderForTerminalServices { get; set; }
        public ZALDETIA.ParadigmPlus.ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions SharedDatabasesForTerminalServices { get; set; }
        public int TerminalServicesSharedPKDatabaseMinimumPKVersion { get; set; }
        #endregion

        #region Read by the quote screen (009's MasterControlQoute)
        public bool RejectLines { get; set; }
        public bool ShowRemakeIcon { get; set; }
        public ZALDETIA.CommonLibrary.SpecialOrderBeforePricingSetDisplayTBD SpecialOrderBeforePricingSetDisplayTBD { get; set; }
        public bool UseWireFrameForCartLineImages { get; set; }
        public ProductBuilderConfiguration ProductBuilderConfiguration { get; set; } = new ProductBuilderConfiguration();
        public bool EnableLineItemCancelButton { get; set; }
        public bool AllowVendorIndependentCancellations { get; set; }
        public bool EnableLineItemInfo { get; set; }
        public bool ShowDealerCustomTax { get; set; }
        public bool ShowDealerCustomFreight { get; set; }
        public bool ShowDealerCustomMisc { get; set; }
        public bool ShowPricingTotalsOnLineItemsTab { get; set; }
        /// <summary>A PO grid that replaces the standard one: its assembly (file name), class and folder.</summary>
        public string POLineControlAssembly { get; set; }
        public string POLineControlClass { get; set; }
        public string POLineControlAssemblyPath { get; set; }
        public bool ColorUserEnteredParts { get; set; }
        /// <summary>The colour (a name) of the quantity of the line-item list.</summary>
        public string QtyColor { get; set; } = "Black";
        public bool ShowLineItemExtraIcons { get; set; }
        #endregion

        #region Used by the line-item list (026)
        public bool AllowHideCustomerPricing { get; set; }
        public bool AllowLIMDrawingImportForSpecialOrder { get; set; }
        public bool AllowLineRenumbering { get; set; }
        public bool AllowQuoteAttachments { get; set; }
        public bool DisableLineRenumberingForSpecialOrder { get; set; }
        public bool DisplayCommentOnMaster { get; set; }
        public bool EnableLineItemNotes { get; set; }
        public bool EnableLineItemZeroQtyCancel { get; set; }
        public bool EnablePriceLocking { get; set; }
        public bool EnableRetentionAndHeldItems { get; set; }
        public bool HideAssemblyTypeIcon { get; set; }
        public bool HidePKNotes { get; set; }
        public bool HidePricingColumn { get; set; }
        public bool HideValueAddedLineIcon { get; set; }
        public bool InstallationLineAllowEditDealerPrice { get; set; }
        public bool ShowBrandsIcon { get; set; }
        public bool ShowCustomerListPriceOnLineItemMaster { get; set; }
        public bool ShowLineItemBackorderStatus { get; set; }
        public bool ShowPKMessageInLiteLineItemView { get; set; }
        public bool ShowPublishVersion { get; set; }
        public bool ShowSentToBackendSystemLineItemIcon { get; set; }
        public bool StopDirectDlrPriceEdits { get; set; }
        public bool UseLineLevelInstallation { get; set; }
        public bool UtilizeSourceLIMForBackorders { get; set; }
        /// <summary>Shown in place of a price not yet known; empty shows "T.B.D.".</summary>
        public string TbdPriceString { get; set; }
        public string TerminalServerMissingPKInstruction { get; set; }
        /// <summary>The highest line number a user may give a line master; 0 for no limit.</summary>
        public int MaximumMasterLineNumber { get; set; }
        #endregion

        #region Line numbering and the local unit configurations (the load-test wrapper, 031)
        /// <summary>The step between line numbers.</summary>
        public int LineNumberSeed { get; set; } = 1;
        /// <summary>The number of a quote's first line.</summary>
        public int LineItemStartNumber { get; set; } = 1;

        private string m_sLocalUserDatabase;

        /// <summary>The local database of the user's quote lines; the local database unless set.</summary>
        public string LocalUserDatabase
        {
            get { return string.IsNullOrEmpty(m_sLocalUserDatabase) ? LocalBrabeRenDatabase : m_sLocalUserDatabase; }
            set { m_sLocalUserDatabase = value; }
        }

        /// <summary>The settings as the settings file writes them (appSettings keys of the settings that are set).</summary>
        public string GetSerialization()
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oSettings = (XmlElement)oDoc.AppendChild(oDoc.CreateElement("configuration")).AppendChild(oDoc.CreateElement("appSettings"));
            foreach (PropertyInfo oProp in GetType().GetProperties())
            {
                TypeConverter oConverter = TypeDescriptor.GetConverter(oProp.PropertyType);
                object oValue = oProp.CanWrite && oProp.GetIndexParameters().Length == 0 ? oProp.GetValue(this) : null;
                if (oValue != null && oConverter.CanConvertFrom(typeof(string)) && !(oValue is Icon))
                {
                    XmlElement oAdd = (XmlElement)oSettings.AppendChild(oDoc.CreateElement("add"));
                    oAdd.SetAttribute("key", oProp.Name);
                    oAdd.SetAttribute("value", oConverter.ConvertToInvariantString(oValue));
                }
            }
            return oDoc.OuterXml;
        }
        #endregion
    }
}
