// Missing piece of part 016 (the WPF configurator controls): the UXConfiguratorControl workflow methods its
// first-commit pieces call (question selection, refresh of the questions and drawing, DEC mode, quick codes).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public partial class UXConfiguratorControl
    {
        /// <summary>Makes the question the selected one, scrolls it into view and shows its answers.</summary>
        private void SelectQuestion(QuestionControlWPF question, bool showAnswers, QuestionSelectedScrollBehavior scrollBehavior)
        {
            // Un-bolds the previous question first, so only the newly selected question is shown
            // in bold.
            if (SelectedQuestion != null)
            {
                SelectedQuestion.FontWeight = FontWeights.Normal;
            }
            SelectedQuestion = question;
            // A null question clears the answer area through ResetUI and leaves SelectedQuestion
            // null.
            if (question == null)
            {
                ResetUI();
                return;
            }
            question.FontWeight = FontWeights.Bold;
            // Walks up through every enclosing section and expands each one, so a question in a
            // collapsed nested section is visible before it is scrolled to.
            for (QuestionHeaderControlWPF section = question.ParentSection; section != null; section = section.ParentSection)
            {
                section.IsActuallyExpanded = true;
            }
            // Any other scroll behaviour takes the centred branch. For a question 20 high and 300
            // wide, the rectangle starts at y -80 with a height of 180, so it reaches 80 above the
            // question's top and 80 below its bottom.
            if (scrollBehavior == QuestionSelectedScrollBehavior.BringIntoView)
            {
                question.BringIntoView();
            }
            else
            {
                // Centred: the area around the question half a view above and below is brought into view.
                question.BringIntoView(new Rect(0, -question.ActualHeight * 4, question.ActualWidth, question.ActualHeight * 9));
            }
            // With showAnswers false, the answer panel is left as it was.
            if (showAnswers)
            {
                ShowAnswersForSelectedQuestion();
            }
        }

        private void ShowAnswersForSelectedQuestion()
        {
            // Runs before the new answer controls are built and added to wrapPanelItems.
            // SelectQuestion only calls this method after checking that SelectedQuestion is not
            // null.
            ResetUI();
            List<BaseAnswerControlWPF> answers = new List<BaseAnswerControlWPF>();
            BaseAnswerControlWPF selectedAnswer = null;
            // Questions in the product selection section get tree nodes, windowsets and quick
            // codes as answers. Every other question gets the answers the business logic produces
            // for its QuestionInfo.
            if (ProductSelectionSection != null && SelectedQuestion.ParentSection == ProductSelectionSection)
            {
                AddTreeNodesWindowSetsQuickCodes(SelectedQuestion, ref selectedAnswer, answers);
            }
            else
            {
                AnswerTag selectedTag;
                bool selectedIsBlank = false;
                // selectedTag comes back as the answer currently chosen for the question and is
                // compared by reference below.
                foreach (AnswerTag tag in BusinessLogicQandA.GetAnswersForQuestion(SelectedQuestion.QuestionInfo, out selectedTag, ref selectedIsBlank, false,
                    NumericDisplayParameters, WindowGroup, false, Configuration.AllDataAccess))
                {
                    AnswerControlWPF answer = CreateAnswerControl(SelectedQuestion, tag.CanDisplayHover);
                    answer.AnswerTag = tag;
                    // Only the answer whose tag is selectedTag is marked. If none matches,
                    // selectedAnswer stays null and nothing is scrolled to.
                    if (tag == selectedTag)
                    {
                        answer.Selected = true;
                        selectedAnswer = answer;
                    }
                    answers.Add(answer);
                }
            }
            // The mouse handlers are attached in both branches, so product selection answers get
            // the same press and release handling.
            foreach (BaseAnswerControlWPF answer in answers)
            {
                answer.PreviewMouseLeftButtonDown += AnswerControlContainer_MouseDown;
                answer.PreviewMouseLeftButtonUp += AnswerControlContainer_MouseUp;
                wrapPanelItems.Children.Add(answer);
            }
            if (selectedAnswer != null)
            {
                selectedAnswer.BringIntoView();
            }
            // the answers' pictures are loaded off the UI thread (m_oBackgroundWorker_DoWork); a new set cancels the last one
            m_oBackgroundWorker?.CancelAsync();
            // Each answer set gets a new worker that supports cancellation, so the previous worker
            // can be cancelled when the next set starts.
            m_oBackgroundWorker = new System.ComponentModel.BackgroundWorker { WorkerSupportsCancellation = true };
            m_oBackgroundWorker.DoWork += m_oBackgroundWorker_DoWork;
            // The argument array holds the answer list, the set number and the UI thread's
            // cultures, so the worker gets the UI thread's culture settings. The pre-increment
            // means the first set sent is number 1.
            m_oBackgroundWorker.RunWorkerAsync(new object[] { answers, ++m_iBackgroundSetNumber, new ThreadCultureParameters
                { ThreadCulture = System.Threading.Thread.CurrentThread.CurrentCulture, ThreadUICulture = System.Threading.Thread.CurrentThread.CurrentUICulture } });
        }

        /// <summary>Selects the question again after a refresh (the first question to stop at when it is gone).</summary>
        private void SelectAppropriateQuestion(QuestionInfoForReselection questionInfo, bool showAnswers, string warrantyType, QuestionSelectedScrollBehavior scrollBehavior)
        {
            // Searches the questions of every section in accordion order, and the first question
            // matching the saved information wins.
            QuestionControlWPF question = stackPanelAccordion.Children.OfType<QuestionHeaderControlWPF>()
                .SelectMany(section => section.GetQuestionControls(true))
                .FirstOrDefault(q => questionInfo.Matches(q.QuestionInfo));
            // When the question is gone, the first auto-advance question is used instead. If that
            // is null too, SelectQuestion clears the answers.
            if (question == null)
            {
                bool isVeryFirstQuestion;
                question = GetFirstAutoAdvanceQuestion(out isVeryFirstQuestion);
            }
            SelectQuestion(question, showAnswers, scrollBehavior);
        }

        /// <summary>
        /// Works the window group out again (sizes, grilles, limitations), rebuilds the DEC-mode questions, redraws the
        /// unit and selects a question again (unless the caller selects one itself).
        /// </summary>
        private void UpdateTheWorld(bool forceRequestions = false, bool keepSelectedQuestion = false, List<Guid> imageItemsToSelect = null,
            bool firstTimeForConfiguration = false, bool answerChanged = true, string warrantyType = null, LimitationList failureMessages = null,
            bool returnToWindowset = false)
        {
            // Without a window group, nothing is recalculated, redrawn or reselected.
            if (WindowGroup == null)
            {
                return;
            }
            // The window group is recalculated before any sections are rebuilt, so the rebuilt
            // questions and the drawing reflect the recalculated unit.
            BusinessLogicQandA.RunUpdateTheWorld(WindowGroup, false, false, false, true);
            // The selected question is captured before the sections are replaced.
            // returnToWindowset overrides keepSelectedQuestion: with both true, reselect is null
            // and the first auto-advance question is selected.
            QuestionInfoForReselection reselect = keepSelectedQuestion && !returnToWindowset ? new QuestionInfoForReselection(SelectedQuestion) : null;
            // In product selection state, no sections are rebuilt here; only the drawing and the
            // selection steps below run.
            if (CurrentConfiguratorState == CurrentConfiguratorState.DEC)
            {
                RebuildDECSections();
            }
            else if (CurrentConfiguratorState == CurrentConfiguratorState.NomenclatureMode)
            {
                // the nomenclature brand's questions replace the sections; their product matches are searched and priced
                RemoveAllSections(true);
                // The nomenclature window group is stored in the field first, because both the
                // section creation and the pricing run below work from it.
                _nomenclatureWindowGroup = GetNomenclatureWindowGroup();
                CreateNomenclatureSection();
                StartProductMatchPricing(_nomenclatureWindowGroup);
            }
            // The drawing is redrawn in every state, after the sections have been rebuilt.
            ctrlDrawingContainer.UpdateDrawing(WindowGroup, Context, SubconfiguratorContextInformation, CurrentConfiguratorState);
            if (imageItemsToSelect != null)
            {
                SetActiveImageItems(imageItemsToSelect, false);
            }
            // Each failure message is shown on its own line of the secondary accept message.
            if (failureMessages != null && failureMessages.Count > 0)
            {
                tbSecondaryAcceptMessage.Text = string.Join(Environment.NewLine, failureMessages.Select(l => l.Message));
            }
            // With this flag set, the refresh stops after redrawing and question selection is left
            // to the caller.
            if (SkipQuestionSelectionOnRefresh)
            {
                return;
            }
            if (reselect != null)
            {
                SelectAppropriateQuestion(reselect, true, warrantyType, QuestionSelectedScrollBehavior.ScrollToMiddleIfInBottomHalf);
            }
            else
            {
                bool isVeryFirstQuestion;
                // Without a question to keep, the first auto-advance question is selected and
                // centred.
                SelectQuestion(GetFirstAutoAdvanceQuestion(out isVeryFirstQuestion), true, QuestionSelectedScrollBehavior.ScrollToMiddle);
            }
        }

        /// <summary>Replaces the DEC-mode sections with the questions of the current selection.</summary>
        private void RebuildDECSections()
        {
            // The cache is created once and then reused by every rebuild, because it is passed
            // into each question generation.
            if (WindowSetDimensionCache == null)
            {
                WindowSetDimensionCache = new Dictionary<Guid, Dictionary<Guid, Guid>>();
            }
            // A non-empty drawing selection makes the questions cover the selected items. A null
            // or empty selection passes false for the selection flag.
            List<Guid> drawingSelection = SelectedWindowIDs;
            BusinessLogicQandA.DetermineSelectedObjects(drawingSelection != null && drawingSelection.Count > 0, WindowGroup, drawingSelection,
                out List<Guid> windowIDs, out List<Guid> windowSetIDs, out WindowList windows, out List<Guid> verticalMullIDs, out MullList verticalMulls,
                out List<Guid> horizontalMullIDs, out MullList horizontalMulls);
            GenerateDecModeQandAParams parameters = new GenerateDecModeQandAParams(windowIDs, windows, WindowGroup, null, null, new Dictionary<int, Guid>(),
                drawingSelection != null && drawingSelection.Count > 0, windowSetIDs, new Dictionary<Guid, Dictionary<int, Guid>>(), NumericDisplayParameters,
                WindowSetDimensionCache, ForceDiffersBreakoutsForQuestions, null, null, verticalMulls, horizontalMulls, new Dictionary<int, Guid>(),
                new Dictionary<int, Guid>(), GetWrappingIndexForCurrentQuestion(), new Dictionary<Guid, Dictionary<Guid, Guid>>(),
                new Dictionary<Guid, Dictionary<Guid, Guid>>(), Configuration.User, false, false, false, true, false);
            parameters.AssessmentWindowGroup = AssessmentWindowGroup;
            RemoveAllSections(false);
            // DEC sections are inserted right after the product selection section, or at the top
            // when there is none. For example, with product selection at index 2, the first DEC
            // section goes in at 3.
            int index = ProductSelectionSection == null ? 0 : stackPanelAccordion.Children.IndexOf(ProductSelectionSection) + 1;
            foreach (QuestionSectionInformation sectionInformation in BusinessLogicQandA.GenerateDECModeQandA(parameters))
            {
                // The index is incremented for each section, so the sections keep the order in
                // which GenerateDECModeQandA returns them.
                QuestionHeaderControlWPF section = CreateQuestionHeaderControlFromSectionInfo(index++, sectionInformation);
                // The first section holding a question with a dimension becomes DimensionsSection.
                // A DimensionsSection that is already set is kept.
                if (DimensionsSection == null && sectionInformation.EnumerateQuestions().Any(q => q.Dimension != null))
                {
                    DimensionsSection = section;
                }
            }
        }

        /// <summary>
        /// Switches to DEC mode: the unit's questions and drawing replace product selection. The line's changes are
        /// recorded from here on.
        /// </summary>
        private void SetInDECMode(bool firstTimeForConfiguration, List<Guid> imageItemsToSelect = null, bool skipUpdateTheWorld = false,
            bool keepSelectedQuestion = false, bool forceRequestions = false, bool? applyLineDefaults = null, LimitationList failureMessages = null)
        {
            // The state is set before UpdateTheWorld runs, so the refresh rebuilds the DEC
            // sections.
            CurrentConfiguratorState = CurrentConfiguratorState.DEC;
            gridQuickCode.Visibility = Visibility.Collapsed;
            HideAnswersSection(false);
            // The four finish buttons are enabled only when the configuration is not read-only.
            butFinish.IsEnabled = !Configuration.ReadOnly;
            butFinishAndCopy.IsEnabled = !Configuration.ReadOnly;
            butFinishAndNew.IsEnabled = !Configuration.ReadOnly;
            butFinishAndNext.IsEnabled = !Configuration.ReadOnly;
            // Change tracking resumes only when the configuration carries a change list.
            if (Configuration.UserConfigurationChanges != null)
            {
                Configuration.UserConfigurationChanges.ResumeTracking(UserConfigurationChangeWorkflows.DECMode);
            }
            ShowDrawingSection();
            UpdateCloseButtonText();
            ShowOrHideAdditionalButton();
            // skipUpdateTheWorld lets a caller do the refresh itself after switching modes.
            if (!skipUpdateTheWorld)
            {
                UpdateTheWorld(forceRequestions, keepSelectedQuestion, imageItemsToSelect, firstTimeForConfiguration, true, null, failureMessages);
            }
        }

        /// <summary>
        /// Calls the two-argument overload with false as the second argument.
        /// </summary>
        private void SetInNomenclatureMode(bool firstTimeForConfiguration)
        {
            SetInNomenclatureMode(firstTimeForConfiguration, false);
        }

        private void RedrawDefaultRenderControl(object sender, EventArgs e)
        {
            ctrlDrawingContainer.UpdateDrawing(WindowGroup, Context, SubconfiguratorContextInformation, CurrentConfiguratorState);
        }

        /// <summary>The drawing shows the current unit (the product photos are the unit's drawing once it is shown).</summary>
        private void UpdateProductPhotos()
        {
            // Redraws only after the drawing container is initialized and a window group exists.
            if (ctrlDrawingContainer.DrawingContainerInitialized && WindowGroup != null)
            {
                RedrawDefaultRenderControl(this, EventArgs.Empty);
            }
        }

        /// <summary>Applies a quick code picked in the product tree and goes on to DEC mode with its unit.</summary>
        private void PerformQuickCode(QuickCode quickCode)
        {
            // A local copy of the window group is passed by ref. WindowGroup itself is replaced
            // only on success, through SetWindowGroup.
            AWindowGroup windowGroup = WindowGroup;
            bool isChangingUnit;
            PerformQuickCodeResult result = AddFormBusinessLogic.PerformQuickCode(quickCode, ref windowGroup, out isChangingUnit);
            // A ChoosingLayout result applies the layout questions first. A null windowset from
            // them turns the result into Cancel.
            if (result == PerformQuickCodeResult.ChoosingLayout)
            {
                StandardList windowTypes;
                AWindowset windowset = AddFormBusinessLogic.ApplyLayoutQuestionsForNormalQuickCode(quickCode, out windowTypes);
                if (windowset == null)
                {
                    result = PerformQuickCodeResult.Cancel;
                }
                else
                {
                    bool answersChanged;
                    AddFormBusinessLogic.ApplyQuickCode(quickCode, ref windowGroup, windowset, out answersChanged);
                    result = PerformQuickCodeResult.Success;
                }
            }
            // Any result other than Success shows the invalid-code warning and leaves the window
            // group and mode unchanged.
            if (result != PerformQuickCodeResult.Success)
            {
                MessageBox.Show(UIResourcesAccess.InvalidCode(), UIResourcesAccess.QuickCode(), MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            // The group and brand are set before DEC mode, so its refresh runs on the new unit.
            // The quick code's type decides applyLineDefaults: true only for Normal quick codes.
            SetWindowGroup(windowGroup, false);
            SetCurrentConfigurationBrandID(quickCode.BrandID);
            SetInDECMode(true, null, false, false, false, quickCode.QuickCodeType == QuickCodeTypes.Normal, null);
        }

        /// <summary>Configures the line as the chosen favourite (an invalid favourite is reported and changes nothing).</summary>
        private void ConvertMyFavoriteToWindowGroup(Favorite favorite)
        {
            AWindowGroup windowGroup = WindowGroup;
            string pkUpdateMessage = string.Empty;
            // A true result means the favourite is not valid for the current quote: the warning is
            // shown and nothing else changes.
            if (AddFormBusinessLogic.ConvertMyFavoriteToWindowGroup(favorite, ref windowGroup, ref pkUpdateMessage, Configuration.Token))
            {
                MessageBox.Show(DecGraphicResources.Strings.ThisFavoriteIsNotValidForTheCurrentQuote, ParentForm == null ? string.Empty : ParentForm.Title,
                    MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }
            SetWindowGroup(windowGroup, false);
            SetCurrentConfigurationBrandID(favorite.BrandID);
            SetInDECMode(true);
        }

        /// <summary>The product of the selected unit was changed in product selection: the new unit takes its place and DEC mode goes on.</summary>
        private void PerformChangeWorkflow(bool? applyLineDefaults)
        {
            // When the stacking change logic returns false, the method stops and both
            // change-workflow flags stay set.
            if (!PerformChangeLogicForStandardStackingCase())
            {
                return;
            }
            ProductSelectionIsForChangeWorkflow = false;
            ChangeWorkflowIsForClearAnswers = false;
            // DEC mode opens with the windows and mulls of the product selection windowset as the
            // image items to select.
            SetInDECMode(false, BusinessLogicDEC.GetWindowsAndMullIDsForWindowset(ProductSelectionWindowset), false, false, false, applyLineDefaults, null);
        }

        /// <summary>Opens a unit configurator for one unit of this one (mulling, stacking) and refreshes this one when it closes.</summary>
        private void DisplayUnitConfigurator(ConfigurationSessionContexts context, SubconfiguratorContextInformation subconfiguratorContext)
        {
            // The sub-configurator gets this configurator's window group, data access, business
            // logic and styles, and starts in product selection.
            UXConfiguratorControl subconfigurator = new UXConfiguratorControl
            {
                Configuration = Configuration,
                Context = context,
                SubconfiguratorContextInformation = subconfiguratorContext,
                WindowGroup = WindowGroup,
                AddFormBusinessLogic = AddFormBusinessLogic,
                ItemBusinessLogic = ItemBusinessLogic,
                NumericDisplayParameters = NumericDisplayParameters,
                CurrentStyles = CurrentStyles,
                CurrentConfiguratorState = CurrentConfiguratorState.ProductSelection
            };
            // The dialog is owned by the window hosting this control and takes over its title.
            ConfiguratorWindow window = new ConfiguratorWindow { Content = subconfigurator, Owner = System.Windows.Window.GetWindow(this), Title = ParentForm == null ? null : ParentForm.Title };
            subconfigurator.ParentForm = window;
            // ShowDialog blocks until the sub-configurator's window closes.
            window.ShowDialog();
            // returnToWindowset true means the refresh selects the first auto-advance question
            // instead of the old one.
            UpdateTheWorld(returnToWindowset: true);
        }
    }
}
