/*
 * Bundles the state and results of choosing a product-selection answer into mutable property
 * holders, plus two helpers: one for brand data access and one for side-by-side stacking.
 * SelectProductSelectionAnswerParams carries the inputs. It holds a MultiBrandDataAccess for
 * per-brand data, a SideBySideStackingParams that it creates itself, and an optional
 * ProductSelectionPartDataParams for parts. SelectProductSelectionAnswerReturn carries the next
 * question, its index and the windowset back to the caller. None of the classes validate their
 * inputs, so callers fill or reset the properties they rely on.
 * SideBySideStackingParams.Initialize must run before its mull lists are read, because they stay
 * null until then.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// Property bag for one product-selection answer step; only about half its properties are set
    /// by the main constructor, and the rest are left for callers to assign.
    /// </summary>
    public class SelectProductSelectionAnswerParams
    {
        /// <summary>
        /// Passes every argument to the private initializer. Properties without a parameter keep
        /// their defaults: null for references such as PreviouslySelectedQuestions, PartDataParams,
        /// RestrictToWindowsets and TakeoffData, false for flags such as InUnitConfigurator, and 0
        /// for SelectedWindowsetIndex.
        /// </summary>
        public SelectProductSelectionAnswerParams(AddFormBusinessLogic addFormBusinessLogicObject, MultiBrandDataAccess allDataAccess, bool autoAdvance, ParadigmPlusAppConfig configuratorAppConfig, CurrentConfiguratorState configuratorState, ZALDETIA.ParadigmPlus.Data.TreeNodeList currentProductTree, int currentQuestionIndex, QuestionInformation currentQuestionInfo, bool isStacking, BusinessLogicLayoutQuestions layoutQuestionsBusinessLogic, NumericDisplayParameters numericDisplayParametersObject, bool productSelectionIsForChangeWorkflow, QuestionSectionInformation productSelectionSection, AWindowset productSelectionWindowset, bool restoreProductSelectionAnswers, AnswerTag selectedAnswerTag, string selectedAnswerText, AWindowset selectedWindowset, ZALDETIA.CommonLibrary.WebConfiguratorContext webContext, AWindowGroup windowGroup)
        {
            InitializedSelectProductSelectionAnswerParams(addFormBusinessLogicObject, allDataAccess, autoAdvance, configuratorAppConfig, configuratorState, currentProductTree, currentQuestionIndex, currentQuestionInfo, isStacking, layoutQuestionsBusinessLogic, numericDisplayParametersObject, productSelectionIsForChangeWorkflow, productSelectionSection, productSelectionWindowset, restoreProductSelectionAnswers, selectedAnswerTag, selectedAnswerText, selectedWindowset, webContext, windowGroup);
        }

        /// <summary>
        /// Shallow copy: each property is assigned from the original. Lists, dictionaries, the
        /// stack, SideBySideParams and AllDataAccess are therefore shared objects. For example,
        /// adding a QuickCode to the copy's QuickCodeList also adds it to the original's list. To
        /// isolate a copy, replace those properties with new instances after copying.
        /// </summary>
        public SelectProductSelectionAnswerParams(SelectProductSelectionAnswerParams original)
        {
            // SelectedAnswerTag is copied along with SelectedAnswerText, so the copy keeps the
            // same selection.
            AddFormBusinessLogicObject = original.AddFormBusinessLogicObject;
            AllDataAccess = original.AllDataAccess;
            AutoAdvance = original.AutoAdvance;
            ConfiguratorAppConfig = original.ConfiguratorAppConfig;
            ConfiguratorState = original.ConfiguratorState;
            CurrentProductTree = original.CurrentProductTree;
            CurrentQuestionIndex = original.CurrentQuestionIndex;
            CurrentQuestionInfo = original.CurrentQuestionInfo;
            GatherWindowSetIDOnly = original.GatherWindowSetIDOnly;
            InUnitConfigurator = original.InUnitConfigurator;
            IsStacking = original.IsStacking;
            IsStepsConfigurator = original.IsStepsConfigurator;
            LayoutQuestionsBusinessLogic = original.LayoutQuestionsBusinessLogic;
            MullingSitesForAddWorkflow = original.MullingSitesForAddWorkflow;
            MullingSitesForChangeWorkflow = original.MullingSitesForChangeWorkflow;
            NumericDisplayParametersObject = original.NumericDisplayParametersObject;
            PartDataParams = original.PartDataParams;
            PreviouslySelectedQuestions = original.PreviouslySelectedQuestions;
            ProductSelectionIsForChangeWorkflow = original.ProductSelectionIsForChangeWorkflow;
            ProductSelectionSection = original.ProductSelectionSection;
            ProductSelectionWindowset = original.ProductSelectionWindowset;
            QuickCodeList = original.QuickCodeList;
            RestoreProductSelectionAnswers = original.RestoreProductSelectionAnswers;
            RestrictToWindowsets = original.RestrictToWindowsets;
            SelectedAnswerTag = original.SelectedAnswerTag;
            SelectedAnswerText = original.SelectedAnswerText;
            SelectedWindowset = original.SelectedWindowset;
            SelectedWindowsetIndex = original.SelectedWindowsetIndex;
            SideBySideMulling = original.SideBySideMulling;
            SideBySideParams = original.SideBySideParams;
            SideBySideCopiedWindowset = original.SideBySideCopiedWindowset;
            TakeoffData = original.TakeoffData;
            WebContext = original.WebContext;
            WindowGroup = original.WindowGroup;
            AssessmentWindowGroup = original.AssessmentWindowGroup;
            UserConfigurationChanges = original.UserConfigurationChanges;
            ProductListSelections = original.ProductListSelections;
            UsingProductList = original.UsingProductList;
            ChangeWorkflowIsForClearAnswers = original.ChangeWorkflowIsForClearAnswers;
        }

        public AddFormBusinessLogic AddFormBusinessLogicObject { get; set; }

        public MultiBrandDataAccess AllDataAccess { get; set; }

        public bool AutoAdvance { get; set; }

        public ParadigmPlusAppConfig ConfiguratorAppConfig { get; set; }

        public CurrentConfiguratorState ConfiguratorState { get; set; }

        public ZALDETIA.ParadigmPlus.Data.TreeNodeList CurrentProductTree { get; set; }

        public int CurrentQuestionIndex { get; set; }

        public QuestionInformation CurrentQuestionInfo { get; set; }

        public bool IsStacking { get; set; }

        public BusinessLogicLayoutQuestions LayoutQuestionsBusinessLogic { get; set; }

        public NumericDisplayParameters NumericDisplayParametersObject { get; set; }

        public bool ProductSelectionIsForChangeWorkflow { get; set; }

        public QuestionSectionInformation ProductSelectionSection { get; set; }

        public bool RestoreProductSelectionAnswers { get; set; }

        public AWindowset ProductSelectionWindowset { get; set; }

        /// <summary>
        /// Paired with SelectedAnswerText; both are set together by the constructors.
        /// </summary>
        public AnswerTag SelectedAnswerTag { get; set; }

        public string SelectedAnswerText { get; set; }

        public AWindowset SelectedWindowset { get; set; }

        public ZALDETIA.CommonLibrary.WebConfiguratorContext WebContext { get; set; }

        public AWindowGroup WindowGroup { get; set; }

        public ProductListSelections ProductListSelections { get; set; }

        public SideBySideStackingParams SideBySideParams { get; set; }

        public AWindowset SideBySideCopiedWindowset { get; set; }

        /// <summary>
        /// Stays null unless a caller assigns a stack; the constructors never create one.
        /// </summary>
        public Stack<QuestionInformation> PreviouslySelectedQuestions { get; set; }

        public ProductSelectionPartDataParams PartDataParams { get; set; }

        public bool GatherWindowSetIDOnly { get; set; }

        public MullingSiteList MullingSitesForAddWorkflow { get; set; }

        public MullingSiteList MullingSitesForChangeWorkflow { get; set; }

        public bool InUnitConfigurator { get; set; }

        /// <summary>
        /// Defaults to 0 and is never set by the main constructor, so 0 is indistinguishable from
        /// an explicit first index.
        /// </summary>
        public int SelectedWindowsetIndex { get; set; }

        public bool SideBySideMulling { get; set; }

        public List<QuickCode> QuickCodeList { get; set; }

        /// <summary>
        /// Stays null until assigned; readers must handle the null case.
        /// </summary>
        public Dictionary<int, HashSet<int>> RestrictToWindowsets { get; set; }

        public List<UnitTakeoffData> TakeoffData { get; set; }

        public AWindowGroup AssessmentWindowGroup { get; set; }

        public bool ChangeWorkflowIsForClearAnswers { get; set; }

        public ZALDETIA.CommonLibrary.UserConfigurationChangeManager UserConfigurationChanges { get; set; }

        public bool IsStepsConfigurator { get; set; }

        public bool UsingProductList { get; set; }

        /// <summary>
        /// Assigns the constructor arguments one to one. It also fixes IsStepsConfigurator to false
        /// and gives the object its own empty QuickCodeList and a default SideBySideStackingParams,
        /// so those two are never null after normal construction.
        /// </summary>
        private void InitializedSelectProductSelectionAnswerParams(AddFormBusinessLogic addFormBusinessLogicObject, MultiBrandDataAccess allDataAccess, bool autoAdvance, ParadigmPlusAppConfig configuratorAppConfig, CurrentConfiguratorState configuratorState, ZALDETIA.ParadigmPlus.Data.TreeNodeList currentProductTree, int currentQuestionIndex, QuestionInformation currentQuestionInfo, bool isStacking, BusinessLogicLayoutQuestions layoutQuestionsBusinessLogic, NumericDisplayParameters numericDisplayParametersObject, bool productSelectionIsForChangeWorkflow, QuestionSectionInformation productSelectionSection, AWindowset productSelectionWindowset, bool restoreProductSelectionAnswers, AnswerTag selectedAnswerTag, string selectedAnswerText, AWindowset selectedWindowset, ZALDETIA.CommonLibrary.WebConfiguratorContext webContext, AWindowGroup windowGroup)
        {
            AddFormBusinessLogicObject = addFormBusinessLogicObject;
            AllDataAccess = allDataAccess;
            AutoAdvance = autoAdvance;
            ConfiguratorAppConfig = configuratorAppConfig;
            ConfiguratorState = configuratorState;
            CurrentProductTree = currentProductTree;
            CurrentQuestionIndex = currentQuestionIndex;
            CurrentQuestionInfo = currentQuestionInfo;
            IsStacking = isStacking;
            IsStepsConfigurator = false;
            LayoutQuestionsBusinessLogic = layoutQuestionsBusinessLogic;
            NumericDisplayParametersObject = numericDisplayParametersObject;
            ProductSelectionIsForChangeWorkflow = productSelectionIsForChangeWorkflow;
            ProductSelectionSection = productSelectionSection;
            ProductSelectionWindowset = productSelectionWindowset;
            QuickCodeList = new List<QuickCode>();
            RestoreProductSelectionAnswers = restoreProductSelectionAnswers;
            SelectedAnswerTag = selectedAnswerTag;
            SelectedAnswerText = selectedAnswerText;
            SelectedWindowset = selectedWindowset;
            // The default SideBySideStackingParams has all site flags false and null mull lists;
            // Initialize must be called on it before the mull lists are used.
            SideBySideParams = new SideBySideStackingParams();
            WebContext = webContext;
            WindowGroup = windowGroup;
        }
    }

    /// <summary>
    /// Groups the parts data used during product selection; the constructor stores the three
    /// references as given, without copying or checking them.
    /// </summary>
    public class ProductSelectionPartDataParams
    {
        public Dictionary<int, List<ZALDETIA.PartsConfigurator.PartTreeNode>> AllPartTreeNodesByAdditionalDatabaseID { get; set; }
        public bool CanAddParts { get; set; }
        public ZALDETIA.PartsConfigurator.Data.IDataAccess PartsDataAccess { get; set; }

        public ProductSelectionPartDataParams(Dictionary<int, List<ZALDETIA.PartsConfigurator.PartTreeNode>> allPartTreeNodesByAdditionalDatabaseID, bool canAddParts, ZALDETIA.PartsConfigurator.Data.IDataAccess partsDataAccess)
        {
            AllPartTreeNodesByAdditionalDatabaseID = allPartTreeNodesByAdditionalDatabaseID;
            CanAddParts = canAddParts;
            PartsDataAccess = partsDataAccess;
        }
    }

    /// <summary>
    /// Result of an answer step; every property starts at its default (null, 0, or null for the
    /// nullable flag) until the step sets it.
    /// </summary>
    public class SelectProductSelectionAnswerReturn
    {
        public SelectProductSelectionAnswerReturn()
        {
        }

        public QuestionInformation NewQuestion { get; set; }

        public AWindowset ProductSelectionWindowset { get; set; }

        public int NewQuestionIndex { get; set; }

        /// <summary>
        /// Nullable so that three states exist. Null is what remains when nothing assigns it, which
        /// callers can read as "no decision" rather than false.
        /// </summary>
        public bool? ApplyLineDefaults { get; set; }
    }

    /// <summary>
    /// Maps brand IDs to data-access objects, keeps an ordered list of brands used for product
    /// selection, and remembers one brand flagged IsNomenclatureBrand.
    /// </summary>
    public class MultiBrandDataAccess
    {
        /// <summary>
        /// ProductSelectionBrands follows the order of productSelectionBrandIDs. For example, IDs
        /// [7, 3] give [allBrands[7], allBrands[3]]. An ID missing from allBrands makes the indexer
        /// throw KeyNotFoundException, and a repeated ID adds the same brand twice. The dictionary
        /// itself is kept, not copied.
        /// </summary>
        public MultiBrandDataAccess(Dictionary<int, ZALDETIA.ParadigmPlus.Data.IAppDataAccess> allBrands, List<int> productSelectionBrandIDs)
        {
            this.All = allBrands;
            this.ProductSelectionBrands = new List<ZALDETIA.ParadigmPlus.Data.IAppDataAccess>(productSelectionBrandIDs.Count);
            foreach (int i in productSelectionBrandIDs)
            {
                ProductSelectionBrands.Add(allBrands[i]);
            }

            // Picks a flagged brand from the dictionary values; if no brand is flagged,
            // NomenclatureBrand is null.
            this.NomenclatureBrand = allBrands.Values.FirstOrDefault(x => x.IsNomenclatureBrand);
        }
        /// <summary>
        /// Wraps the single brand in a one-element array and delegates, so that brand becomes both
        /// the whole dictionary and the only product-selection brand.
        /// </summary>
        public MultiBrandDataAccess(ZALDETIA.ParadigmPlus.Data.IAppDataAccess onlyBrand) : this(new[] { onlyBrand })
        {
        }

        /// <summary>
        /// Every brand becomes a product-selection brand, keyed in All by its own CurrentBrandID.
        /// Two brands with the same ID make Dictionary.Add throw ArgumentException.
        /// </summary>
        public MultiBrandDataAccess(IEnumerable<ZALDETIA.ParadigmPlus.Data.IAppDataAccess> brands)
        {
            this.ProductSelectionBrands = new List<ZALDETIA.ParadigmPlus.Data.IAppDataAccess>(brands);
            this.All = new Dictionary<int, ZALDETIA.ParadigmPlus.Data.IAppDataAccess>();

            foreach (ZALDETIA.ParadigmPlus.Data.IAppDataAccess b in brands)
            {
                All.Add(b.CurrentBrandID, b);

                // No break, so when several brands are flagged, the last one in sequence order
                // wins.
                if (b.IsNomenclatureBrand)
                {
                    this.NomenclatureBrand = b;
                }
            }
        }

        /// <summary>
        /// Clones each value in All under its existing key, then rebuilds the product-selection
        /// list by ID through the first constructor. That constructor looks the IDs up in the new
        /// dictionary, so the clone's ProductSelectionBrands point at the cloned instances, not the
        /// originals. NomenclatureBrand is recomputed from the clones.
        /// </summary>
        public MultiBrandDataAccess Clone()
        {
            var theAllDict = new Dictionary<int, ZALDETIA.ParadigmPlus.Data.IAppDataAccess>();
            foreach (var kvp in this.All)
            {
                theAllDict.Add(kvp.Key, (ZALDETIA.ParadigmPlus.Data.IAppDataAccess)(kvp.Value.Clone()));
            }

            // Lookups use each brand's CurrentBrandID. If a key in All differs from its brand's
            // CurrentBrandID, the rebuild throws KeyNotFoundException. Example: All {3: A, 7: B}
            // with ProductSelectionBrands [B] gives IDs [7] and a clone whose list is [B.Clone()].
            List<int> theProductSelectionIDs = this.ProductSelectionBrands.Select(x => x.CurrentBrandID).ToList();

            return new MultiBrandDataAccess(theAllDict, theProductSelectionIDs);
        }

        public ZALDETIA.ParadigmPlus.Data.IAppDataAccess NomenclatureBrand { get; private set; }

        public List<ZALDETIA.ParadigmPlus.Data.IAppDataAccess> ProductSelectionBrands { get; private set; }

        public Dictionary<int, ZALDETIA.ParadigmPlus.Data.IAppDataAccess> All { get; private set; }

        /// <summary>
        /// ID of the first product-selection brand. For example, [brand 7, brand 3] yields 7; an
        /// empty list yields 0 instead of throwing.
        /// </summary>
        public int FirstProductSelectionBrandID
        {
            get
            {
                if (this.ProductSelectionBrands.Count == 0) { return 0; }

                return this.ProductSelectionBrands[0].CurrentBrandID;
            }
        }
    }

    /// <summary>
    /// Working state for placing a new windowset beside or on top of others in a window group: the
    /// mulling sites, the mulls created for each side, and which sides have sites.
    /// </summary>
    public class SideBySideStackingParams
    {
        /// <summary>
        /// The flag assignments repeat the bool defaults; the mull lists remain null until
        /// Initialize runs.
        /// </summary>
        public SideBySideStackingParams()
        {
            HasBottomSite = false;
            HasLeftSite = false;
            HasRightSite = false;
            HasTopSite = false;
            DidCustomAlignment = false;
        }

        /// <summary>
        /// Chains to the default constructor first, so the site flags are false before Initialize
        /// fills in the group, windowset and mull lists.
        /// </summary>
        public SideBySideStackingParams(AWindowGroup windowGroup, AWindowset newWindowset, MullingSiteList mullingSites, bool changeUnit) : this()
        {
            Initialize(windowGroup, newWindowset, mullingSites, changeUnit);
        }

        /// <summary>
        /// Creates fresh, empty mull lists, passing the site count to each of the five new MullList
        /// instances. Calling it again discards any mulls gathered so far but leaves the Has*Site
        /// flags and DidCustomAlignment as they were. A null mullingSites throws when Count is
        /// read, after the first four properties have already been assigned.
        /// </summary>
        public void Initialize(AWindowGroup windowGroup, AWindowset newWindowset, MullingSiteList mullingSites, bool changeUnit)
        {
            ChangeUnit = changeUnit;
            WindowGroup = windowGroup;
            NewWindowset = newWindowset;
            MullingSites = mullingSites;
            NewBottomMulls = new MullList(mullingSites.Count);
            NewTopMulls = new MullList(mullingSites.Count);
            NewLeftMulls = new MullList(mullingSites.Count);
            NewRightMulls = new MullList(mullingSites.Count);
            AllNewMulls = new MullList(mullingSites.Count);
        }

        public BeforeStackingRulesDisplayedParameters BeforeStackingRulesDisplayed { get; set; }

        public AWindowGroup WindowGroup { get; set; }

        public AWindowset NewWindowset { get; set; }

        public AWindowset ReplacedWindowset { get; set; }

        public AWindowset CopiedWindowset { get; set; }

        /// <summary>
        /// Defaults to 0; neither constructor nor Initialize sets it, so it is only meaningful once
        /// a caller assigns it together with ReplacedWindowset.
        /// </summary>
        public int IndexOfReplacedWindowset { get; set; }

        public bool ChangeUnit { get; set; }

        public bool DidCustomAlignment { get; set; }

        public MullingSiteList MullingSites { get; set; }

        public MullList NewBottomMulls { get; set; }

        public MullList NewTopMulls { get; set; }

        public MullList NewLeftMulls { get; set; }

        public MullList NewRightMulls { get; set; }

        /// <summary>
        /// Created alongside the four per-side lists but kept separately; nothing here fills any of
        /// them.
        /// </summary>
        public MullList AllNewMulls { get; set; }

        public bool HasTopSite { get; set; }

        public bool HasBottomSite { get; set; }

        public bool HasLeftSite { get; set; }

        public bool HasRightSite { get; set; }

        public bool ChooseNumberWideBeforeStackingType { get; set; }

        public bool AllowCustomAlignmentAnswer { get; set; }
    }

    /// <summary>
    /// Plain holder for preset dimension data; the constructor sets nothing, so Role and
    /// MeasurementType start at their default values and ConfigurationDimensions is null.
    /// </summary>
    public class PresetDimensionParameters
    {
        public PresetDimensionParameters()
        {
        }

        public NomenclatureRoles Role { get; set; }

        public DimensionList ConfigurationDimensions { get; set; }

        public ZALDETIA.CommonLibrary.ManufacturerMeasurementTypes MeasurementType { get; set; }
    }
}
