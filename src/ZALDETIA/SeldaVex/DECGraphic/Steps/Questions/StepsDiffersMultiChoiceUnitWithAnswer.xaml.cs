/*
 * Shows one small tile for each "differs breakout" sub-question of a question, plus a single
 * shared multi-choice answer list for whichever breakout is selected. Initialize builds answers
 * for every sub-question through ConfigurationHelper, stores them by breakout index, and adds a
 * tile for each one. UpdateSelectedBreakoutQuestions then marks the selected tile and refills the
 * shared list from the stored answers. A left click on a tile either opens its info link or
 * switches the selected breakout. Mouse-move and focus handlers keep one tile drawn as focused,
 * and events from the list are passed on to the host.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.SeldaVex.UI;
using ZALDETIA.ParadigmPlus;
using Window = System.Windows.Window;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.ParadigmPlus.DECGraphic;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions;

namespace ZALDETIA.SeldaVex.DECGraphic.Steps.Questions
{
    /// <summary>
    /// Interaction logic for StepsDiffersMultiChoiceUnitWithAnswer.xaml
    /// </summary>
    public partial class StepsDiffersMultiChoiceUnitWithAnswer : UserControl
    {
        /// <summary>
        /// Parent question. Its SubQuestions are the breakouts, and its BrandID picks the data
        /// access used for info links.
        /// </summary>
        private QuestionInformation _currentQuestion;
        private CombinedProductSelectionAndDECConfiguration _configInfo;
        private SubconfiguratorContextInformation _subConfigInfo;
        private Favorites _favorites;
        private AWindowGroup _windowGroup;
        private NumericDisplayParameters _numericDisplayParameters;
        private bool _callWidthDimensionUsesDiffersBreakout;
        private bool _callHeightDimensionUsesDiffersBreakout;
        /// <summary>
        /// Last pointer position (relative to this control) recorded by the mouse-move handler. It
        /// starts at the default point (0,0).
        /// </summary>
        private Point _mousePosition;
        private CurrentConfiguratorState _currentConfiguratorState;
        private bool _productSelectionIsForChangeWorkflow;
        private AddFormBusinessLogic _addFormBusinessLogic;
        private MullingSiteList _mullingSitesForChangeWorkflow;
        private int _selectedWindowsetIndex;
        private Dictionary<int, HashSet<int>> _restrictToWindowsets;
        private QuestionSectionInformation _productSelectionSection;
        private string _imagesFolderPath = string.Empty;
        /// <summary>
        /// Passed by ref to LoadImageBackground together with the two folder-path fields, so
        /// anything that call assigns carries over to the next sub-question's call.
        /// </summary>
        private System.Windows.Forms.ImageList _staticImages;
        private string _imagesLocalizedFolderPath = string.Empty;
        private ComputedSizeInformation _computedSizeInformation;
        /// <summary>
        /// Tile under the last left mouse-down. It is cleared on mouse-up or when the pointer
        /// leaves that tile. A mouse-up counts as a click only when its source is this same tile.
        /// </summary>
        private ISelectedAnswerWPF _mouseDownImage;
        /// <summary>
        /// Tile currently drawn as focused. UnfocusImage resets it to null.
        /// </summary>
        private BaseAnswerControlWPF _currentlyFocusedImage;
        /// <summary>
        /// Answers per breakout, keyed by DiffersBreakoutIndex. Each entry is created with a true
        /// first argument at load and rebuilt with false once the shared list has been refreshed
        /// from it.
        /// </summary>
        private Dictionary<int, BreakoutAnswersInfo> _answersForBreakouts;
        /// <summary>
        /// Compared against the loop position in UpdateSelectedBreakoutQuestions. A clicked tile
        /// sets it from the sub-question's DiffersBreakoutIndex.
        /// </summary>
        private int _selectedBreakoutIndex;
        StepsQuestionDisplayType _questionDisplayType;
        private clsQuotation _clonedQuote;
        private CustomerPricingOutput _currentCustomerPricing;
        private DimensionList _tipToTipDimensionList;
        private WindowGroupCloneSnapshot _windowGroupCloneSnapshot;
        private IAppDataAccess _clonedDataAccess;
        private bool _doPriceDiffs;
        private List<Guid> _selectedImageIDs;
        private List<QuestionSectionInformation> _questionSections;
        private Window _parentWindow;

        public event DiffersBreakoutSelectedEventHandler DiffersBreakoutSelected;
        public event SelectAnswerEventHandler SelectAnswer;
        public event PreviewAnswerDrawingEventHandler PreviewAnswerDrawing;
        public event QuoteClonedEventHandler QuoteCloned;
        public event AnswerListLostFocusEventHandler AnswerListLostFocus;

        #region Properties

        /// <summary>
        /// True only when the configurator app object exists, has RecordPerformanceData set, and
        /// the static performance-data object is present. The &amp;&amp; order stops at the first
        /// null before anything is dereferenced.
        /// </summary>
        private bool CanRecordPerformanceData
        {
            get
            {
                return (_configInfo != null && _configInfo.ConfiguratorAppObject != null && _configInfo.ConfiguratorAppObject.RecordPerformanceData && AddPerformanceDataStatic.AddPerformanceDataObject != null);
            }
        }

        #endregion

        #region Constructors

        public StepsDiffersMultiChoiceUnitWithAnswer()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Only stores context and merges the given resource dictionaries; no tiles are built until
        /// Initialize is called. The favorites are stored in a field, and the later "ref
        /// _favorites" calls pass that field, not the caller's variable.
        /// </summary>
        public StepsDiffersMultiChoiceUnitWithAnswer(QuestionInformation question, int selectedBreakoutIndex, CombinedProductSelectionAndDECConfiguration configInfo,
                                                     ComputedSizeInformation computedSizeInformation, SubconfiguratorContextInformation subConfigInfo, ref Favorites favorites, AWindowGroup windowGroup,
                                                     NumericDisplayParameters numericDisplayParameters, bool callWidthDimensionUsesDiffersBreakout, bool callHeightDimensionUsesDiffersBreakout,
                                                     CurrentConfiguratorState currentConfiguratorState, bool productSelectionIsForChangeWorkflow, AddFormBusinessLogic addFormBusinessLogic, MullingSiteList mullingSitesForChangeWorkflow,
                                                     int selectedWindowsetIndex, Dictionary<int, HashSet<int>> restrictToWindowsets, QuestionSectionInformation productSelectionSection, StepsQuestionDisplayType displayType,
                                                     Collection<ResourceDictionary> mergedDictionary, clsQuotation clonedQuote, CustomerPricingOutput currentCustomerPricing, DimensionList tipToTipDimensionList, WindowGroupCloneSnapshot windowGroupCloneSnapshot,
                                                     IAppDataAccess clonedDataAccess, bool doPriceDiffs, List<Guid> selectedImageIDs, List<QuestionSectionInformation> questionSections, Window parentWindow)
            : this()
        {
            // A null collection is skipped. The dictionaries are merged before any child control
            // is made, so styles passed to those controls through Resources.MergedDictionaries
            // already include them.
            if (mergedDictionary != null)
            {
                foreach (var item in mergedDictionary)
                {
                    this.Resources.MergedDictionaries.Add(item);
                }
            }

            _currentQuestion = question;
            _configInfo = configInfo;
            _selectedBreakoutIndex = selectedBreakoutIndex;
            _computedSizeInformation = computedSizeInformation;
            _subConfigInfo = subConfigInfo;
            _favorites = favorites;
            _windowGroup = windowGroup;
            _numericDisplayParameters = numericDisplayParameters;
            _callWidthDimensionUsesDiffersBreakout = callWidthDimensionUsesDiffersBreakout;
            _callHeightDimensionUsesDiffersBreakout = callHeightDimensionUsesDiffersBreakout;
            _currentConfiguratorState = currentConfiguratorState;
            _productSelectionIsForChangeWorkflow = productSelectionIsForChangeWorkflow;
            _addFormBusinessLogic = addFormBusinessLogic;
            _mullingSitesForChangeWorkflow = mullingSitesForChangeWorkflow;
            _selectedWindowsetIndex = selectedWindowsetIndex;
            _restrictToWindowsets = restrictToWindowsets;
            _productSelectionSection = productSelectionSection;
            _questionDisplayType = displayType;
            _clonedQuote = clonedQuote;
            _currentCustomerPricing = currentCustomerPricing;
            _tipToTipDimensionList = tipToTipDimensionList;
            _windowGroupCloneSnapshot = windowGroupCloneSnapshot;
            _clonedDataAccess = clonedDataAccess;
            _doPriceDiffs = doPriceDiffs;
            _selectedImageIDs = selectedImageIDs;
            _questionSections = questionSections;
            _parentWindow = parentWindow;
        }

        #endregion //Constructors

        #region Public Methods

        /// <summary>
        /// Entry point the host calls after construction. Everything the control shows is built
        /// from here.
        /// </summary>
        public void Initialize()
        {
            // First load
            RefreshQuestionAnswers();
        }
        /// <summary>
        /// Clears the tile panel and rebuilds it. When the question has no differs breakout
        /// sub-questions, the panel stays empty and _answersForBreakouts is not assigned.
        /// </summary>
        private void RefreshQuestionAnswers()
        {
            wrapPanelUnitWithAnswer.Children.Clear();

            BaseAnswerControlWPF ac = null;
            bool loadImages = false;

            List<BaseAnswerControlWPF> answers = null;

            if (_currentQuestion.HasDiffersBreakoutQuestions)
            {
                _answersForBreakouts = new Dictionary<int, BreakoutAnswersInfo>();

                // Captures the calling thread's culture and UI culture once, and hands them to
                // each LoadImageBackground call.
                ThreadCultureParameters tcParms = new ThreadCultureParameters
                {
                    ThreadCulture = System.Threading.Thread.CurrentThread.CurrentCulture,
                    ThreadUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture
                };

                foreach (QuestionInformation q in _currentQuestion.SubQuestions)
                {
                    AnswerPredictionParameters parms = null;
                    // Prediction parameters are built only when price differences are requested;
                    // otherwise null is passed to the helper.
                    if (_doPriceDiffs)
                    {
                        parms = new AnswerPredictionParameters
                        {
                            CurrentAnswerPricing = _currentCustomerPricing,
                            Question = q,
                            TipToTipDimensions = _tipToTipDimensionList,
                            WindowGroupSnapShot = _windowGroupCloneSnapshot,
                            DataAccess = _clonedDataAccess,
                            DoCustomerPricingDifferences = _doPriceDiffs,
                            SelectedImageIDs = _selectedImageIDs,
                        };
                    }

                    // Returns the sub-question's answer list and, through ac, its current answer
                    // control if there is one. The list is stored so the shared answer list can
                    // show it without asking the helper again.
                    answers = ConfigurationHelper.RefreshQuestionAnswers(q, out ac, _configInfo, _subConfigInfo, null,
                        ref _favorites, _windowGroup, _numericDisplayParameters, _callWidthDimensionUsesDiffersBreakout, _callHeightDimensionUsesDiffersBreakout,
                        _currentConfiguratorState, _productSelectionIsForChangeWorkflow, _addFormBusinessLogic, _mullingSitesForChangeWorkflow,
                        _selectedWindowsetIndex, _restrictToWindowsets, _productSelectionSection, out loadImages, this.Resources.MergedDictionaries, parms,
                        _clonedQuote, _questionSections, AnswerControl_QuoteCloned, true, _configInfo.ConfiguratorAppConfig.StepProductImageSize, _configInfo.ConfiguratorAppConfig.StepAnswerImageSmallSize);

                    // Dictionary.Add throws if two sub-questions share a DiffersBreakoutIndex.
                    _answersForBreakouts.Add(q.DiffersBreakoutIndex, new BreakoutAnswersInfo(true, answers));

                    AnswerControlWPF newControl = null;

                    // A clone of the sub-question's answer control becomes its tile, with its
                    // background image loaded. Without one, a blank AnswerControlWPF stands in.
                    if (ac != null)
                    {
                        newControl = ((AnswerControlWPF)ac).Clone();
                        ConfigurationHelper.LoadImageBackground(null, new List<BaseAnswerControlWPF> { newControl }, q.BrandID, tcParms, _configInfo, ref _staticImages,
                            ref _imagesFolderPath, ref _imagesLocalizedFolderPath, false);
                    }
                    else
                    {
                        newControl = new AnswerControlWPF(_configInfo, false, true, null, null, null, null);
                    }

                    newControl.SetOverallSize(_configInfo.ConfiguratorAppConfig.StepAnswerImageSmallSize, false);

                    // For example, a DiffersVisualIndicator of "A" labels the tile "A:".
                    newControl.SetUnitDescriptor(q.DiffersVisualIndicator + ":");

                    // Leaving a pressed tile cancels the pending click. See
                    // AnswerControl_MouseLeave.
                    newControl.MouseLeave += AnswerControl_MouseLeave;

                    // Tiles are added in SubQuestions order. UpdateSelectedBreakoutQuestions
                    // relies on child i, SubQuestions[i] and dictionary key i all describing the
                    // same breakout.
                    wrapPanelUnitWithAnswer.Children.Add(newControl);

                    // Links the tile to its sub-question. The mouse handlers read it for the lock
                    // check and the breakout index.
                    newControl.AlternateQuestionSource = q;

                    newControl.ApplyDictionaryStylesForUnitSelectionAnswer(this.Resources.MergedDictionaries);

                    newControl.AfterAddedToUI(_computedSizeInformation);

                    // The hard-stop icon goes only on unlocked sub-questions whose stop type is
                    // MandatoryWithNoOpposingWarning.
                    if (!q.IsLocked && q.StopType == StopTypeEnum.MandatoryWithNoOpposingWarning)
                    {
                        newControl.AddIcon(ImageTypes.HardStop, null);
                    }
                }

                // Initial selection, so DiffersBreakoutSelected is raised with fromInitialLoad set
                // to true.
                UpdateSelectedBreakoutQuestions(true);
            }
        }

        /// <summary>
        /// Passes a cloned-quote notification from a tile's answers on to the host, keeping the
        /// original sender.
        /// </summary>
        private void AnswerControl_QuoteCloned(object sender, QuoteClonedEventArgs e)
        {
            if (QuoteCloned != null)
            {
                QuoteCloned(sender, e);
            }
        }

        /// <summary>
        /// Dragging off the pressed tile restores its unpressed look and cancels the click. Leaving
        /// the focused tile moves focus to textNoItemFocused, which becomes focusable only for
        /// this; its LostFocus handler turns that off again.
        /// </summary>
        private void AnswerControl_MouseLeave(object sender, System.Windows.Input.MouseEventArgs e)
        {
            if (_mouseDownImage == sender)
            {
                if (_mouseDownImage.AlternateQuestionSource != null && !_mouseDownImage.AlternateQuestionSource.IsLocked)
                {
                    _mouseDownImage.DisplayAsUnpressed();
                }
                _mouseDownImage = null;
            }

            if (_currentlyFocusedImage == sender)
            {
                textNoItemFocused.Focusable = true;
                textNoItemFocused.Focus();
            }
        }
        /// <summary>
        /// Selection from outside, raised with fromInitialLoad false. An index that matches no
        /// position deselects every tile and raises no event.
        /// </summary>
        public void SelectBreakoutQuestion(int breakoutIndex)
        {
            _selectedBreakoutIndex = breakoutIndex;
            UpdateSelectedBreakoutQuestions(false);
        }
        /// <summary>
        /// Walks positions 0 to n-1, with n the number of stored breakouts, and expects the keys to
        /// be exactly those positions. For example, with three breakouts and index 1 selected,
        /// tiles 0 and 2 are deselected, tile 1 is selected, the shared list is refilled from
        /// SubQuestions[1], and the event is raised with 1.
        /// </summary>
        private void UpdateSelectedBreakoutQuestions(bool fromInitialLoad)
        {
            for (int currentBreakoutIndex = 0; currentBreakoutIndex < _answersForBreakouts.Keys.Count; currentBreakoutIndex++)
            {
                AnswerControlWPF answerControl = (AnswerControlWPF)wrapPanelUnitWithAnswer.Children[currentBreakoutIndex];

                if (currentBreakoutIndex == _selectedBreakoutIndex)
                {
                    QuestionInformation selectedQuestion = _currentQuestion.SubQuestions[currentBreakoutIndex];

                    StepsQuestionMultichoiceControl multiChoiceControlToUse = null;

                    // The shared list control is created once, on the first selection, and reused
                    // after that. Its events are wired only at creation, so reselecting never adds
                    // duplicate handlers.
                    if (wrapPanelAnswerList.Children == null || wrapPanelAnswerList.Children.Count == 0)
                    {
                        multiChoiceControlToUse = new StepsQuestionMultichoiceControl(_productSelectionSection, _subConfigInfo, _configInfo, selectedQuestion,
                            ref _favorites, _windowGroup, _numericDisplayParameters, _computedSizeInformation, _currentConfiguratorState,
                            _productSelectionIsForChangeWorkflow, _addFormBusinessLogic, _mullingSitesForChangeWorkflow, _selectedWindowsetIndex,
                            _restrictToWindowsets, true, _questionDisplayType == StepsQuestionDisplayType.MultiChoiceSmallIcons,
                            this.Resources.MergedDictionaries, _parentWindow);

                        multiChoiceControlToUse.AnswerListLostFocus += MultiChoiceControl_AnswerListLostFocus;
                        multiChoiceControlToUse.PreviewAnswerDrawing += MultiChoiceControl_PreviewAnswerDrawing;
                        multiChoiceControlToUse.SelectAnswer += MultiChoiceControl_SelectAnswer;
                        multiChoiceControlToUse.QuoteCloned += MultiChoiceControl_QuoteCloned;

                        wrapPanelAnswerList.Children.Add(multiChoiceControlToUse);
                    }
                    else
                    {
                        multiChoiceControlToUse = (StepsQuestionMultichoiceControl)wrapPanelAnswerList.Children[0];
                    }

                    BreakoutAnswersInfo info = _answersForBreakouts[currentBreakoutIndex];

                    // Refills the reused list with the selected sub-question and the answers
                    // stored at load, along with the same pricing context given to the
                    // constructor.
                    multiChoiceControlToUse.RefreshQuestionAnswers(selectedQuestion, info.NewAnswers, info.LoadImages, _clonedQuote, _currentCustomerPricing,
                        _tipToTipDimensionList, _windowGroupCloneSnapshot, _clonedDataAccess, _doPriceDiffs, _selectedImageIDs, _questionSections);

                    // Keeps the same answers but stores false as the first argument, so later
                    // selections of this breakout pass false for LoadImages.
                    _answersForBreakouts[currentBreakoutIndex] = new BreakoutAnswersInfo(false, info.NewAnswers); ;

                    answerControl.Selected = true;

                    if (DiffersBreakoutSelected != null)
                    {
                        // Raised on every selection, including the one made at initial load.
                        DiffersBreakoutSelected(this, new DiffersBreakoutSelectedEventArgs(currentBreakoutIndex, fromInitialLoad));
                    }
                }
                else
                {
                    answerControl.Selected = false;
                }
            }
        }

        /// <summary>
        /// Passes the list's cloned-quote notification on unchanged, keeping the list control as
        /// sender.
        /// </summary>
        private void MultiChoiceControl_QuoteCloned(object sender, QuoteClonedEventArgs e)
        {
            if (QuoteCloned != null)
            {
                QuoteCloned(sender, e);
            }
        }

        /// <summary>
        /// Raised again with this control as sender, so the host sees the whole unit rather than
        /// the inner list.
        /// </summary>
        private void MultiChoiceControl_AnswerListLostFocus(object sender, EventArgs e)
        {
            if (AnswerListLostFocus != null)
            {
                AnswerListLostFocus(this, e);
            }
        }

        /// <summary>
        /// Raised again with this control as sender.
        /// </summary>
        private void MultiChoiceControl_PreviewAnswerDrawing(object sender, PreviewAnswerDrawingEventArgs e)
        {
            if (PreviewAnswerDrawing != null)
            {
                PreviewAnswerDrawing(this, e);
            }
        }

        /// <summary>
        /// Passes the selection on with this control as sender. It returns true whether or not
        /// anything is subscribed.
        /// </summary>
        private bool MultiChoiceControl_SelectAnswer(object sender, SelectAnswerEventArgs e)
        {
            if (SelectAnswer != null)
            {
                SelectAnswer(this, e);
            }

            return true;
        }

        #endregion

        #region Event Handlers

        #region WrapPanel (and Child Control) Events

        /// <summary>
        /// Makes the placeholder unfocusable again, so it holds focus only briefly after the
        /// pointer leaves the focused tile.
        /// </summary>
        private void textNoItemFocused_LostFocus(object sender, RoutedEventArgs e)
        {
            textNoItemFocused.Focusable = false;
        }
        /// <summary>
        /// A click needs the left button and a mouse-up whose source is the tile pressed on
        /// mouse-down. Pressing on one tile and releasing on another does nothing except clear the
        /// pressed state.
        /// </summary>
        private void wrapPanelUnitWithAnswer_MouseUp(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                if (e.Source == _mouseDownImage)
                {
                    QuestionInformation mouseDownQuestion = _mouseDownImage.AlternateQuestionSource;

                    if (_mouseDownImage.IsMouseOverInfoLinkImage())
                    {
                        //Parts and Pricing: look up the correct data access for the clicked answercontrol, which will have the correct InfoLinkURL.
                        int brandId;
                        // The brand comes from the current question. When no question is set, the
                        // first product-selection brand is used instead.
                        if (_currentQuestion != null)
                        {
                            brandId = _currentQuestion.BrandID; //option list / answer list
                        }
                        else
                        {
                            brandId = _configInfo.AllDataAccess.FirstProductSelectionBrandID; //product browse navigation panel or curated catalog view
                        }
                        IAppDataAccess clickedAnswerDataAccess;
                        // A brand missing from AllDataAccess falls back to the main data access,
                        // whose images path is then given to the viewer.
                        if (!_configInfo.AllDataAccess.All.TryGetValue(brandId, out clickedAnswerDataAccess))
                        {
                            clickedAnswerDataAccess = _configInfo.MainDataAccess;
                        }

                        // The viewer opens, and the performance hit is recorded, only when the
                        // clicked answer defines an info link.
                        if (_mouseDownImage.AnswerTag.InfoLinkDefinedRespectingOverrides())
                        {
                            //Parts and Pricing: Send clicked answer's DataAccess IAppDataAccess, not _configInfo.MainDataAccess.
                            InfoLinkViewerForm.LaunchInfoLinkViewerForm(_mouseDownImage.AnswerTag.InfoLinkURLRespectingOverrides, _configInfo.ConfiguratorAppConfig, null, _configInfo.FormIcon, clickedAnswerDataAccess.ConfiguratorImagesPath, _parentWindow);

                            //Add hit to performance data
                            if (CanRecordPerformanceData)
                            {
                                //Parts and Pricing: Pass clicked answer brand ID, not _configInfo.MainBrandId.
                                AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals(OperationType.OverlayImageInfoLinkButtonClick, true, 0, 1, true, brandId);
                            }
                        }
                    }
                    else if (mouseDownQuestion != null && !mouseDownQuestion.IsLocked)
                    {
                        // A click on an unlocked tile switches the breakout. A click on a locked
                        // tile is ignored.
                        _selectedBreakoutIndex = mouseDownQuestion.DiffersBreakoutIndex;
                        UpdateSelectedBreakoutQuestions(false);
                    }
                }

                // Runs after every left mouse-up, click or not: restores the pressed tile's look
                // (unless it is locked) and forgets it.
                if (_mouseDownImage != null && _mouseDownImage.AlternateQuestionSource != null && !_mouseDownImage.AlternateQuestionSource.IsLocked)
                {
                    _mouseDownImage.DisplayAsUnpressed();
                }
                _mouseDownImage = null;
            }
        }

        /// <summary>
        /// Remembers the source even when it is not an ISelectedAnswerWPF (it is then null). Only
        /// unlocked tiles are drawn as pressed.
        /// </summary>
        private void wrapPanelUnitWithAnswer_MouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            if (e.ChangedButton == System.Windows.Input.MouseButton.Left)
            {
                var src = e.Source as ISelectedAnswerWPF;
                _mouseDownImage = src;
                if (src != null && _mouseDownImage.AlternateQuestionSource != null && !_mouseDownImage.AlternateQuestionSource.IsLocked)
                {
                    src.DisplayAsPressed();
                }
            }
        }

        /// <summary>
        /// Ignores moves of one pixel or less on both axes. For example, from (10,10) to (11,10.5)
        /// nothing happens; to (12,10) the position is stored and the tile under the pointer may
        /// take focus. Focus is given only to enabled, unlocked tiles that are not already focused.
        /// </summary>
        private void wrapPanelUnitWithAnswer_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Source is BaseAnswerControlWPF)
            {
                BaseAnswerControlWPF src = (BaseAnswerControlWPF)e.Source;
                Point currentPosition = Mouse.GetPosition(this);
                double difX = currentPosition.X - _mousePosition.X;
                double difY = currentPosition.Y - _mousePosition.Y;
                if (Math.Abs(difX) > 1 || Math.Abs(difY) > 1)
                {
                    _mousePosition = currentPosition;
                    if (src.AlternateQuestionSource != null && !src.AlternateQuestionSource.IsLocked && src != null && src.IsEnabled && src != _currentlyFocusedImage)
                    {
                        src.SetFocus();
                    }
                }
            }
        }

        /// <summary>
        /// Focus that bubbles up from anything other than a tile removes the focused look from the
        /// current tile.
        /// </summary>
        private void wrapPanelUnitWithAnswer_GotFocus(object sender, RoutedEventArgs e)
        {
            BaseAnswerControlWPF newFocus = e.Source as BaseAnswerControlWPF;

            if (newFocus == null)
            {
                if (_currentlyFocusedImage != null)
                {
                    // We have lost focus
                    UnfocusImage(_currentlyFocusedImage);
                    _currentlyFocusedImage = null;
                }

                return;
            }

            // Make sure that we scroll the image into view
            if (newFocus.Parent != null && newFocus.Parent is Border)
            {
                ((Border)newFocus.Parent).BringIntoView();
            }
            else
            {
                newFocus.BringIntoView();
            }

            // Refocusing the same tile leaves its look unchanged.
            if (_currentlyFocusedImage == newFocus)
            {
                // We are the currently focused image
                return;
            }

            if (_currentlyFocusedImage != null)
            {
                // Remove the focused look from the current image
                UnfocusImage(_currentlyFocusedImage);
            }

            // Set our image as focused
            _currentlyFocusedImage = newFocus;
            _currentlyFocusedImage.DisplayAsFocused();
        }

        /// <summary>
        /// Removes the focused look and forgets the tile, so callers need no separate reset.
        /// </summary>
        private void UnfocusImage(BaseAnswerControlWPF answerControl)
        {
            answerControl.DisplayAsUnfocused();
            _currentlyFocusedImage = null;
        }

        /// <summary>
        /// Raises AnswerListLostFocus for every lost-focus event that bubbles to the panel. The
        /// focused look is removed only when the source is the focused tile.
        /// </summary>
        private void wrapPanelUnitWithAnswer_LostFocus(object sender, RoutedEventArgs e)
        {
            if (AnswerListLostFocus != null)
            {
                AnswerListLostFocus(this, new EventArgs());
            }

            if (e.Source == _currentlyFocusedImage)
            {
                // We have lost focus
                UnfocusImage(_currentlyFocusedImage);
            }
        }

        #endregion //WrapPanel (and Child Control) Events

        #endregion //Event Handlers

    }
}
