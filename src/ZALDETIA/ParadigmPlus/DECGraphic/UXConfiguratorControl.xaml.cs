/*
 * Drives part of a WPF configurator control's answer area: it resets and rebuilds answer panels,
 * creates answer controls for product-selection questions, shows a looks-dimension button row, and
 * collapses or restores the drawing and tab rows. Answer controls made by CreateAnswerControl or
 * CreateGridAnswerControl get MouseLeave wired to oAnswerControl_MouseLeave, and ResetUI unhooks
 * that handler from wrap-panel children and from answer controls in dimension-grid headers.
 * HandleProductSelectionSelected packs configurator state into one parameter object and passes it
 * to ItemBusinessLogic.SelectProductSelectionAnswer. It then either moves to the next
 * product-selection question or acts on the finished windowset according to
 * CurrentConfiguratorState. Mouse state shared between handlers lives in m_oMouseDownImage and
 * m_oCurrentlyFocusedImage.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.PartsConfigurator;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.DECGraphic.DecGraphicResources;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.CommonLibrary.PerformanceData;
using QuestionClasses = ZALDETIA.ParadigmPlus.BusinessLogic.QuestionClass;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>
    /// Interaction logic for UXConfiguratorControl.xaml
    /// </summary>
    public partial class UXConfiguratorControl : UserControl, IUnitIsCompleteDisplayHost
    {
        /// <summary>
        /// Returns the answer area to its empty starting layout before a new question's answers are
        /// built: detaches handlers, clears the wrap panel and the three header and cell grids,
        /// shows the wrap panel, and hides the standard size recommendations and the looks
        /// workflow.
        /// </summary>
        private void ResetUI()
        {
            //make sure mouse handlers get removed
            if (wrapPanelItems.Children != null)
            {
                // Each wrap-panel child is cast to BaseAnswerControlWPF so its MouseLeave
                // subscription can be removed before the child is discarded; otherwise the
                // delegate would keep a reference back to this control.
                foreach (BaseAnswerControlWPF b in wrapPanelItems.Children)
                {
                    b.MouseLeave -= oAnswerControl_MouseLeave;
                }
                //make sure to remove all the controls from each parent - otherwise, we occasionally get an error,
                //because it can't remove the height/width header, because it already has a parent
                wrapPanelItems.Children.Clear();
            }
            // Dimension headers are wrapped in Border elements, so only a Border whose Child is an
            // answer control has its handler detached; the borders themselves stay in
            // gridDimensionAnswers here.
            foreach (var oHeader in gridDimensionAnswers.Children.OfType<System.Windows.Controls.Border>())
            {
                if (oHeader.Child is BaseAnswerControlWPF)
                {
                    ((BaseAnswerControlWPF)oHeader.Child).MouseLeave -= oAnswerControl_MouseLeave;
                }
            }

            StandardSizeRecommendations.Visibility = Visibility.Collapsed;
            wrapPanelItems.Visibility = Visibility.Visible;
            scrollWrapPanel.Visibility = Visibility.Visible;

            // Row and column definitions are cleared along with the children, so the next grid
            // build starts from zero rows and columns instead of adding to stale ones.
            grdWidthHeaders.Children.Clear();
            grdWidthHeaders.ColumnDefinitions.Clear();
            grdHeightHeaders.Children.Clear();
            grdHeightHeaders.RowDefinitions.Clear();
            grdAnswerCells.Children.Clear();
            grdAnswerCells.RowDefinitions.Clear();
            grdAnswerCells.ColumnDefinitions.Clear();

            // The looks workflow stays hidden until
            // SetupStandardSizeGridEnterByLookDimensionsDimension finds a usable dimension and
            // shows it again.
            grdEnterLooksDimensionWorkflow.Visibility = Visibility.Collapsed;
            wpEnterLooksDimensionItems.Children.Clear();
        }

        /// <summary>
        /// Fills the looks panel with one button per answer of the named dimension, looked up in
        /// the left-hand dimensions section. Nothing happens when looks are disabled in the app
        /// config.
        /// </summary>
        private void SetupStandardSizeGridEnterByLookDimensionsDimension(QuestionControlWPF sourceQuestionControl, string EnterByLookDimensionsDimensionName, int questionBrandID)
        {
            if (Configuration.ConfiguratorAppConfig.AllowLooks)
            {
                //find the question
                QuestionInformation oQuestionInfo= FindDimensionInLeftHandSideSection(EnterByLookDimensionsDimensionName);
                // A missing question, a null dimension or zero answers leaves the panel untouched,
                // so after ResetUI it stays collapsed.
                if (oQuestionInfo != null && oQuestionInfo.Dimension != null && oQuestionInfo.Dimension.Answers.Count > 0)
                {
                    grdEnterLooksDimensionWorkflow.Visibility = Visibility.Visible;
                    tbEnterLooksDimensionDisplayName.Text = oQuestionInfo.Dimension.DisplayName;
                    // Clearing here keeps repeated calls from stacking duplicate buttons when the
                    // panel is already visible.
                    wpEnterLooksDimensionItems.Children.Clear();
                    //add a picture for each look
                    foreach (Answer oAnswer in oQuestionInfo.Dimension.Answers)
                    {
                        BaseAnswerButtonWPF oButton = new BaseAnswerButtonWPF();
                        oButton.SetStyles(CurrentStyles);
                        AnswerTag oAnswerTag = new AnswerTag();
                        oAnswerTag.AnswerText = oAnswer.DisplayName;
                        oAnswerTag.Answer = oAnswer;
                        oButton.AnswerTag = oAnswerTag;
                        // The button is tied to the dimension question found above, not to the
                        // question passed in.
                        oButton.AlternateQuestionSource = oQuestionInfo;
                        oButton.Content = oAnswer.DisplayName;
                        // Press and release go through the same container handlers as other answer
                        // controls, while keys go to the looks workflow's own key handler.
                        oButton.PreviewMouseDown += AnswerControlContainer_MouseDown;
                        oButton.PreviewMouseUp += AnswerControlContainer_MouseUp;
                        oButton.PreviewKeyDown += grdEnterLooksDimensionWorkflow_KeyDown;
                        oButton.MouseMove += AnswerButton_MouseMove;
                        oButton.GotFocus += AnswerButton_GotFocus;
                        oButton.LostFocus += AnswerButton_LostFocus;
                        oButton.Visibility = Visibility.Visible;
                        oButton.Focusable = true;
                        wpEnterLooksDimensionItems.Children.Add(oButton);
                        // Compared by reference: only a button whose Answer is the same object as
                        // the dimension's CurrentAnswer is drawn pressed. If nothing matches,
                        // every button appears unpressed.
                        if (oAnswer == oQuestionInfo.Dimension.CurrentAnswer)
                        {
                            oButton.DisplayAsPressed();
                        }
                        else
                        {
                            oButton.DisplayAsUnpressed();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Linear search over every subsection of DimensionsSection for the first question whose
        /// dimension BackendName equals the given name exactly (ordinal, case-sensitive). Returns
        /// null when nothing matches or the section has no subsections.
        /// </summary>
        private QuestionInformation FindDimensionInLeftHandSideSection(string dimensionBackendName)
        {
            QuestionInformation oQuestion = null;
            foreach (QuestionSectionInformation oSection in DimensionsSection.QuestionSectionInformation.SubSections)
            {
                foreach (QuestionInformation oQuestionInfo in oSection.SubQuestions)
                {
                    if (oQuestionInfo.Dimension != null && oQuestionInfo.Dimension.BackendName == dimensionBackendName)
                    {
                        oQuestion = oQuestionInfo;
                        // This break only leaves the inner loop; the check below stops the outer
                        // loop once a match is held.
                        break;
                    }
                }
                if (oQuestion != null)
                {
                    break;
                }
            }
            return oQuestion;
        }

        #region calling questions & answers - creating as appropriate

        private int GetCurrentProductCategoryID()
        {
            // Passes null instead of dereferencing when the product selection section has not been
            // built yet.
            return ItemBusinessLogic.GetCurrentProductCategoryID(ProductSelectionSection == null ? null : ProductSelectionSection.QuestionSectionInformation, Configuration.ConfiguratorAppConfig);
        }

        /// <summary>
        /// Turns the answer tags from ItemBusinessLogic for a product-selection question into
        /// AnswerControlWPF instances appended to NewAnswers. oSelectedAnswer is set only when the
        /// caller passes it in as null; then it becomes the first control whose tag is the one the
        /// business logic reported as selected.
        /// </summary>
        private void AddTreeNodesWindowSetsQuickCodes(QuestionControlWPF QuestionInformation, ref BaseAnswerControlWPF oSelectedAnswer, List<BaseAnswerControlWPF> NewAnswers)
        {
            QuestionSectionInformation oProductSelectionSection = ProductSelectionSection == null ? null : ProductSelectionSection.QuestionSectionInformation;
            List<QuickCode> QuickCodes;
            // Quick codes are only passed on while the quick code grid is shown; otherwise an
            // empty list goes to the business logic.
            if (gridQuickCode.Visibility == Visibility.Visible)
            {
                QuickCodes = GetQuickCodeItems();
            }
            else
            {
                QuickCodes = new List<QuickCode>();
            }
            // Outside a subconfigurator these stay at not stacking, no side-by-side workflow and
            // no mulling sites.
            bool theIsStacking, theUseSideBySideWorkflow;
            theIsStacking = false;
            theUseSideBySideWorkflow = false;
            MullingSiteList theMullingSites = null;
            if (this.SubconfiguratorContextInformation != null)
            {
                theIsStacking = this.SubconfiguratorContextInformation.IsStacking;
                theUseSideBySideWorkflow = this.SubconfiguratorContextInformation.UseSideBySideWorkflow;
                theMullingSites = this.SubconfiguratorContextInformation.MullingSites;
            }
            AnswerTag oSelectedAnswerTag = null;
            // oSelectedAnswerTag is filled through ref. The boolean argument is true only when
            // this control runs inside a subconfigurator.
            var Answers = ItemBusinessLogic.GetAnswersForProductSelectionQuestion(QuestionInformation.QuestionInfo, ref oSelectedAnswerTag, QuickCodes, Configuration.WindowGroup, Configuration.AllDataAccess, Configuration.ConfiguratorAppConfig, (this.SubconfiguratorContextInformation != null), CurrentConfiguratorState, ProductSelectionIsForChangeWorkflow, AddFormBusinessLogic, theIsStacking, theUseSideBySideWorkflow, theMullingSites, MullingSitesForChangeWorkflow, _selectedWindowsetIndex, this._restrictToWindowsetsForCurrentProductTree, oProductSelectionSection);
            foreach (AnswerTag oAnswerTag in Answers)
            {
                // Product-selection answers are created with hover display off.
                AnswerControlWPF oNewAnswer = CreateAnswerControl(QuestionInformation, false);
                oNewAnswer.AnswerTag = oAnswerTag;
                oNewAnswer.AnswerTextForAutoComplete = oAnswerTag.ProductTreeImage.DisplayName;

                //MarketingText should be shown when configurator is opened quoted model in editing mode for the first time
                oNewAnswer.SetOverallSize(Configuration.ConfiguratorAppConfig.ProductTreeImageSize, Answers.HasMarketingText());
                if (Answers.HasMarketingText() == true && this.CurrentStyles != null)
                {
                    oNewAnswer.brdImage.Style = UIHelper.GetStyle(StyleTarget.Answer, "AnswerImageMarketingText", this.CurrentStyles);
                    oNewAnswer.brdAnswerText.Style = UIHelper.GetStyle(StyleTarget.Answer, "AnswerTextMarketingText", this.CurrentStyles);
                    oNewAnswer.brdAnswerPrice.Style = UIHelper.GetStyle(StyleTarget.Answer, "AnswerPriceTextMarketingText", this.CurrentStyles);
                }

                // A publish version label is only considered for Model tree nodes whose brand ID
                // is present in AllDataAccess. It replaces the price text, e.g. version 3 gives
                // Strings.Version followed by "3".
                if (Configuration.BraberenAppConfig.ShowPublishVersion &&
                    oAnswerTag.TreeNode != null && oAnswerTag.TreeNode.NodeType == TreeNodeType.Model &&
                    oAnswerTag.BrandID != null && Configuration.AllDataAccess.All.ContainsKey(oAnswerTag.BrandID.Value))
                {
                    var PublishVersion = Configuration.AllDataAccess.All[oAnswerTag.BrandID.Value].GetPublishVersion();
                    // A publish version of zero or less leaves the price text as it was.
                    if (PublishVersion > 0)
                    {
                        oNewAnswer.AnswerPriceText = DecGraphicResources.Strings.Version + PublishVersion.ToString();
                    }
                }

                NewAnswers.Add(oNewAnswer);
                // Reference comparison with the tag returned by the business logic; once one
                // control is selected, later matches are ignored.
                if (oSelectedAnswer == null && oSelectedAnswerTag == oAnswerTag)
                {
                    oNewAnswer.Selected = true;
                    oSelectedAnswer = oNewAnswer;
                }
            }

        }

        #endregion

        /// <summary>
        /// Opens the info link viewer for an image whose Tag is an InfoLinkInfo, using the image
        /// path of that link's brand; images with any other tag do nothing.
        /// </summary>
        private void QuestionIcon_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            System.Windows.Controls.Image img = (System.Windows.Controls.Image)sender;
            if (img.Tag is InfoLinkInfo)
            {
                InfoLinkInfo oInfoLinkInfo = (InfoLinkInfo)img.Tag;
                IAppDataAccess oDataAccessForBrand = Configuration.AllDataAccess.All[oInfoLinkInfo.BrandID];
                InfoLinkViewerForm.LaunchInfoLinkViewerForm(oInfoLinkInfo.InfoLinkURL, Configuration.ConfiguratorAppConfig, null, Configuration.FormIcon, oDataAccessForBrand.ConfiguratorImagesPath, ParentForm);

                // A performance record counting one info-link dialog opening is added only when
                // recording is allowed.
                if (CanRecordPerformanceData == true)
                {
                    AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals((ZALDETIA.CommonLibrary.PerformanceData.OperationType)Equipment.OpenInfoLinkDlg, true, 0, 1, true, oInfoLinkInfo.BrandID);
                }
            }
        }

        /// <summary>
        /// Shrinks the drawing row to its content and hides the drawing, visualization and their
        /// splitters, so the row takes no space. The tabs row is then pinned to its current
        /// rendered height in pixels.
        /// </summary>
        private void CollapseDrawingSection()
        {
            rowUnitDrawing.Height = new GridLength(1, GridUnitType.Auto);
            rowUnitDrawing.MinHeight = 0;
            brdUnitDrawing.Visibility = Visibility.Collapsed;
            splDrawingAnswers.Visibility = Visibility.Collapsed;
            brdVisualization.Visibility = Visibility.Collapsed;
            splVisualization.Visibility = Visibility.Collapsed;
            rowTabs.Height = new GridLength(rowTabs.ActualHeight, GridUnitType.Pixel);
        }
        private void ShowDrawingSection()
        {
            // The star weight is the border's current height plus its vertical margins; e.g.
            // ActualHeight 200 with margins 5 and 5 gives 210*, weighed against the other star
            // rows.
            rowUnitDrawing.Height = new GridLength(brdUnitDrawing.ActualHeight + brdUnitDrawing.Margin.Top + brdUnitDrawing.Margin.Bottom, GridUnitType.Star);
            // Keeps the shown drawing row at least 35 pixels high.
            rowUnitDrawing.MinHeight = 35;
            brdUnitDrawing.Visibility = Visibility.Visible;
            splDrawingAnswers.Visibility = Visibility.Visible;
            UpdateProductPhotos();
        }
        /// <summary>
        /// Sizes the tabs row to its content with no minimum and hides the tabs control (when it
        /// exists) and its splitter, so the row collapses.
        /// </summary>
        private void CollapseTabs()
        {
            rowTabs.Height = new GridLength(1, GridUnitType.Auto);
            rowTabs.MinHeight = 0;
            if (TabsAndMessagesControl != null)
            {
                TabsAndMessagesControl.Visibility = Visibility.Collapsed;
            }
            splAnswersTabs.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Records which units are active and, outside control-click mode, passes them to the
        /// drawing container; CurrentImageItems is updated in either mode.
        /// </summary>
        private void SetActiveImageItems(List<Guid> UnitsToSelect, bool ForceRedraw)
        {
            //If we're in control-click mode, we don't want to up-update the drawing
            if (UnitsToSelect == null)
            {
                // A null list becomes empty, so CurrentImageItems is never null after this call.
                UnitsToSelect = new List<Guid>();
            }
            CurrentImageItems = UnitsToSelect;
            if (InControlClickMode == false)
            {
                this.ctrlDrawingContainer.SetSelectedImages(UnitsToSelect, ForceRedraw, false);
            }
        }

        /// <summary>
        /// Creates the answer control, and hooks up the mouse events
        /// </summary>
        /// <param name="questionControl"></param>
        /// <returns></returns>
        private AnswerControlWPF CreateAnswerControl(QuestionControlWPF questionControl, bool displayHover)
        {
            // Locked questions get non-focusable controls with no cursor of their own, so they
            // show no click affordance; styles apply only when a style set is loaded.
            AnswerControlWPF oAnswerControl = new AnswerControlWPF(Configuration, displayHover);
            oAnswerControl.Question = questionControl.QuestionInfo;
            oAnswerControl.MouseLeave += new MouseEventHandler(oAnswerControl_MouseLeave);
            if (questionControl.QuestionInfo.IsLocked == true)
            {
                oAnswerControl.Focusable = false;
                oAnswerControl.Cursor = null;
            }
            if (this.CurrentStyles != null)
            {
                oAnswerControl.SetStyles(this.CurrentStyles);
            }
            return oAnswerControl;
        }

        /// <summary>
        /// Same setup as CreateAnswerControl for a grid cell: the cell and its width and height
        /// headers go to the control. No Question is assigned here.
        /// </summary>
        private GridAnswerControlWPF CreateGridAnswerControl(QuestionControlWPF QuestionControl, AnswerGridDimensionTypes dimensionType, AnswerGridCell Cell, AnswerBorder WidthHeader, AnswerBorder HeightHeader)
        {
            GridAnswerControlWPF oAnswerControl = new GridAnswerControlWPF(dimensionType, Cell, WidthHeader, HeightHeader);
            oAnswerControl.MouseLeave += new MouseEventHandler(oAnswerControl_MouseLeave);
            if (QuestionControl.QuestionInfo.IsLocked == true)
            {
                oAnswerControl.Focusable = false;
                oAnswerControl.Cursor = null;
            }
            if (this.CurrentStyles != null)
            {
                oAnswerControl.SetStyles(this.CurrentStyles);
            }
            return oAnswerControl;
        }

        /// <summary>
        /// Cancels a pending press when the pointer leaves the pressed control, and moves focus
        /// away from a control the mouse has left.
        /// </summary>
        private void oAnswerControl_MouseLeave(object sender, MouseEventArgs e)
        {
            if (m_oMouseDownImage == sender)
            {
                // The unpressed look is restored only for unlocked questions, but the pending
                // press is always forgotten.
                if (SelectedQuestion != null && SelectedQuestion.QuestionInfo.IsLocked == false)
                {
                    m_oMouseDownImage.DisplayAsUnpressed();
                }
                m_oMouseDownImage = null;
            }
            if (m_oCurrentlyFocusedImage == sender)
            {
                //remove all visual styles
                //We need to remove answers from having the focus since you lose focus with the mouse
                textNoItemFocused.Focusable = true;
                // Focus is moved to a placeholder, made focusable first because WPF does not focus
                // a non-focusable element. The answer therefore drops its focus styling.
                textNoItemFocused.Focus();
            }
        }

        #region Mouse Interactions

        /// <summary>
        /// Clicks over the question's info link image are left unhandled here. Any other click
        /// leaves control-click mode and then selects the question, unless a pending text entry
        /// blocks it.
        /// </summary>
        private void oQuestionControl_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            //thought about this - the question explorer actually causes the mouse up.  This way, we can select a question if just clicked
            //IMO this looks better:
            if (((QuestionControlWPF)sender).IsMouseOverInfoLinkImage() == false)
            {
                RevertControlClickMode();
                if (HandleSaveTextEntryWhenTryPerformAction((QuestionControlWPF)sender) == false)
                {
                    // Counts navigation clicks only when the selection actually proceeds.
                    m_numNavClicks++;
                    SelectQuestion((QuestionControlWPF)sender, true, QuestionSelectedScrollBehavior.BringIntoView);
                }
                // The event is marked handled and the grid answers are resized even when the
                // pending text entry stopped the selection.
                e.Handled = true;
                ReSizeAnswerControlsForGrid();
            }
        }

        /// <summary>
        /// Do not call unless you know what you're doing:
        /// </summary>
        private ZALDETIA.CommonLibrary.PerformanceData.TimedInfoOperation HandleProductSelectionSelected(ISelectedAnswerWPF sourceAnswer, string answerText, bool bClearAnswers)
        {
            // Stays InitialProductSelection unless a path below switches it: to
            // ProductSelectionSwitchOver when a first windowset completes, or to
            // ProductSelectionNextBelowQst when another question follows.
            var performanceOperation = ZALDETIA.CommonLibrary.PerformanceData.TimedInfoOperation.InitialProductSelection; // default value

            AnswerTag oAnswer = null;
            if (sourceAnswer != null)
                oAnswer = sourceAnswer.AnswerTag;

            // The guided-selection flag and the UserSelected method are set only in the main
            // configurator, and not for the mulling site selector question. The flag is only ever
            // set to true here.
            if (this.IsSubconfigurator == false)
            {
                if (SelectedQuestion.QuestionInfo.QuestionClass != QuestionClasses.MullingSiteSelector)
                {
                    if (Configuration.ConfiguratorAppConfig.EnableGuidedProductSelection == true && ParentForm.UsedGuidedProductSelection == false && ZALDETIA.ParadigmPlus.BusinessLogic.ItemBusinessLogic.IsSelectedAnswerGPS(oAnswer) == true)
                    {
                        ParentForm.UsedGuidedProductSelection = true;
                    }
                    this.TentativeInitialConfigurationMethod = InitialConfigurationMethods.UserSelected;
                }
            }

            // Both ProductSelectionSection and SelectedQuestion are dereferenced, so both must be
            // set before this method runs.
            int questionIndex = ProductSelectionSection.IndexOfQuestion(SelectedQuestion);
            bool IsStacking = false, UseSideBySideWorkflow = false;
            if (this.SubconfiguratorContextInformation != null)
            {
                IsStacking = this.SubconfiguratorContextInformation.IsStacking;
                UseSideBySideWorkflow = this.SubconfiguratorContextInformation.UseSideBySideWorkflow;
            }

            // Bundles the current state, the selected question, the chosen answer tag and the
            // typed text into one parameter object for the business logic.
            SelectProductSelectionAnswerParams oParams = new SelectProductSelectionAnswerParams(this.AddFormBusinessLogic, Configuration.AllDataAccess, true, Configuration.ConfiguratorAppConfig, CurrentConfiguratorState, CurrentProductTree, questionIndex, SelectedQuestion.QuestionInfo, IsStacking, BusinessLogicLayoutQuestions, NumericDisplayParameters, ProductSelectionIsForChangeWorkflow, ProductSelectionSection.QuestionSectionInformation, ProductSelectionWindowset, true, oAnswer, answerText, _selectedWindowset, this.WindowGroup.WebContext, this.WindowGroup);

            if (this.gridQuickCode.Visibility == Visibility.Visible)
            {
                oParams.QuickCodeList = GetQuickCodeItems();
            }


            oParams.MullingSitesForChangeWorkflow = this.MullingSitesForChangeWorkflow;
            if (this.SubconfiguratorContextInformation != null)
            {
                oParams.MullingSitesForAddWorkflow = this.SubconfiguratorContextInformation.MullingSites;
            }
            oParams.InUnitConfigurator = (this.SubconfiguratorContextInformation != null);
            oParams.SelectedWindowsetIndex = this._selectedWindowsetIndex;
            oParams.SideBySideMulling = UseSideBySideWorkflow;

            // Part data is supplied only when this is not a subconfigurator.
            if (this.SubconfiguratorContextInformation == null)
            {
                oParams.PartDataParams = new ZALDETIA.ParadigmPlus.BusinessLogic.ProductSelectionPartDataParams(m_lsAllPartTreeNodesByAdditionalDatabaseID, this.Configuration.CanAddParts, this.Configuration.PartsDA);
            }

            // in a TouchQuote context, we need to pass along the TakeOffData object, if any, to the
            // answer handling logic.
            if ((Configuration.TouchQuoteParameters != null)
                && (Configuration.TouchQuoteParameters.TakeOffData != null)
                && (Configuration.TouchQuoteParameters.TakeOffData.Count > 0))
            {
                oParams.TakeoffData = Configuration.TouchQuoteParameters.TakeOffData;
            }

            // for the assessment tool, if the selected brand is the same as the one the window
            // group originally came from, no Load will be performed, but it will be set up to
            // read from that alternate window group
            if (Context == ConfigurationSessionContexts.AssessmentTool)
            {
                oParams.AssessmentWindowGroup = this.AssessmentWindowGroup;
            }

            // Restricted windowsets only apply to first product selection.
            // last answer is responsible for setting window group restricted to windowsets
            oParams.RestrictToWindowsets = _restrictToWindowsetsForCurrentProductTree;

            // Clearing answers turns off restoring earlier answers and auto-advance.
            // ChangeWorkflowIsForClearAnswers is only set, never cleared, in this method, so it
            // stays true for later calls.
            if (bClearAnswers)
            {
                oParams.RestoreProductSelectionAnswers = false;
                oParams.AutoAdvance = false;

                ChangeWorkflowIsForClearAnswers = true;
            }

            oParams.UserConfigurationChanges = Configuration.UserConfigurationChanges; // add list of changes
            oParams.ChangeWorkflowIsForClearAnswers = ChangeWorkflowIsForClearAnswers;
            //ProductListSelections are used for a Product% equipment UserConfigurationChange
            oParams.ProductListSelections = Configuration.ProductListSelections;
            //UsingProductList is also used for a Product% equipment UserConfigurationChange
            oParams.UsingProductList = Configuration.UsingProductList;

            // Runs the answer selection as a user click; the returned values drive every step
            // below.
            SelectProductSelectionAnswerReturn oReturnParams = ItemBusinessLogic.SelectProductSelectionAnswer(oParams, AnsweredBy.UserClicked);

            // Answering a product-selection question while in DEC or Nomenclature state switches
            // to ChangeLine. Finishing is then disabled, all sections are removed, and the
            // secondary accept panel shows unless answers are being cleared.
            if (CurrentConfiguratorState == ParadigmPlus.BusinessLogic.CurrentConfiguratorState.DEC || CurrentConfiguratorState == ParadigmPlus.BusinessLogic.CurrentConfiguratorState.Nomenclature)
            {
                CurrentConfiguratorState = CurrentConfiguratorState.ChangeLine;
                //cannot finish
                butFinish.IsEnabled = false;
                butFinishAndCopy.IsEnabled = false;
                butFinishAndNew.IsEnabled = false;
                butFinishAndNext.IsEnabled = false;
                HideAnswersSection(true);
                gridSecondaryAcceptCancel.Visibility = bClearAnswers ? Visibility.Collapsed : Visibility.Visible;
                RemoveAllSections(true);
            }

            ProductSelectionWindowset = oReturnParams.ProductSelectionWindowset;
            // Rebuilds the section from the returned index; a null result means product selection
            // has no further question.
            QuestionControlWPF newQuestion = RebuildProductSelectionSection(ProductSelectionSection, oReturnParams.NewQuestionIndex);


            // With no next question and no windowset, nothing further is done beyond the quick
            // code update below.
            if (newQuestion == null)
            {
                if (ProductSelectionWindowset != null)
                {
                    if (CurrentConfiguratorState == CurrentConfiguratorState.ChangeLine)
                    {
                        //select the last question
                        SelectQuestion(ProductSelectionSection.GetQuestionByIndex(ProductSelectionSection.stackPanelQuestions.Children.Count - 1), false, QuestionSelectedScrollBehavior.BringIntoView);

                        PerformChangeWorkflow(oReturnParams.ApplyLineDefaults);
                    }
                    else if (CurrentConfiguratorState == CurrentConfiguratorState.EditForm)
                    {
                        HandleWindowsetSelectedForMulling(oReturnParams.ProductSelectionWindowset);

                        // Checked again because the mulling handler above can change
                        // CurrentConfiguratorState.
                        if (this.CurrentConfiguratorState == CurrentConfiguratorState.EditForm)
                        {
                            //the question index happens to be the number of questions now (because we've removed no questions and added
                            //a new one) (at least for normal windows and doors.  Skylights are now handed by BindEditForm
                            newQuestion = ProductSelectionSection.GetQuestionControls().LastOrDefault();
                            SelectQuestion(newQuestion, true, QuestionSelectedScrollBehavior.BringIntoView);
                        }
                    }
                    else if (CurrentConfiguratorState == CurrentConfiguratorState.ProductSelection) //start
                    {
                        // Starting a new item: the windowset is added to the window group, and the
                        // output group replaces the current one only when a nomenclature group was
                        // returned.
                        bool IsNomenclatureWindowGroupReturned = false;
                        AWindowGroup OutputWindowGroup = this.WindowGroup;

                        AddFormBusinessLogic.RunLogicForWindowSetAdd(out IsNomenclatureWindowGroupReturned, ref OutputWindowGroup, ProductSelectionWindowset, EUnitType.Window, null, Guid.Empty, m_oOriginalEditWindowGroup);

                        if (IsNomenclatureWindowGroupReturned == true)
                        {
                            this.SetWindowGroup(OutputWindowGroup, false);
                        }

                        AddFormBusinessLogic.PerformMullValidation(this.WindowGroup, ProductSelectionWindowset);

                        SetCurrentConfigurationBrandID(OutputWindowGroup.DataAccess.CurrentBrandID);

                        // if we're in IntelliPaint, give the old style take-off dialog a chance to
                        // override the product selection that was just done by the new style take-off
                        // dialog.
                        if ((Configuration.TouchQuoteParameters != null) && (Configuration.TouchQuoteParameters.TakeOffData != null))
                        {
                            FromTakeoffAfterProductSelectionParameters takeoffParams = new FromTakeoffAfterProductSelectionParameters();
                            takeoffParams.WindowGroup = OutputWindowGroup;
                            takeoffParams.TakeoffData = Configuration.TouchQuoteParameters.TakeOffData;
                            // Take-off overrides target the first windowset only, and TakeOffData
                            // is nulled afterwards so later windowsets skip this step.
                            takeoffParams.WindowSetIndex = 0;
                            ((AVSALibrary)Configuration.MainDataAccess.GetLibrary()).FromTakeoffAfterProductSelection(takeoffParams);

                            // No other windowsets besides the initial one should get this takeoff
                            // behavior, so set it to null now
                            Configuration.TouchQuoteParameters.TakeOffData = null;
                        }


                        // The brand of the resulting window group decides whether the control
                        // enters nomenclature mode or DEC mode.
                        if (ConfigurationSessionHelper.IsNomenclatureBrand(Configuration, CurrentConfigurationBrandID))
                        {
                            this.SetInNomenclatureMode(true, false);
                        }
                        else
                        {
                            SetInDECMode(true, null, true, false, false, oReturnParams.ApplyLineDefaults, null);
                        }

                        performanceOperation = ZALDETIA.CommonLibrary.PerformanceData.TimedInfoOperation.ProductSelectionSwitchOver;
                    }
                }
            }
            else
            {
                //update the GUI
                SelectQuestion(newQuestion, true, QuestionSelectedScrollBehavior.BringIntoView);

                performanceOperation = ZALDETIA.CommonLibrary.PerformanceData.TimedInfoOperation.ProductSelectionNextBelowQst;
            }

            // The change message says questions are copied only in the change workflow when the
            // new question's brand equals the current brand; otherwise it warns they are lost.
            if (this.CurrentConfiguratorState == CurrentConfiguratorState.ChangeLine && ChangeWorkflowIsForClearAnswers == false && newQuestion != null)
            {
                tbSecondaryAcceptMessage.Text = (ProductSelectionIsForChangeWorkflow && this.CurrentConfigurationBrandID == newQuestion.QuestionInfo.BrandID) ? DecGraphicResources.Strings.ChangeMessageCopyQuestions : DecGraphicResources.Strings.ChangeMessageLoseQuestions;
            }

            //Determine from selected QuestionInfo answer if the TreeNode navigation Answer group should be displayed 
            if (SelectedQuestion != null && SelectedQuestion.QuestionInfo.TreeNode != null)
            {
                if (SelectedQuestion.QuestionInfo.TreeNode.NodeType == TreeNodeType.Model || SelectedQuestion.QuestionInfo.TreeNode.NodeType == TreeNodeType.CategoryBrand)
                {
                    if (QuickCodeUILogic != null && this.CurrentConfiguratorState == ParadigmPlus.BusinessLogic.CurrentConfiguratorState.ProductSelection && _nomenclatureWindowGroup == null)
                    {
                        ZALDETIA.ParadigmPlus.Data.TreeNodeList theList;
                        // An existing TreeNodeList is reused as is; any other answer collection is
                        // wrapped in a new TreeNodeList.
                        if(SelectedQuestion.QuestionInfo.TreeNodeAnswers is ZALDETIA.ParadigmPlus.Data.TreeNodeList) { 
                                theList = SelectedQuestion.QuestionInfo.TreeNodeAnswers as ZALDETIA.ParadigmPlus.Data.TreeNodeList;
                        }
                          else { 
                                theList = new ZALDETIA.ParadigmPlus.Data.TreeNodeList(SelectedQuestion.QuestionInfo.TreeNodeAnswers);
                        }
                        gridQuickCode.Visibility = QuickCodeUILogic.LoadQuickCodes(theList, SelectedQuestion.QuestionInfo.BrandID) ? Visibility.Visible : Visibility.Collapsed;
                    }
                }
            }

            return performanceOperation;
        }

        /// <summary>
        /// Shorthand for the full SelectAnswer overload with its boolean flag set to false.
        /// </summary>
        private void SelectAnswer(ISelectedAnswerWPF oSource, AnsweredBy answeredBy)
        {
            SelectAnswer(oSource, false, answeredBy);
        }

        #endregion

    }
}
