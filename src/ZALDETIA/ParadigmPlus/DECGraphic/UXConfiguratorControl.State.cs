// Missing piece of part 016 (the WPF configurator controls): the state the first-commit pieces of
// UXConfiguratorControl read and write, written from their callers.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public partial class UXConfiguratorControl
    {
        private const string CONFIGURATOR_IMAGES_FOLDER = "ConfiguratorImages";
        private const string BRABEREN_IMAGES_FOLDER = "Images";
        private const string LOCALIZATION_FOLDER = "Localization";
        private const string FEATURE_SEARCH_BACKEND_NAME = "FeatureSearch";

        public UXConfiguratorControl()
        {
            InitializeComponent();
            butFinish.Click += (o, e) =>
            {
                Finished?.Invoke(this, EventArgs.Empty);
                ParentForm?.Close();
            };
        }

        /// <summary>The user finished the configuration (the host takes the window group).</summary>
        public event EventHandler Finished;

        /// <summary>
        /// Starts the session the host handed in (Configuration, WindowGroup): a unit that holds a product opens in DEC
        /// mode, an empty one in product selection (without the drawing). The answer pictures are read from the
        /// images folder the settings name.
        /// </summary>
        public void BeginConfiguration()
        {
            // the product selection's quick-code box (cboQuickCode) is filled through the quick-code logic
            if (QuickCodeUILogic == null)
            {
                QuickCodeUILogic = new QuickCodeUILogic(cboQuickCode);
                QuickCodeUILogic.QuickCodePreviewControlLoaded += QuickCodeUILogic_QuickCodePreviewControlLoaded;
            }
            SetImagesFolderPath();
            if (WindowGroup.WindowSets.Count > 0)
            {
                SetInDECMode(true);
                return;
            }
            CurrentConfiguratorState = CurrentConfiguratorState.ProductSelection;
            CollapseDrawingSection();
            UpdateTheWorld(firstTimeForConfiguration: true);
        }

        /// <summary>What the session hands the configurator: data access, settings, the application objects.</summary>
        public CombinedProductSelectionAndDECConfiguration Configuration { get; set; }
        public AWindowGroup WindowGroup { get; set; }
        /// <summary>The window group of the assessment (mull assessment); null when there is none.</summary>
        public AWindowGroup AssessmentWindowGroup { get; set; }
        public AddFormBusinessLogic AddFormBusinessLogic { get; set; }
        public NumericDisplayParameters NumericDisplayParameters { get; set; }
        public CurrentConfiguratorState CurrentConfiguratorState { get; set; }
        public ConfigurationSessionContexts Context { get; set; }
        /// <summary>Set when this configurator configures one unit for another configurator (stacking, mulling).</summary>
        public SubconfiguratorContextInformation SubconfiguratorContextInformation { get; set; }
        public bool IsSubconfigurator { get { return SubconfiguratorContextInformation != null; } }
        public InitialConfigurationMethods TentativeInitialConfigurationMethod { get; set; }
        public bool ChangeWorkflowIsForClearAnswers { get; set; }
        public bool ProductSelectionIsForChangeWorkflow { get; set; }
        public MullingSiteList MullingSitesForChangeWorkflow { get; set; }
        public bool WasBooked { get; set; }
        public bool EnableAssessmentMulling { get; set; }
        public bool ForceDiffersBreakoutsForQuestions { get; set; }
        public bool SkipQuestionSelectionOnRefresh { get; set; }
        public bool NomenclatureSectionExpanded { get; set; }
        public bool InControlClickMode { get; set; }
        public bool CanRecordPerformanceData { get; set; }
        public string LastFeatureSearchValue { get; set; }
        /// <summary>The line item being configured (its touch quote names the assessment brand).</summary>
        public clsLineItemMaster NextLIM { get; set; }
        /// <summary>The themed styles of the configurator (see UIHelper.GetStyle).</summary>
        public ResourceDictionary CurrentStyles { get; set; }
        /// <summary>The window the control is shown in (dialog owner and title).</summary>
        public ConfiguratorWindow ParentForm { get; set; }
        public UnitIsCompleteDisplayControl UnitIsCompleteDisplayControl { get; set; }
        public FrameworkElement TabsAndMessagesControl { get; set; }
        public QuickCodeUILogic QuickCodeUILogic { get; set; }
        public BusinessLogicWrapping BusinessLogicWrapping { get; set; }

        public int CurrentConfigurationBrandID { get; private set; }
        public QuestionControlWPF SelectedQuestion { get; private set; }
        public QuestionHeaderControlWPF NomenclatureSection { get; set; }
        public QuestionHeaderControlWPF DimensionsSection { get; set; }
        public QuestionHeaderControlWPF ProductSelectionSection { get; set; }
        public AWindowset ProductSelectionWindowset { get; set; }
        public List<Guid> SelectedWindowIDs { get; set; }
        public List<Guid> CurrentImageItems { get; set; }
        public TreeNodeList FullProductTree;
        public TreeNodeList CurrentProductTree { get; set; }
        public Dictionary<Guid, Dictionary<Guid, Guid>> WindowSetDimensionCache { get; set; }

        private AWindowset _selectedWindowset;
        private int _selectedWindowsetIndex = -1;
        private AWindowGroup _nomenclatureWindowGroup;
        private AnswerTag _nomenclatureBrandIDFilterAnswer;
        private Dictionary<int, HashSet<int>> _restrictToWindowsetsForFullProductTree;
        private Dictionary<int, HashSet<int>> _restrictToWindowsetsForCurrentProductTree;
        private AWindowGroup m_oOriginalEditWindowGroup;
        private int m_iSelectedGuidedProductSelectionNodeID;
        private int m_iPreviousQuoteAssociatedProductGroupCount;
        private int m_numNavClicks;
        private Dictionary<int, List<ZALDETIA.PartsConfigurator.PartTreeNode>> m_lsAllPartTreeNodesByAdditionalDatabaseID;

        private AdvancedAnswerControlWPF m_oCurrentlyFocusedImageAdv;
        private object m_oCurrentlyFocusedImage;
        private ISelectedAnswerWPF m_oMouseDownImage;
        private BaseAnswerControlWPF m_oAnswerShowingPreview;
        private readonly ReaderWriterLockSlim m_oAdvancedAnswerLock = new ReaderWriterLockSlim();

        private System.Windows.Forms.ImageList m_oStaticImages;
        private string m_sImagesFolderPath;
        private string m_sImagesLocalizedFolderPath;
        /// <summary>The worker loading the shown answers' pictures, and the number of the answer set it loads.</summary>
        private BackgroundWorker m_oBackgroundWorker;
        private int m_iBackgroundSetNumber;
        private Dictionary<int, BitmapImage> m_oBrandImages;
        private Dictionary<string, BitmapImage> m_oSeriesImages;
        private Dictionary<int, Dictionary<int, BitmapImage>> m_oWindowsetImages;
        private int m_iWSIDForWindowsetImageCache;
        private bool m_bProductSearchLogPurged;

        /// <summary>The product-match pricing run: its worker, the scratch quote it prices in and its cloned data access per brand.</summary>
        private BackgroundWorker m_oProductMatchPricingWorker;
        private readonly object m_oPMPTLock = new object();
        private clsQuotation m_oPMPTQuote;
        private Dictionary<int, IAppDataAccess> m_oPMPTBrandToClonedDA;

        /// <summary>Posts a priced product match (and its pictures) from the pricing worker to the answer list.</summary>
        private delegate void AddAdvancedAnswerDelegate(BackgroundWorker worker, NomenclatureSearchResult result, CustomerPricingOutput price, BitmapImage windowsetImage, BitmapImage additionalImage);
        private delegate void IncrementAdvancedAnswerProgressDelegate(BackgroundWorker worker);

        public ItemBusinessLogic ItemBusinessLogic { get; set; }
        public BusinessLogicLayoutQuestions BusinessLogicLayoutQuestions { get; set; }

        private void SetCurrentConfigurationBrandID(int brandID)
        {
            CurrentConfigurationBrandID = brandID;
        }

        private Convertor GetConvertor()
        {
            return new Convertor(Configuration.NoClientStockUnits, Configuration.ConfiguratorAppObject, true);
        }
    }
}
