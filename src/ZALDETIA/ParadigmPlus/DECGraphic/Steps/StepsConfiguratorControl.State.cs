// Missing piece of StepsConfiguratorControl (part 016): the state its first-commit pieces read and write,
// written from their callers.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public partial class StepsConfiguratorControl
    {
        /// <summary>
        /// InitializeComponent creates the view's elements from the markup, and ApplyStyles(true)
        /// runs only after them.
        /// </summary>
        public StepsConfiguratorControl()
        {
            InitializeComponent();
            ApplyStyles(true);
        }

        /// <summary>
        /// The value lives in the WPF property system under IsSubconfiguratorProperty, so it can be
        /// bound or styled. The getter unboxes the stored object to bool.
        /// </summary>
        public bool IsSubconfigurator
        {
            get { return (bool)GetValue(IsSubconfiguratorProperty); }
            set { SetValue(IsSubconfiguratorProperty, value); }
        }

        /// <summary>
        /// Stored the same way as IsSubconfigurator, under BehindSubconfiguratorProperty.
        /// </summary>
        public bool BehindSubconfigurator
        {
            get { return (bool)GetValue(BehindSubconfiguratorProperty); }
            set { SetValue(BehindSubconfiguratorProperty, value); }
        }

        /// <summary>What the session hands the configurator: data access, settings, the application objects.</summary>
        private CombinedProductSelectionAndDECConfiguration _configInfo;
        /// <summary>
        /// A plain wrapper over _configInfo with no checks, so null is accepted.
        /// </summary>
        public CombinedProductSelectionAndDECConfiguration Configuration { get { return _configInfo; } set { _configInfo = value; } }

        /// <summary>
        /// Starts the session the host handed in (Configuration, WindowGroup): a unit that holds a product opens in DEC
        /// mode (a new line's unit is set up for DEC first), an empty one in product selection, where a last
        /// question with only one answer is answered at once.
        /// </summary>
        public void BeginConfiguration(bool ForNewLine)
        {
            // WindowGroup must be set before this call, because a null WindowGroup or WindowSets
            // list throws here. A count of one or more means the unit already holds a product.
            if (WindowGroup.WindowSets.Count > 0)
            {
                // ForNewLine is handed straight to SetInDECMode. The return keeps the
                // product-selection steps below from also running.
                SetInDECMode(ForNewLine, true, false, false);
                return;
            }
            // The state is set before the refresh and the post-initialization workflow are called,
            // so both run with the configurator already in product selection.
            CurrentConfiguratorState = CurrentConfiguratorState.ProductSelection;
            RefreshAllQuestions(false);
            RunPostInitializationWorkflow();
        }
        /// <summary>
        /// This is read by BeginConfiguration, so the host assigns it first.
        /// </summary>
        public AWindowGroup WindowGroup { get; set; }
        public AddFormBusinessLogic AddFormBusinessLogic { get; set; }
        public NumericDisplayParameters NumericDisplayParameters { get; set; }
        public CurrentConfiguratorState CurrentConfiguratorState { get; set; }
        public ConfigurationSessionContexts Context { get; set; }
        public SubconfiguratorContextInformation SubconfiguratorContextInformation { get; set; }
        public InitialConfigurationMethods TentativeInitialConfigurationMethod { get; set; }
        public InitialConfigurationMethods CompletedInitialConfigurationMethod { get; set; }
        public bool ChangeWorkflowIsForClearAnswers { get; set; }
        public bool ForceDiffersBreakoutsForQuestions { get; set; }
        public bool ForceCommonQuestions { get; set; }
        public bool OnceSpecialOrderApproved { get; set; }
        public bool CanRecordPerformanceData { get; set; }
        public bool ShowCustomerPriceDifferenceOnAnswers { get; set; }
        public bool DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits { get; set; }
        public bool CallWidthDimensionUsesDiffersBreakout { get; set; }
        public bool CallHeightDimensionUsesDiffersBreakout { get; set; }
        /// <summary>The line item being configured.</summary>
        public clsLineItemMaster NextLIM { get; set; }
        /// <summary>The window the control is shown in (error dialog, layout preferences).</summary>
        public ConfiguratorWindow ParentWindow { get; set; }

        public AWindowset ProductSelectionWindowset { get; set; }
        public TreeNodeList FullProductTree;
        public TreeNodeList CurrentProductTree { get; set; }
        public TreeNodeList ChangeWorkflowProductTree { get; set; }
        /// <summary>
        /// These three selection lists have no initializer and start null, unlike the lists below
        /// them.
        /// </summary>
        public List<Guid> SelectedWindowIDs { get; set; }
        public List<Guid> SelectedVerticalMullIDs { get; set; }
        public List<Guid> SelectedHorizontalMullIDs { get; set; }
        /// <summary>
        /// These lists start empty rather than null, so callers can add to them or loop over them
        /// without a null check.
        /// </summary>
        public List<Guid> CurrentSelectedUnits { get; set; } = new List<Guid>();
        public List<Guid> NewlyMulledUnits { get; set; } = new List<Guid>();
        public List<SelectableUnitInformation> SelectableUnits { get; set; } = new List<SelectableUnitInformation>();
        public List<QASnapshot> OldQASnapshots { get; set; }
        public List<Tuple<QuestionInformation, Limitations>> QuestionLimitationList { get; set; } = new List<Tuple<QuestionInformation, Limitations>>();
        /// <summary>The messages shown beside the questions; the conflict notifications are the part renewed on each refresh.</summary>
        public List<Limitations> AllMessages { get; set; } = new List<Limitations>();
        public List<Limitations> ConflictNotificationMessages { get; set; } = new List<Limitations>();

        public object DimensionPreferences { get; set; }
        public object NonDimensionPreferences { get; set; }
        /// <summary>
        /// None of these lookup tables is created here, so each stays null until something assigns
        /// it.
        /// </summary>
        public Dictionary<int, Guid> WindowGroupTipToTipDimensionIDs { get; set; }
        /// <summary>
        /// The outer key is a Guid and the inner table maps an int to a Guid. A lookup needs both
        /// levels present.
        /// </summary>
        public Dictionary<Guid, Dictionary<int, Guid>> WindowSetStaticPropIDs { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WindowSetDimensionCache { get; set; }
        public Dictionary<int, Guid> HorizontalMullExtensibleQuestionsCache { get; set; }
        public Dictionary<int, Guid> VerticalMullExtensibleQuestionsCache { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WrappingQuestionCache { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WrappingCategoryCache { get; set; }

        /// <summary>
        /// This field is private and written only through SetCurrentConfigurationBrandID. It stays
        /// 0 until that is called.
        /// </summary>
        private int CurrentConfigurationBrandID;
        private AWindowset _selectedWindowset;
        /// <summary>
        /// -1 marks that no windowset is selected, and it is the starting value.
        /// </summary>
        private int _selectedWindowsetIndex = -1;
        private AWindowGroup _assessmentWindowGroup;
        private AWindowGroup _originalEditWindowGroup;
        private bool _productSelectionIsForChangeWorkflow;
        private QuestionSectionInformation _productSelectionSection;
        private MullingSiteList _mullingSitesForChangeWorkflow;
        private SideBySideStackingParams _sideBySideParams;
        private Dictionary<int, HashSet<int>> _restrictToWindowsetsForFullProductTree;
        private Dictionary<int, HashSet<int>> _restrictToWindowsetsForCurrentProductTree;
        private int _previousQuoteAssociatedProductGroupCount;
        private int m_iSelectedGuidedProductSelectionNodeID;
        private Dictionary<int, List<ZALDETIA.PartsConfigurator.PartTreeNode>> m_lsAllPartTreeNodesByAdditionalDatabaseID;
        private ArrayList m_MyFavoritePKUpdateMessage;
        private bool _useMyFavoriteToConfigureLine;
        private int _windowPreferencesUsed;
        private int _grillePreferencesUsed;

        private List<QuestionSectionInformation> _questionSectionInformationListForEndUserDisplay;
        private AvailableStepSetInformation _possibleStepSet;
        private StepSetInformation _stepsForEndUserDisplay;
        /// <summary>
        /// This is nullable, so "no current step" is null rather than a sentinel number.
        /// </summary>
        private int? _currentStepID;
        private string _selectedStepName;
        private StepsQuestionWrapper _questionBeingAnswered;
        private QuestionInformation _questionThatTriggeredConflictNotifications;
        private object _windowVisualIndicators;
        private object _mullVisualIndicators;

        /// <summary>
        /// Because the field is readonly, the same instance lasts as long as the control, though
        /// its contents can still change.
        /// </summary>
        private readonly ComputedSizeInformation _computedSizeInformation = new ComputedSizeInformation();
        private Favorites _favorites;
        private clsQuotation _clonedQuote;
        private CustomerPricingOutput _currentCustomerPricing;
        private WindowGroupCloneSnapshot _currentWindowGroupCloneSnapshot;
        /// <summary>
        /// This holds a separate data-access object next to the one reached through Configuration.
        /// </summary>
        private IAppDataAccess _dataAccessClone;

        public ItemBusinessLogic ItemBusinessLogic { get; set; }
        public BusinessLogicLayoutQuestions BusinessLogicLayoutQuestions { get; set; }

        /// <summary>
        /// The brand ID is stored as given, with no range check, so any int, including 0 or a
        /// negative value, is kept.
        /// </summary>
        private void SetCurrentConfigurationBrandID(int brandID)
        {
            CurrentConfigurationBrandID = brandID;
        }
    }
}
