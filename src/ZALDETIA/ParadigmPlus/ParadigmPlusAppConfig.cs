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
        /// <summary>
        /// Every property with a public getter and setter, ConfigurationFolder included, is copied
        /// by CopyAndAddReferenceBrand and can be set by name from the user's XML or a brand's
        /// settings file; enum-typed settings such as LogPKCacheUsage are read there with
        /// Enum.Parse.
        /// </summary>
        public bool UseProductGroupDates { get; set; }
        public bool UseTokenFiltering { get; set; }
        /// <summary>Lines are configured in the UX configurator (a brand setting).</summary>
        public bool UseUXConfigurator { get; set; }
        public bool ApplyUnansweredInsteadOfDefaultAnswer { get; set; }
        public bool LogPKCacheLoadingErrors { get; set; }
        public ZALDETIA.ParadigmPlus.Data.PKCacheUsageOptions LogPKCacheUsage { get; set; }
        public bool WindowGrilleAppsAndGrillePatternsContainGenericObjects { get; set; }
        public ZALDETIA.CommonLibrary.Brands.BrandList Brands { get; set; }
        public bool UseExtendedMullDatabaseStructure { get; set; }
        public string CommentDefaultValue { get; set; }
        public bool CacheNFRCDataToFileSystem { get; set; }
        public ParadigmPlusAppConfigSettings.SharedDatabasesForTerminalServicesOptions SharedDatabasesForTerminalServices { get; set; }
        public bool AllowLooks { get; set; }
        public bool EnableMarketingText { get; set; }
        /// <summary>
        /// A list or object setting such as this one or Brands cannot be set from XML, because
        /// Convert.ChangeType cannot turn a string into it and throws InvalidCastException.
        /// </summary>
        public List<ZALDETIA.CommonLibrary.PKDLLTypes> PKCacheExclusion { get; set; }
        public bool SetParentWindowsetOnLoad { get; set; }
        public int CalculateStartYsVersion { get; set; }
        public bool ShowAlignedWithMull { get; set; }
        public bool UseRaptorDB { get; set; }
        public string PKCustomSetupChargeName { get; set; }
        public int LoadedBrandID { get; set; }
        public int CommandTimeOut { get; set; }
        public bool UseSharedAppFolderForTerminalServices { get; set; }
        /// <summary>Special-order lines may take a DXF drawing (FormSpecialOrder).</summary>
        public bool AllowCustomSpecialOrderDrawings { get; set; }
        /// <summary>Special-order instructions are also entered for a special-order line's child lines.</summary>
        public bool SetSpecialOrderCommentsOnLineItemChildLines { get; set; }
        // Settings the configurator engine (011) reads.
        public bool ApplyGlobalChangesToInvisibleQandA { get; set; }
        /// <summary>On a catalogue update, answers the line lost are set from the saved preferences.</summary>
        public bool ApplyPrefsToLostAnswersOnUpdate { get; set; }
        public string BraberenConnectionString { get; set; }
        public bool CalculateDPRatings { get; set; }
        public bool CanViewQAScriptHistory { get; set; }
        public bool CheckForTranslatedPrefsGlobalChanges { get; set; }
        public int CommentRoomFieldLength { get; set; }
        public string CommentRoomFieldTitle { get; set; }
        public string CompanyNamespace { get; set; }
        public string CustomRenderBackgroundImage { get; set; }
        public bool GeneratePerformanceCounters { get; set; }
        public bool LoadAllBrandsIntoProductTree { get; set; }
        public bool LockMullType { get; set; }
        public bool NGENCompliantPKLoading { get; set; }
        public string SqlSeverConnectionString { get; set; }
        public string TerminalServerDatabaseDirectory { get; set; }
        public int TerminalServicesSharedPKDatabaseMinimumPKVersion { get; set; }

        /// <summary>
        /// Leaves every setting at its type's default, except CustomerPricingMaxValue, which its
        /// initializer sets to double.MaxValue.
        /// </summary>
        public ParadigmPlusAppConfig()
        {
        }

        /// <summary>A copy of the settings, for the same brand.</summary>
        public ParadigmPlusAppConfig(ParadigmPlusAppConfig Source)
            : this(Source, Source.LoadedBrandID)
        {
        }

        /// <summary>
        /// Without an override path ConfigurationFolder stays null, so LoadConfigurationFile later
        /// reads no brand file.
        /// </summary>
        public ParadigmPlusAppConfig(string UserXML)
            : this(UserXML, string.Empty)
        {
        }

        /// <summary>
        /// The settings of the signed-in user: each element of the user's XML named after a setting sets it
        /// (e.g. &lt;Security&gt;&lt;CanViewQAScriptHistory&gt;True&lt;/CanViewQAScriptHistory&gt;&lt;/Security&gt;);
        /// brand files are read from ConfigurationFolder (the override path, when one is given).
        /// </summary>
        public ParadigmPlusAppConfig(string UserXML, string ConfigFileOverridePath)
        {
            // The folder is set before the XML check, so it holds even when UserXML is null or
            // empty and every other setting keeps its default.
            if (!string.IsNullOrEmpty(ConfigFileOverridePath))
            {
                ConfigurationFolder = ConfigFileOverridePath;
            }
            if (string.IsNullOrEmpty(UserXML))
            {
                return;
            }
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            // LoadXml throws XmlException on malformed text; only the root element's direct
            // children are read, so deeper elements are ignored.
            oDoc.LoadXml(UserXML);
            foreach (System.Xml.XmlElement oSetting in System.Linq.Enumerable.OfType<System.Xml.XmlElement>(oDoc.DocumentElement.ChildNodes))
            {
                // GetProperty matches the element name case-sensitively; an element naming no
                // property, or naming a read-only one, is skipped.
                System.Reflection.PropertyInfo oProperty = typeof(ParadigmPlusAppConfig).GetProperty(oSetting.Name);
                if (oProperty != null && oProperty.CanWrite)
                {
                    // Nullable types are unwrapped, so a bool? setting such as
                    // AutoAdvanceToAnyProperty is parsed as a bool.
                    System.Type t = System.Nullable.GetUnderlyingType(oProperty.PropertyType) ?? oProperty.PropertyType;
                    string sValue = oSetting.InnerText.Trim();
                    // Conversion uses the invariant culture, so "2.5" reads as 2.5 for a double on
                    // any system; for bool, "1" gives true and "True" or "false" go through
                    // Boolean parsing, but "0" throws FormatException; Enum.Parse takes member
                    // names case-sensitively or numbers; an empty text throws for numeric types.
                    object oValue = t.IsEnum ? System.Enum.Parse(t, sValue) : t == typeof(bool) && sValue == "1" ? true : System.Convert.ChangeType(sValue, t, System.Globalization.CultureInfo.InvariantCulture);
                    oProperty.SetValue(this, oValue, null);
                }
            }
        }

        /// <summary>A copy of the settings for another brand (its brand-specific file is read by LoadConfigurationFile).</summary>
        public ParadigmPlusAppConfig(ParadigmPlusAppConfig Source, int BrandID)
        {
            CopyAndAddReferenceBrand(Source, BrandID);
        }

        /// <summary>Takes the settings of Source; the brand becomes the loaded brand.</summary>
        public void CopyAndAddReferenceBrand(ParadigmPlusAppConfig Source, int BrandID)
        {
            // A null Source copies nothing, leaving only LoadedBrandID set.
            if (Source != null)
            {
                // The copy is shallow: reference-typed settings such as Brands and
                // PKCacheExclusion end up shared with Source, so a change to those lists shows in
                // both objects.
                foreach (System.Reflection.PropertyInfo oProperty in typeof(ParadigmPlusAppConfig).GetProperties())
                {
                    if (oProperty.CanRead && oProperty.CanWrite)
                    {
                        oProperty.SetValue(this, oProperty.GetValue(Source, null), null);
                    }
                }
            }
            // Set after the loop so that the LoadedBrandID copied from Source is replaced by the
            // brand asked for.
            LoadedBrandID = BrandID;
        }

        /// <summary>The folder the brand-specific configuration files are read from.</summary>
        public string ConfigurationFolder { get; set; }

        /// <summary>
        /// Reads the brand's settings file (ParadigmPlusConfig_&lt;BrandID&gt;.xml in ConfigurationFolder:
        /// "setting" elements with a name and a value) over the current settings; no file changes nothing.
        /// </summary>
        public void LoadConfigurationFile(int BrandID)
        {
            // The brand is recorded first, so it switches even when no folder is set or no file
            // exists.
            LoadedBrandID = BrandID;
            if (string.IsNullOrEmpty(ConfigurationFolder))
            {
                return;
            }
            // E.g. folder Cfg and brand 12 give the file ParadigmPlusConfig_12.xml inside Cfg.
            string sFile = System.IO.Path.Combine(ConfigurationFolder, "ParadigmPlusConfig_" + BrandID + ".xml");
            if (!System.IO.File.Exists(sFile))
            {
                return;
            }
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            // Load throws on a malformed file; the check above covers only a missing file.
            oDoc.Load(sFile);
            // Setting elements are found at any depth, in document order, so a later element for
            // the same name overwrites an earlier one.
            foreach (System.Xml.XmlElement oSetting in oDoc.GetElementsByTagName("setting"))
            {
                // A missing name attribute gives an empty name, which matches no property, so the
                // element is skipped.
                System.Reflection.PropertyInfo oProperty = typeof(ParadigmPlusAppConfig).GetProperty(oSetting.GetAttribute("name"));
                if (oProperty != null && oProperty.CanWrite)
                {
                    System.Type t = System.Nullable.GetUnderlyingType(oProperty.PropertyType) ?? oProperty.PropertyType;
                    // Unlike the user XML, the value is not trimmed and "1" is not read as true; a
                    // missing value attribute gives an empty string, kept as is for strings but
                    // throwing for numbers and bool.
                    string sValue = oSetting.GetAttribute("value");
                    object oValue = t.IsEnum ? System.Enum.Parse(t, sValue) : System.Convert.ChangeType(sValue, t, System.Globalization.CultureInfo.InvariantCulture);
                    oProperty.SetValue(this, oValue, null);
                }
            }
        }
        /// <summary>
        /// Settings declared after the methods are read and copied the same way, because reflection
        /// finds them by name wherever they are declared.
        /// </summary>
        public bool RunSecondPassForMullingGroups { get; set; }
        public string MullGroupDisplayText { get; set; }
        public string CustomDimensionNameWidth { get; set; }
        public bool AllowSyncingByCallSize { get; set; }
        public string CustomDimensionNameHeight { get; set; }
        public bool TrackProductSelectionChangesForDec { get; set; }
        public bool DisplayUnansweredAnswer { get; set; }
        public bool AutoBuildAssessmentConfiguration { get; set; }
        public string ProductSearchSectionName { get; set; }
        public string NomenclatureBrandQuestionName { get; set; }
        public string SizingGrowAsNeededAnswerName { get; set; }
        public string SizingKeepSizeAnswerName { get; set; }
        public bool HideWindowsetNumberOnSelectionForm { get; set; }
        public string ApplyDefaultsQuestionName { get; set; }
        public bool HideStackingRules { get; set; }
        public bool EachBrandUsesSeparateNodeInProductTree { get; set; }
        public bool UseRetailProductCategory { get; set; }
        public string SelectByBrandAnswerName { get; set; }
        public string SelectByBrandAnswerImageFile { get; set; }
        public bool EnableGuidedProductSelection { get; set; }
        public bool FilterQuickCodesByBrand { get; set; }
        public bool ExpandProductTree { get; set; }
        public bool CompressTreeOnCustomItems { get; set; }
        // Drawing colours the configurators' drawings are rendered with (the mull joinery configurator of 029).
        public Color NonConfiguratorDrawingHighlightColor { get; set; }
        /// <summary>
        /// Colour settings default to Color.Empty, and none can be read from XML, since
        /// Convert.ChangeType cannot make a Color from a string.
        /// </summary>
        public Color DrawingWindowFillInnerColor { get; set; }
        public Color DrawingWindowFillOuterColor { get; set; }
        public ZALDETIA.Controls.RenderControl.WindowFillOptions DrawingWindowFillOption { get; set; }
        public Color DrawingBackgroundColor { get; set; }
        public Color DrawingLineColorInsteadOfWhite { get; set; }
        // settings read by the WPF configurator controls of part 016
        public bool ViewBOM { get; set; }
        public bool ViewSizingCalculations { get; set; }
        public bool HideImportExportButton { get; set; }
        public bool ImportUnit { get; set; }
        public bool AllowGrilleBarTruncation { get; set; }
        public bool ShowMoreButton { get; set; }
        public bool EnableGrilleCopyMirror { get; set; }
        public bool EmptyWindowGroupsAreCustomProcess { get; set; }
        public bool ShowConflictNotificationMessages { get; set; }
        public bool TimeBusinessLogicOnlyForPerformanceData { get; set; }
        /// <summary>
        /// Stays null unless set; from XML the unwrapped bool type is parsed, so "1" or "True" in
        /// the user's XML both give true.
        /// </summary>
        public bool? AutoAdvanceToAnyProperty { get; set; }
        public bool? UseSimplifiedDefaultFocus { get; set; }
        public int MaxNomenclatureSearchResults { get; set; }
        public double CustomerPricingMinValue { get; set; }
        /// <summary>
        /// The initializer runs in every constructor, but the copying constructors then overwrite
        /// it with Source's value.
        /// </summary>
        public double CustomerPricingMaxValue { get; set; } = double.MaxValue;
        public ProductSearchImageDisplayTypes ProductSearchImageDisplayType { get; set; }
        /// <summary>
        /// Image sizes and MaxNomenclatureSearchResults stay 0 until set; their text must parse as
        /// an int under the invariant culture, or the reading code throws.
        /// </summary>
        public int ProductTreeImageSize { get; set; }
        public int StepProductImageSize { get; set; }
        public int StepAnswerImageSmallSize { get; set; }
    }
}
