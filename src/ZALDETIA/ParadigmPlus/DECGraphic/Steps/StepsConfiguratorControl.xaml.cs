/*
 * Rebuilds the question-and-answer display of a steps-style configurator from the current window
 * group and unit selection. RefreshAllQuestions drives the rebuild: it works out which windows,
 * mulls and windowset are selected, rebuilds the product selection section, generates Q&A through
 * BusinessLogicQandA and turns it into steps. It then diffs Q&A snapshots against the previous
 * refresh to raise conflict notifications and rebuilds the question controls for the current step.
 * The helpers share the instance fields holding the display lists, the current step ID, the
 * product selection section and the message lists, so they depend on RefreshAllQuestions having
 * filled those fields first.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Collections;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions;
using ZALDETIA.SeldaVex.DECGraphic.Steps.Questions;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CustomUIFramework;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using static ZALDETIA.ParadigmPlus.DECGraphic.Wrap.WrapConfiguratorControlStaticHelper;
using static ZALDETIA.ParadigmPlus.BusinessLogic.BusinessLogicQandA;
using MullList = System.Collections.Generic.List<ZALDETIA.ParadigmPlus.Mull>;
using WindowList = System.Collections.Generic.List<ZALDETIA.ParadigmPlus.Window>;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>
    /// Interaction logic for StepsConfiguratorControl.xaml
    /// </summary>
    public partial class StepsConfiguratorControl : UserControl, IDisposable
    {
        #region Private Functions

        /// <summary>
        /// If the helper says the only answer should be selected on load, the first multichoice
        /// control inside the last question wrapper is told to select its answer when it is the
        /// only one available. Only the last wrapper is checked, and nothing happens when there are
        /// no wrappers or that wrapper holds no multichoice control.
        /// </summary>
        private void RunPostInitializationWorkflow()
        {
            StepsQuestionWrapper lastQuestionWrapper = EnumerateQuestionWrappers().LastOrDefault();
            if (lastQuestionWrapper != null &&
                ConfigurationSessionHelper.ShouldSelectOnlyAnswerOnLoad(lastQuestionWrapper.CurrentQuestion, CurrentConfiguratorState, _restrictToWindowsetsForCurrentProductTree) &&
                lastQuestionWrapper.GetChildControls().Where(uie => uie is StepsQuestionMultichoiceControl).FirstOrDefault() is StepsQuestionMultichoiceControl qmControl)
                qmControl.SelectAnswerIfOnlyAvailable();
        }

        /// <summary>
        /// Checked collapses the pricing control, which also frees its layout space, and unchecked
        /// makes it visible again; both events share this handler.
        /// </summary>
        private void checkBoxHidePricing_CheckedOrUnchecked(object sender, RoutedEventArgs e)
        {
            stepsPricingControl.Visibility = checkBoxHidePricing.IsChecked.Value ? Visibility.Collapsed : Visibility.Visible;
        }

        /// <summary>
        /// Clears _computedSizeInformation before handing the merged resource dictionaries to the
        /// drawing container. That is the size cache passed into each differs multichoice control
        /// built in RefreshQuestionsForStep.
        /// </summary>
        private void ApplyStyles(bool FromConstructor)
        {
            _computedSizeInformation.Clear();
            ctrlDrawingContainer.SetStylesFromSteps(Resources.MergedDictionaries);
        }

        /// <summary>
        /// Full refresh: resolves the selection, regenerates Q&amp;A and steps, runs conflict
        /// detection, rebuilds the limitation list and the controls for the current step, then sets
        /// the drawing cursor. The loop normally runs once. It restarts only when newly-mulled mode
        /// finds nothing to show, after switching to the common display.
        /// </summary>
        private void RefreshAllQuestions(bool skipConflictNotifications)
        {
            // A nonzero tentative method is committed to CompletedInitialConfigurationMethod on
            // every refresh. Guided is upgraded to GuidedWithNodeID only once a nonzero leaf node
            // ID is found, so a Guided session keeps retrying the lookup until one exists.
            if (TentativeInitialConfigurationMethod != 0)
            {
                //In the case the initial method is guided, makes sure that the node id is loaded before marking it as fully loaded

                if (TentativeInitialConfigurationMethod == InitialConfigurationMethods.Guided)
                {
                    // This node ID is also passed to MakeFullProductTree and to
                    // RefreshProductSelectionSection further down, so it must be set before the
                    // product tree is built.
                    m_iSelectedGuidedProductSelectionNodeID = GetCurrentGuidedProductSelectionLeafNodeID();
                    if (m_iSelectedGuidedProductSelectionNodeID != 0)
                    {
                        TentativeInitialConfigurationMethod = InitialConfigurationMethods.GuidedWithNodeID;
                    }
                }

                CompletedInitialConfigurationMethod = TentativeInitialConfigurationMethod;
            }

            bool questionsGenerated;
            List<QuestionSectionInformation> questionSectionInformationListForPreMullUnits = null;

            // Each pass starts from scratch: it removes stale conflict messages, prunes the
            // selection and regenerates all Q&A. A continue restarts this whole sequence, not just
            // the step generation.
            while (true)
            {
                // Conflict messages from the last refresh also sit in AllMessages, so they are
                // removed there before the list is cleared; otherwise they would pile up, because
                // new ones are inserted into both lists further down.
                foreach (var unit in ConflictNotificationMessages)
                {
                    AllMessages.Remove(unit);
                }
                ConflictNotificationMessages.Clear();

                // If the MULL action "deleted" any selected Units, remove them from the selection
                if (DisplayingQandAForSelectedUnits())
                {
                    // The copy of the selection has every selectable unit ID removed, leaving only
                    // IDs that no longer exist. With selection {A, B} and selectable units {A, C},
                    // B is left and removed from CurrentSelectedUnits.
                    var nonexistentUnitsInSelection = new List<Guid>(CurrentSelectedUnits);
                    foreach (var iterWindow in SelectableUnits)
                    {
                        nonexistentUnitsInSelection.Remove(iterWindow.ID);
                    }
                    if (nonexistentUnitsInSelection.Count > 0)
                    {
                        foreach (var nonexistentUnit in nonexistentUnitsInSelection)
                        {
                            CurrentSelectedUnits.Remove(nonexistentUnit);
                        }
                        SwitchToDisplayQandAForCommonOverAllUnitsIfThereAreNoSelectedUnitsRemaining();
                    }
                }

                RefreshSelectedUnitsControls();
                SetActionButtonsEnabledAndVisibilityAndTooltip();

                #region Refresh Question and Answers

                // The "common" lists reflect the current display mode and the units picked in the
                // drawing. Their window and mull IDs are stored because RefreshQuestionsForStep
                // uses them to map questions to drawing units.
                BusinessLogicQandA.DetermineSelectedObjects(DisplayingQandAForSelectedUnits(), this.WindowGroup, GetCurrentlySelectedUnitsInDrawing(), out List<Guid> selectedWindowIDsCommon, out List<Guid> selectedWindowSetIDsCommon, out WindowList selectedWindowsCommon, out List<Guid> verticalMullIDsCommon, out MullList verticalMullsCommon, out List<Guid> horizontalMullIDsCommon, out MullList horizontalMullsCommon);
                SelectedWindowIDs = selectedWindowIDsCommon;
                SelectedVerticalMullIDs = verticalMullIDsCommon;
                SelectedHorizontalMullIDs = horizontalMullIDsCommon;

                List<Guid> QandAGenerationWindowIDs;
                WindowList QandAGenerationWindows;
                MullList QandAGenerationVerticalMulls;
                MullList QandAGenerationHorizontalMulls;
                List<Guid> QandAGenerationVerticalMullIDs;
                List<Guid> QandAGenerationHorizontalMullIDs;
                List<Guid> QandAGenerationWindowSetIDs;

                // In selected-units mode the generation lists are resolved again without a
                // selection (false, null), giving the whole-group view used for the pre-mull Q&A.
                // In common mode they are simply the same lists as above.
                if (DisplayingQandAForSelectedUnits())
                {
                    BusinessLogicQandA.DetermineSelectedObjects(false, this.WindowGroup, null, out QandAGenerationWindowIDs, out QandAGenerationWindowSetIDs, out QandAGenerationWindows, out QandAGenerationVerticalMullIDs, out QandAGenerationVerticalMulls, out QandAGenerationHorizontalMullIDs, out QandAGenerationHorizontalMulls);
                }
                else
                {
                    QandAGenerationWindowIDs = selectedWindowIDsCommon;
                    QandAGenerationWindowSetIDs = selectedWindowSetIDsCommon;
                    QandAGenerationVerticalMullIDs = verticalMullIDsCommon;
                    QandAGenerationHorizontalMullIDs = horizontalMullIDsCommon;
                    QandAGenerationWindows = selectedWindowsCommon;
                    QandAGenerationVerticalMulls = verticalMullsCommon;
                    QandAGenerationHorizontalMulls = horizontalMullsCommon;
                }

                List<Guid> selectedWindowSetIDsNewlyMulled = null;
                List<Guid> windowIDsNewlyMulledAndUnmodified = null;
                List<Guid> verticalMullIDsNewlyMulledAndUnmodified = null;
                List<Guid> horizontalMullIDsNewlyMulledAndUnmodified = null;
                WindowList selectedWindowsNewlyMulled = null;
                MullList selectedVerticalMullsNewlyMulled = null;
                MullList selectedHorizontalMullsNewlyMulled = null;

                // Collects the window and mull IDs of the generation lists that are not in
                // NewlyMulledUnits and resolves them as a selection. With windows {W1, W2},
                // vertical mulls {M1} and NewlyMulledUnits {W2}, the selection passed on is {W1,
                // M1}.
                if (DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits)
                {
                    List<Guid> windowSelectionToUseForNewlyMulledAndUnmodifiedUnits = new List<Guid>();
                    foreach (Guid windowID in QandAGenerationWindowIDs)
                    {
                        if (!NewlyMulledUnits.Contains(windowID))
                        {
                            windowSelectionToUseForNewlyMulledAndUnmodifiedUnits.Add(windowID);
                        }
                    }
                    foreach (Guid verticalMullID in QandAGenerationVerticalMullIDs)
                    {
                        if (!NewlyMulledUnits.Contains(verticalMullID))
                        {
                            windowSelectionToUseForNewlyMulledAndUnmodifiedUnits.Add(verticalMullID);
                        }
                    }
                    foreach (Guid horizontalMullID in QandAGenerationHorizontalMullIDs)
                    {
                        if (!NewlyMulledUnits.Contains(horizontalMullID))
                        {
                            windowSelectionToUseForNewlyMulledAndUnmodifiedUnits.Add(horizontalMullID);
                        }
                    }

                    BusinessLogicQandA.DetermineSelectedObjects(true, WindowGroup, windowSelectionToUseForNewlyMulledAndUnmodifiedUnits, out windowIDsNewlyMulledAndUnmodified, out selectedWindowSetIDsNewlyMulled, out selectedWindowsNewlyMulled, out verticalMullIDsNewlyMulledAndUnmodified, out selectedVerticalMullsNewlyMulled, out horizontalMullIDsNewlyMulledAndUnmodified, out selectedHorizontalMullsNewlyMulled);
                }

                RefreshSelectedUnitsDisplayNamesAndToolTips();

                // Fills _selectedWindowset and _selectedWindowsetIndex. The selection is
                // restricted to SelectedWindowIDs whenever the display is not the common one. The
                // result decides whether a product tree is built.
                bool selectedWindowsetDetermined = BusinessLogicDEC.DetermineSelectedWindowset(this.WindowGroup, !DisplayingQandAForCommonOverAllUnits(), SelectedWindowIDs, out _selectedWindowset, out _selectedWindowsetIndex);

                // The product selection section is reset on every pass and only rebuilt when a
                // windowset is determined. The mulling site list is reused and emptied rather than
                // replaced once it exists.
                _productSelectionSection = null;
                if (_mullingSitesForChangeWorkflow == null)
                {
                    _mullingSitesForChangeWorkflow = new MullingSiteList();
                }
                else
                {
                    _mullingSitesForChangeWorkflow.Clear();
                }
                _sideBySideParams = null;

                // Permit or restrict the 'create change request' workflow for the current windowset
                BusinessLogicQandA.DetermineIfChangeWorkflowPermitted(this.WindowGroup, _selectedWindowset, IsSubconfigurator, DisplayingQandAForSelectedUnits(), out bool changeWorkflowPermitted, out _);
                _productSelectionIsForChangeWorkflow = changeWorkflowPermitted;
                ChangeWorkflowProductTree = null;
                if (selectedWindowsetDetermined)
                {
                    // The product tree and its restriction map are updated through ref parameters.
                    // RefreshProductSelectionSection is then asked for a new section, which is
                    // stored in _productSelectionSection.
                    ConfigurationSessionHelper.MakeFullProductTree(_configInfo, ItemBusinessLogic, Context, m_iSelectedGuidedProductSelectionNodeID, ref FullProductTree, ref _restrictToWindowsetsForFullProductTree, ref _previousQuoteAssociatedProductGroupCount);
                    RefreshProductSelectionSection(FullProductTree, _restrictToWindowsetsForFullProductTree, true);
                }

                // While product selection questions are being viewed, no Q&A is generated and
                // conflict detection is skipped. The limitation list, step controls and cursor are
                // still refreshed below.
                questionsGenerated = CurrentConfiguratorState != CurrentConfiguratorState.ViewingProductSelectionQuestions;
                if (questionsGenerated)
                {

                    // The wrapping index is only meaningful in the Subconfigurator context; any
                    // other context passes -1. This parameter object is reused for up to three
                    // generations below, with only the selection fields changed between calls.
                    GenerateDecModeQandAParams questionsParams = new GenerateDecModeQandAParams(
                        SelectedWindowIDs,
                        selectedWindowsCommon,
                        this.WindowGroup,
                        DimensionPreferences,
                        NonDimensionPreferences,
                        WindowGroupTipToTipDimensionIDs,
                        DisplayingQandAForSelectedUnits(),
                        selectedWindowSetIDsCommon,
                        WindowSetStaticPropIDs,
                        NumericDisplayParameters,
                        WindowSetDimensionCache,
                        ForceDiffersBreakoutsForQuestions,
                       _windowVisualIndicators,
                      _mullVisualIndicators,
                      verticalMullsCommon,
                      horizontalMullsCommon,
                      HorizontalMullExtensibleQuestionsCache,
                      VerticalMullExtensibleQuestionsCache,
                            Context is ConfigurationSessionContexts.Subconfigurator ? SubconfiguratorContextInformation.WrappingIndex : -1,
                            WrappingQuestionCache,
                            WrappingCategoryCache,
                            _configInfo.User,
                            OnceSpecialOrderApproved,
                            skipConflictDetection: false,
                            returnAllQuestionsIfDoorTypeAndQuestionDisabled: false,
                            returnAnswerIDsInRecordIDFormat: true,
                            deferLoad: true
                            );

                    // Generate Q and A for end-user display.
                    questionsParams.AssessmentWindowGroup = _assessmentWindowGroup;
                    questionsParams.ForceCommonQuestions = ForceCommonQuestions;
                    // First generation: the Q&A the user sees, built for the current display mode
                    // and selection.
                    _questionSectionInformationListForEndUserDisplay = BusinessLogicQandA.GenerateDECModeQandA(questionsParams);

                    // Second generation: in selected-units mode the whole-group lists give a
                    // separate pre-mull Q&A. Otherwise the display list itself is reused, and
                    // later code relies on that shared reference in its ReferenceEquals checks.
                    if (DisplayingQandAForSelectedUnits())
                    {
                        questionsParams.InSelectedUnitMode = false;
                        questionsParams.SelectedWindowIDs = QandAGenerationWindowIDs;
                        questionsParams.SelectedWindows = QandAGenerationWindows;
                        questionsParams.SelectedWindowSetIDs = QandAGenerationWindowSetIDs;
                        questionsParams.SelectedHorizontalMulls = QandAGenerationHorizontalMulls;
                        questionsParams.SelectedVerticalMulls = QandAGenerationVerticalMulls;
                        questionSectionInformationListForPreMullUnits = BusinessLogicQandA.GenerateDECModeQandA(questionsParams);
                    }
                    else
                    {
                        questionSectionInformationListForPreMullUnits = _questionSectionInformationListForEndUserDisplay;
                    }

                    List<QuestionSectionInformation> questionSectionInformationListForNewlyMulledUnits = null;

                    // Third generation: only the units resolved from the newly-mulled selection,
                    // used to find which hard stops should restrict the display.
                    if (DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits)
                    {
                        questionsParams.InSelectedUnitMode = true;
                        questionsParams.SelectedWindowIDs = windowIDsNewlyMulledAndUnmodified;
                        questionsParams.SelectedWindows = selectedWindowsNewlyMulled;
                        questionsParams.SelectedWindowSetIDs = selectedWindowSetIDsNewlyMulled;
                        questionsParams.SelectedHorizontalMulls = selectedHorizontalMullsNewlyMulled;
                        questionsParams.SelectedVerticalMulls = selectedVerticalMullsNewlyMulled;
                        questionSectionInformationListForNewlyMulledUnits = BusinessLogicQandA.GenerateDECModeQandA(questionsParams);
                    }

                    // If we're in Safety Mode, then mark newly discovered matches & potential matches.
                    if (_assessmentWindowGroup != null)
                    {
                        BusinessLogicNomenclature.FlagMatchesAssessment(this.WindowGroup, _assessmentWindowGroup, _questionSectionInformationListForEndUserDisplay);
                    }

                    // If a product selection section is present, insert it at the beginning of the list.
                    if (_productSelectionSection != null)
                    {
                        _questionSectionInformationListForEndUserDisplay.Insert(0, _productSelectionSection);
                        if (!ReferenceEquals(_questionSectionInformationListForEndUserDisplay, questionSectionInformationListForPreMullUnits))
                            questionSectionInformationListForPreMullUnits.Insert(0, _productSelectionSection);
                    }

                    // An empty or missing restriction set means there is nothing to focus on for
                    // newly-mulled units. The display falls back to common over all units, the
                    // drawing highlight is updated, and the whole pass is repeated.
                    HashSet<QuestionInformation> questionsWithLimitationsOrHardStopsToRestrictTo = null;
                    if (DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits)
                    {
                        questionsWithLimitationsOrHardStopsToRestrictTo = GetQuestionsWithLimitationsOrHardStopsToRestrictTo(questionSectionInformationListForNewlyMulledUnits);
                        if (questionsWithLimitationsOrHardStopsToRestrictTo == null || questionsWithLimitationsOrHardStopsToRestrictTo.Count == 0)
                        {
                            //If the resulting question set is empty, return to the quote level list
                            SwitchToDisplayQandAForCommonOverAllUnits();
                            SetImageHighlightingForCurrentlySelectedUnits();
                            continue;
                        }
                    }

                    _stepsForEndUserDisplay = StepHelper.GetActiveStepsFromQandA(_questionSectionInformationListForEndUserDisplay,
                                                                                                                            _possibleStepSet,
                                                                                                                            DisplayingQandAForCommonOverAllUnits(),
                                                                                                                            questionsWithLimitationsOrHardStopsToRestrictTo);

                    RefreshStepsAndSummaryControls();

                    //If previously we decided to display newly mulled unit questions but are unable to load none that contain new limitations or hard stops...
                    if (questionsWithLimitationsOrHardStopsToRestrictTo != null)
                    {
                        if (_stepsForEndUserDisplay.Steps.Count == 0 || _stepsForEndUserDisplay.Steps[0].Questions.Count == 0)
                        {
                            SwitchToDisplayQandAForCommonOverAllUnits();
                            SetImageHighlightingForCurrentlySelectedUnits();
                            continue;
                        }

                        // Keeps only the newly mulled units that appear as a source window or a
                        // source mull of some question in the first step. Mull sources are checked
                        // only when a question's window sources do not already match. The result
                        // replaces the current selection.
                        List<Guid> selectedUnitsThatGenerateQuestions = new List<Guid>();
                        foreach (Guid selectedUnit in NewlyMulledUnits)
                        {
                            bool unitGeneratesQuestions = false;
                            foreach (var question in _stepsForEndUserDisplay.Steps[0].Questions)
                            {
                                if (question.SourceWindowGuids != null && question.SourceWindowGuids.Contains(selectedUnit))
                                {
                                    unitGeneratesQuestions = true;
                                }
                                else if (question.SourceMulls != null)
                                {
                                    foreach (var mull in question.SourceMulls)
                                    {
                                        if (mull.MullID == selectedUnit)
                                        {
                                            unitGeneratesQuestions = true;
                                            break;
                                        }
                                    }
                                }

                                if (unitGeneratesQuestions)
                                    break;
                            }

                            if (unitGeneratesQuestions)
                                selectedUnitsThatGenerateQuestions.Add(selectedUnit);
                        }

                        //The newly mulled link would become invisible in the units list
                        CurrentSelectedUnits = selectedUnitsThatGenerateQuestions;
                        RefreshSelectedUnitsControls();
                        RefreshSelectedUnitsDisplayNamesAndToolTips();
                    }
                }
                #endregion

                // Normal exit; only the two fallbacks above skip this break.
                break;
            }

            if (questionsGenerated)
            {
                #region Update the Steps (bread crumbs) area highlighting
                // Re-expands the summary section for the step the breadcrumb left current.
                if (_currentStepID.HasValue)
                    stepsSummaryControl.ExpandSectionForStep(_currentStepID.Value);
                #endregion

                #region Do Conflict Detection
                // The whole snapshot comparison depends on the ShowConflictNotificationMessages
                // configuration setting.
                if (_configInfo.ConfiguratorAppConfig.ShowConflictNotificationMessages)
                {
                    // Build an initial Q and A Snapshot list to compare against the old list (if that list exists)
                    // to search for Q and A differences
                    var newQuestionSnapshotExcludingActiveQuestion = new List<QASnapshot>();
                    #region Build Step list with changed/active Question included
                    // The snapshot list starts with entries built from the question being
                    // answered, when there is one. It is handed to BuildSnapshotsForSteps together
                    // with the step snapshots.
                    if (_questionBeingAnswered != null && _questionBeingAnswered.SelectedQuestion != null)
                    {
                        _questionBeingAnswered.SelectedQuestion.BuildQASnapshotList(this.WindowGroup, null, string.Empty, ref newQuestionSnapshotExcludingActiveQuestion);
                    }
                    #endregion

                    // When a separate pre-mull list exists, conflicts are detected on steps built
                    // from it with every question included. This compares the whole group rather
                    // than the filtered selected-unit view.
                    StepSetInformation stepsForConflictDetection = _stepsForEndUserDisplay;
                    if (!ReferenceEquals(_questionSectionInformationListForEndUserDisplay, questionSectionInformationListForPreMullUnits))
                        stepsForConflictDetection = StepHelper.GetActiveStepsFromQandA(questionSectionInformationListForPreMullUnits,
                                                                                                                             _possibleStepSet,
                                                                                                                             true);

                    List<QASnapshot> newQandASnapshotList = BuildSnapshotsForSteps(stepsForConflictDetection,
                                                                                   this.WindowGroup,
                                                                                   newQuestionSnapshotExcludingActiveQuestion,
                                                                                   NumericDisplayParameters);

                    // Differences are reported only when a baseline from an earlier refresh exists
                    // and notifications are not suppressed, so the first refresh only records a
                    // baseline. New messages go to the front of both lists, so the next refresh
                    // can remove them from AllMessages.
                    if (OldQASnapshots != null && !skipConflictNotifications)
                    {
                        var QAChangeMessages = GetQADifferenceMessages(this.WindowGroup, OldQASnapshots, newQandASnapshotList);
                        ConflictNotificationMessages.InsertRange(0, QAChangeMessages);
                        AllMessages.InsertRange(0, QAChangeMessages);
                    }

                    // The baseline is replaced even when notifications were skipped, so changes
                    // skipped here are not reported on the next refresh.
                    OldQASnapshots = newQandASnapshotList;
                }
                #endregion
            }

            #region Update Limitations and HardStops
            // This runs whether or not questions were generated. It fills QuestionLimitationList,
            // which RefreshQuestionsForStep reads to attach limitations to each question wrapper,
            // so it must come before that call.
            ConfigurationSessionHelper.BuildQuestionLimitationList(QuestionLimitationList, out _questionThatTriggeredConflictNotifications,
                _questionBeingAnswered, this.WindowGroup, _questionSectionInformationListForEndUserDisplay, AllMessages, ConflictNotificationMessages);
            #endregion

            #region Step transitions and Q and A controls

            RefreshQuestionsForStep();
            #endregion

            // Renderer - Update image
            if (ctrlDrawingContainer.DrawingContainerInitialized && ctrlDrawingContainer.HasDrawingPrimes() && SelectableUnits.Count > 1 && !DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits)
            {
                ctrlDrawingContainer.Cursor = Cursors.Hand;
            }
            else
            {
                ctrlDrawingContainer.Cursor = null;
            }
        }

        /// <summary>
        /// Sets the current tree and its windowset restrictions, then builds or refreshes the
        /// product selection questions. Passing null asks for a new section; otherwise the existing
        /// one is refreshed. The result is stored only in the create case.
        /// </summary>
        private void RefreshProductSelectionSection(TreeNodeList productTreeToUse, Dictionary<int, HashSet<int>> restrictToWindowsets, bool createNewProductSelectionSection)
        {
            CurrentProductTree = productTreeToUse;
            _restrictToWindowsetsForCurrentProductTree = restrictToWindowsets;
            QuestionSectionInformation productSelectionSection = BusinessLogicQandA.RefreshProductSelectionQuestions(createNewProductSelectionSection ? null : _productSelectionSection,
                                                                                                        productTreeToUse,
                                                                                                        changeWorkflowPermitted: _productSelectionIsForChangeWorkflow,
                                                                                                        this.DisplayingQandAForSelectedUnits() || this.IsSubconfigurator,
                                                                                                        _selectedWindowset,
                                                                                                        _selectedWindowsetIndex,
                                                                                                        this.WindowGroup, _configInfo.AllDataAccess,
                                                                                                        restrictSidesToSideGate: false,
                                                                                                        sideGateForSideGateProducts: 0,
                                                                                                        selectedGuidedProductSelectionNodeID: m_iSelectedGuidedProductSelectionNodeID);
            if (createNewProductSelectionSection)
            {
                _productSelectionSection = productSelectionSection;
            }
        }

        /// <summary>
        /// Returns null when newly-mulled restriction is off. Otherwise it starts from the
        /// hard-stop questions of the end-user display list and drops any that match a hard-stop
        /// question in the argument list by brand, step question type and record ID. With display
        /// questions Q1 and Q2 and an argument matching Q1, the result is {Q2}.
        /// </summary>
        private HashSet<QuestionInformation> GetQuestionsWithLimitationsOrHardStopsToRestrictTo(List<QuestionSectionInformation> questionSectionInformationListForPreMullUnits)
        {
            HashSet<QuestionInformation> questionsWithLimitationsOrHardStopsToRestrictTo = null;
            if (DisplayOnlyQAndAWithLimitationsOrHardStopsForNewlyMulledUnits)
            {
                questionsWithLimitationsOrHardStopsToRestrictTo = new HashSet<QuestionInformation>();
                foreach (QuestionInformation question in GetQuestionsWithHardStopsOrLimitations(_questionSectionInformationListForEndUserDisplay))
                {
                    if (!questionsWithLimitationsOrHardStopsToRestrictTo.Contains(question))
                        questionsWithLimitationsOrHardStopsToRestrictTo.Add(question);
                }
                if (questionSectionInformationListForPreMullUnits != null)
                {
                    foreach (QuestionInformation prePreviousQuestion in GetQuestionsWithHardStopsOrLimitations(questionSectionInformationListForPreMullUnits))
                    {
                        // Matches are gathered first and removed afterwards, because removing from
                        // the HashSet while the inner foreach enumerates it would throw
                        // InvalidOperationException.
                        var questionsWithSameID = new List<QuestionInformation>();
                        foreach (var question in questionsWithLimitationsOrHardStopsToRestrictTo)
                        {
                            if (question.BrandID == prePreviousQuestion.BrandID
                                && StepHelper.GetStepQuestionTypeFromQuestion(question) == StepHelper.GetStepQuestionTypeFromQuestion(prePreviousQuestion)
                                && string.Equals(question.GetQuestionRecordID(), prePreviousQuestion.GetQuestionRecordID()))
                            {
                                //found a match
                                questionsWithSameID.Add(question);
                            }
                        }
                        foreach (var question in questionsWithSameID)
                        {
                            questionsWithLimitationsOrHardStopsToRestrictTo.Remove(question);
                        }
                    }
                }
            }

            return questionsWithLimitationsOrHardStopsToRestrictTo;
        }

        /// <summary>
        /// Returns questions that contain limitations or hard stops
        /// </summary>
        /// <param name="QAList"></param>
        /// <returns></returns>
        private IEnumerable<QuestionInformation> GetQuestionsWithHardStopsOrLimitations(List<QuestionSectionInformation> QAList)
        {
            if (AllMessages != null)
            {
                foreach (Limitations limitation in AllMessages)
                {
                    if (limitation.IsHardStop)
                    {
                        List<QuestionInformation> impactedQuestions = BusinessLogicDEC.FindLimitationSourceQuestions(limitation, this.WindowGroup, QAList);
                        if (impactedQuestions != null && impactedQuestions.Count > 0)
                        {
                            foreach (var question in impactedQuestions)
                            {
                                if (!question.IsLocked)
                                {
                                    yield return question;
                                }
                            }
                        }
                    }
                }
            }
            // This pass runs even when AllMessages is null.
            foreach (QuestionSectionInformation questionSection in QAList)
            {
                foreach (QuestionInformation question in questionSection.EnumerateQuestions())
                {
                    if (question.StopType == StopTypeEnum.HardStop && !question.IsLocked)
                    {
                        yield return question;
                    }
                }
            }
        }

        /// <summary>
        /// Update step flow control with latest Q and A info
        /// </summary>
        void RefreshStepsAndSummaryControls()
        {
            headerBreadCrumb.RefreshSteps(_stepsForEndUserDisplay, ref _currentStepID, ref _selectedStepName, Resources.MergedDictionaries);
            tbNoBreadCrumbs.Visibility = headerBreadCrumb.HasAnyVisibleSteps ? Visibility.Collapsed : Visibility.Visible;
            stepsSummaryControl.RefreshSummaryControl(_stepsForEndUserDisplay, Resources.MergedDictionaries);
        }

        /// <summary>
        /// Refresh questions for step
        /// </summary>
        void RefreshQuestionsForStep()
        {
            RemoveAllQuestionsInStep(true);
            // Add Question and Answer controls for selected step.
            if (_currentStepID.HasValue && _stepsForEndUserDisplay.GetStepByID((int)_currentStepID) != null)
            {
                foreach (QuestionInformation questionInformation in _stepsForEndUserDisplay.GetStepByID((int)_currentStepID).Questions)
                {
                    // The question's extra fields, loaded from data access, feed into choosing its
                    // display type.
                    KeyValuePair<string, string>[] questionExtraFields = BusinessLogicQandA.LoadExtraFieldsForQuestion(questionInformation, _configInfo.AllDataAccess);
                    StepsQuestionDisplayType displayType = GetDisplayTypeForQuestion(questionInformation, questionExtraFields);
                    List<Guid> unitIDsForDrawing = new List<Guid>();
                    // Drawing unit IDs are computed only for question classes that support
                    // updating the drawing; others get an empty list. The window count falls back
                    // to 0 when no window IDs are selected.
                    if (BusinessLogicQandA.QuestionClassSupportsUpdateDrawing(questionInformation.QuestionClass))
                    {
                        int windowCount = 0;
                        if (SelectedWindowIDs != null)
                        {
                            windowCount = SelectedWindowIDs.Count;
                        }
                        unitIDsForDrawing = BusinessLogicQandA.GetUnitIDsForQuestionInformation(questionInformation, WindowGroup, SelectedHorizontalMullIDs, SelectedVerticalMullIDs, windowCount);
                    }

                    StepsQuestionWrapper questionWrapper = new StepsQuestionWrapper(questionInformation, _configInfo, Resources.MergedDictionaries, ParentWindow, unitIDsForDrawing);
                    questionWrapper.DiffersClicked += QuestionWrapper_DiffersClicked;
                    questionWrapper.UpdateDrawing += QuestionWrapper_UpdateDrawing;

                    // Questions with differs breakouts are shown in one of two ways. Small or
                    // large icon types get a single combined differs multichoice control. Every
                    // other type gets one control per sub-question, each with its own drawing unit
                    // IDs.
                    if (questionInformation.HasDiffersBreakoutQuestions)
                    {
                        if (displayType == StepsQuestionDisplayType.MultiChoiceSmallIcons || displayType == StepsQuestionDisplayType.MultiChoiceLargeIcons)
                        {
                            DimensionList tipToTipDimensions = null;
                            // Tip-to-tip dimensions are supplied only when customer price
                            // differences are shown and the question is one of the two dimension
                            // call classes. The control receives the Clone() result rather than
                            // the list held by the Q&A.
                            if (this.ShowCustomerPriceDifferenceOnAnswers)
                            {
                                if (questionInformation.QuestionClass == QuestionClass.QC_Window_Dimensions_Call || questionInformation.QuestionClass == QuestionClass.AK_Call_Dimensions)
                                {
                                    tipToTipDimensions = (DimensionList)BusinessLogicQandA.GetTipToTipDimensionListForCurrentQuestion(_questionSectionInformationListForEndUserDisplay, questionInformation).Clone();
                                }
                            }

                            // Special handling for differs breakout lists, including joining them with a differs breakout multichoice answer list.
                            Dictionary<int, List<Guid>> unitIDsForDrawingByDiffersBreakoutIndex = new Dictionary<int, List<Guid>>();
                            // The map is keyed by DiffersBreakoutIndex. Two sub-questions with the
                            // same index would make Add throw ArgumentException.
                            foreach (QuestionInformation differsBreakout in questionInformation.SubQuestions)
                            {
                                unitIDsForDrawingByDiffersBreakoutIndex.Add(differsBreakout.DiffersBreakoutIndex, BusinessLogicQandA.GetUnitIDsForQuestionInformation(differsBreakout, WindowGroup, SelectedHorizontalMullIDs, SelectedVerticalMullIDs, SelectedWindowIDs.Count));
                            }

                            List<Guid> currentlySelectedUnitsInDrawing = GetCurrentlySelectedUnitsInDrawing();

                            StepsDiffersMultiChoiceUnitWithAnswer DiffersControl = new StepsDiffersMultiChoiceUnitWithAnswer(
                                questionInformation,
                                0,
                                _configInfo,
                                _computedSizeInformation,
                                SubconfiguratorContextInformation,
                                ref _favorites,
                                WindowGroup,
                                NumericDisplayParameters,
                                CallWidthDimensionUsesDiffersBreakout,
                                CallHeightDimensionUsesDiffersBreakout,
                                CurrentConfiguratorState,
                                _productSelectionIsForChangeWorkflow,
                                AddFormBusinessLogic,
                                _mullingSitesForChangeWorkflow,
                                _selectedWindowsetIndex,
                                _restrictToWindowsetsForCurrentProductTree,
                                _productSelectionSection,
                                displayType,
                                Resources.MergedDictionaries,
                                _clonedQuote,
                                _currentCustomerPricing,
                                tipToTipDimensions,
                                _currentWindowGroupCloneSnapshot,
                                _dataAccessClone,
                                this.ShowCustomerPriceDifferenceOnAnswers,
                                currentlySelectedUnitsInDrawing,
                                _questionSectionInformationListForEndUserDisplay,
                                ParentWindow);
                            // Event handlers are attached before the control goes into the
                            // wrapper, and Initialize is called only after it has been added
                            // together with the per-breakout unit map.
                            DiffersControl.AnswerListLostFocus += AnswerList_AnswerListLostFocus;
                            DiffersControl.SelectAnswer += AnswerList_SelectAnswer;
                            DiffersControl.QuoteCloned += AnswerList_QuoteCloned;

                            questionWrapper.AddDiffersMultiChoiceControl(DiffersControl, unitIDsForDrawingByDiffersBreakoutIndex);
                            DiffersControl.Initialize();
                        }
                        else
                        {
                            foreach (QuestionInformation qControl in questionInformation.SubQuestions)
                            {
                                List<Guid> differsBreakoutIDsForDrawing = BusinessLogicQandA.GetUnitIDsForQuestionInformation(qControl, WindowGroup, SelectedHorizontalMullIDs, SelectedVerticalMullIDs, SelectedWindowIDs.Count);
                                AddQuestionControlToWrapper(displayType, qControl, questionWrapper, differsBreakoutIDsForDrawing);
                            }
                        }
                    }
                    else
                    {
                        AddQuestionControlToWrapper(displayType, questionInformation, questionWrapper, null);
                    }

                    // A limitation is attached only when its question is this exact
                    // QuestionInformation instance. Limitations with message text already added to
                    // this wrapper are skipped, so each distinct message appears once per
                    // question.
                    HashSet<string> questionLimitationsToAdd = new HashSet<string>();
                    foreach (Tuple<QuestionInformation, Limitations> limitationTuple in QuestionLimitationList)
                    {
                        if (ReferenceEquals(limitationTuple.Item1, questionInformation) && !questionLimitationsToAdd.Contains(limitationTuple.Item2.Message))
                        {
                            questionWrapper.AddLimitation(limitationTuple.Item2);
                            questionLimitationsToAdd.Add(limitationTuple.Item2.Message);
                        }
                    }

                    stackPanelQuestions.Children.Add(questionWrapper);
                }
            }

            // Called after all wrappers are in the panel.
            UpdateLimitations();

            // Footer rules. BrowsingInitialQuestions hides the next-step button but keeps its
            // space, and no footer panel is added. MullingWithoutNewSize shows cancel-mull instead
            // of next-step. Any other state shows next-step, with the target step in Tag, only
            // when a following step exists.
            if (CurrentConfiguratorState != CurrentConfiguratorState.BrowsingInitialQuestions)
            {
                if (CurrentConfiguratorState != CurrentConfiguratorState.MullingWithoutNewSize)
                {
                    StepInformation nextStepInformation = _currentStepID.HasValue ? _stepsForEndUserDisplay.GetNextStep((int)_currentStepID) : null;
                    if (nextStepInformation != null)
                    {
                        textBlockNextStepName.Text = nextStepInformation.DisplayName;
                        buttonNextStep.Tag = nextStepInformation;
                        buttonNextStep.Visibility = Visibility.Visible;
                        stackPanelQuestions.Children.Add(stackPanelNextStep);
                    }
                    else
                    {
                        buttonNextStep.Visibility = Visibility.Collapsed;
                    }
                }
                else
                {
                    buttonCancelMull.Visibility = Visibility.Visible;
                    buttonNextStep.Visibility = Visibility.Collapsed;
                    stackPanelQuestions.Children.Add(stackPanelNextStep);
                }
            }
            else
            {
                buttonNextStep.Visibility = Visibility.Hidden;
            }
        }

        /// <summary>
        /// Used during product selection. The display list becomes just the product selection
        /// section with all its questions included, there are no selectable units, and the first
        /// step's summary section is expanded.
        /// </summary>
        private void RefreshQuestionsDuringProductSelection()
        {
            _questionSectionInformationListForEndUserDisplay = new List<QuestionSectionInformation>() { _productSelectionSection };
            _stepsForEndUserDisplay = StepHelper.GetActiveStepsFromQandA(_questionSectionInformationListForEndUserDisplay, _possibleStepSet, includeAllQuestions: true);
            SelectableUnits = new List<SelectableUnitInformation>();
            RefreshStepsAndSummaryControls();
            RefreshQuestionsForStep();
            stepsSummaryControl.ExpandSectionForStep(0);
        }

        /// <summary>
        /// Drawing highlights from a question are applied only in the common display; in
        /// selected-units mode the event is ignored.
        /// </summary>
        private void QuestionWrapper_UpdateDrawing(object sender, UpdateDrawingClickedEventArgs e)
        {
            if (DisplayingQandAForCommonOverAllUnits())
            {
                SetActiveImageItems(e.UnitIDsForDrawing, false);
            }
        }

        /// <summary>
        /// Records the steps layout and the rendered (ActualWidth) widths of both side columns in
        /// the parent window's preferences object.
        /// </summary>
        private void SaveLayoutPreferencesToConfiguratorPreferencesObject()
        {
            ParentWindow.ConfiguratorPreferences.DECLayout = ApplicationPrefs.DECFormLayouts.Steps;

            ParentWindow.ConfiguratorPreferences.CombinedLeftSideWidth = colLeftSide.ActualWidth;
            ParentWindow.ConfiguratorPreferences.CombinedRightSideWidth = colRightSide.ActualWidth;
        }

        #endregion
    }
}
