// Missing piece of StepsConfiguratorControl (part 016): the methods its first-commit pieces call, written from
// those callers (selected units, steps and their questions, drawing, conflict notifications).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using ZALDETIA.CommonLibrary;
using ZALDETIA.Controls.RenderControl;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.SeldaVex.DECGraphic.Steps.Questions;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    public partial class StepsConfiguratorControl
    {
        /// <summary>The user finished the configuration (the host takes the window group).</summary>
        public event EventHandler Finished;

        #region Selected units

        /// <summary>Questions are shown for the units picked in the drawing (not for all the group's units).</summary>
        private bool DisplayingQandAForSelectedUnits()
        {
            // A null selection counts the same as an empty one: in both cases the questions are
            // for all of the group's units.
            return CurrentSelectedUnits != null && CurrentSelectedUnits.Count > 0;
        }

        private bool DisplayingQandAForCommonOverAllUnits()
        {
            return !DisplayingQandAForSelectedUnits();
        }

        private void SwitchToDisplayQandAForCommonOverAllUnits()
        {
            // Clearing the selection is what makes DisplayingQandAForSelectedUnits return false;
            // the chips are rebuilt so none stay on screen.
            CurrentSelectedUnits.Clear();
            RefreshSelectedUnitsControls();
        }

        private void SwitchToDisplayQandAForCommonOverAllUnitsIfThereAreNoSelectedUnitsRemaining()
        {
            // Acts only on an empty selection, as after the last chip's remove button; a selection
            // with units left is kept as it is.
            if (CurrentSelectedUnits.Count == 0)
            {
                SwitchToDisplayQandAForCommonOverAllUnits();
            }
        }

        private List<Guid> GetCurrentlySelectedUnitsInDrawing()
        {
            // A new list, so changes the drawing makes to it do not reach CurrentSelectedUnits.
            return new List<Guid>(CurrentSelectedUnits);
        }

        /// <summary>The drawing highlights the selected units (none when questions are for all units).</summary>
        private void SetImageHighlightingForCurrentlySelectedUnits()
        {
            // Passes forceRedraw true; with an empty selection the drawing highlights nothing.
            SetActiveImageItems(GetCurrentlySelectedUnitsInDrawing(), true);
        }

        private void SetActiveImageItems(List<Guid> unitIDs, bool forceRedraw)
        {
            // Before the drawing container is initialized the highlighting is dropped;
            // UpdateDrawing sets it again after each redraw.
            if (ctrlDrawingContainer.DrawingContainerInitialized)
            {
                ctrlDrawingContainer.SetSelectedImages(unitIDs, forceRedraw, false);
            }
        }

        /// <summary>One chip per selected unit above the questions; its remove button takes the unit out of the selection.</summary>
        private void RefreshSelectedUnitsControls()
        {
            // Clearing first keeps exactly one chip per selected unit; the chips carry only IDs,
            // and RefreshSelectedUnitsDisplayNamesAndToolTips gives them their text.
            wrapPanelSelectedUnits.Children.Clear();
            foreach (Guid unitID in CurrentSelectedUnits)
            {
                StepsSelectedUnit chip = new StepsSelectedUnit(unitID);
                // Assigned rather than added with +=, so each chip has a single remove handler.
                chip.Remove = SelectedUnit_Remove;
                wrapPanelSelectedUnits.Children.Add(chip);
            }
        }

        private void SelectedUnit_Remove(object sender, RoutedEventArgs e)
        {
            // The sender is the chip, whose ID is the unit to take out.
            CurrentSelectedUnits.Remove(((StepsSelectedUnit)sender).ID);
            // The chips are rebuilt first; if that left the selection empty, the switch below
            // clears it and rebuilds them again. Then the highlighting and the questions follow
            // the new selection.
            RefreshSelectedUnitsControls();
            SwitchToDisplayQandAForCommonOverAllUnitsIfThereAreNoSelectedUnitsRemaining();
            SetImageHighlightingForCurrentlySelectedUnits();
            RefreshAllQuestions(false);
        }

        /// <summary>Names the chips after the selectable units they stand for.</summary>
        private void RefreshSelectedUnitsDisplayNamesAndToolTips()
        {
            // Only chips are looked at; a chip whose ID is not among SelectableUnits keeps
            // whatever text it had.
            foreach (StepsSelectedUnit chip in wrapPanelSelectedUnits.Children.OfType<StepsSelectedUnit>())
            {
                SelectableUnitInformation unit = SelectableUnits.FirstOrDefault(u => u.ID == chip.ID);
                if (unit != null)
                {
                    // With no tool tip of its own, the unit's display name serves as the tool tip
                    // too.
                    chip.SetDisplayText(unit.DisplayName, unit.ToolTip ?? unit.DisplayName);
                }
            }
        }

        /// <summary>Finishing needs every unit answered (no hard stop left); accepting a mull is offered while mulling.</summary>
        private void SetActionButtonsEnabledAndVisibilityAndTooltip()
        {
            // Every hard stop in AllMessages counts, so conflict notifications kept there can
            // block finishing as well.
            bool hardStopLeft = AllMessages.Any(m => m.IsHardStop);
            // A read-only configuration also blocks finishing; a null _configInfo does not.
            butFinish.IsEnabled = !hardStopLeft && (_configInfo == null || !_configInfo.ReadOnly);
            // Each hard stop's message goes on its own line, so two hard stops give a two-line
            // tool tip; with none the tool tip is removed.
            butFinish.ToolTip = hardStopLeft ? string.Join(Environment.NewLine, AllMessages.Where(m => m.IsHardStop).Select(m => m.Message)) : null;
            // Accepting a mull is offered only in the MullQAs state.
            buttonAcceptMull.Visibility = CurrentConfiguratorState == CurrentConfiguratorState.MullQAs ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>A click in the drawing adds the unit to (or takes it out of) the selection the questions are for.</summary>
        private bool CtrlDrawingContainer_BeforeSelectedOrUnselectedImage(Guid latestSelection, bool wasSelected, bool ctrlClick, out List<Guid> additionalItemsToSelect)
        {
            // Nothing beyond the clicked unit is ever added to the selection.
            additionalItemsToSelect = null;
            // Once SelectableUnits has entries, a click on any unit outside it is refused with
            // false and the selection is left alone; with an empty list every unit is accepted.
            if (SelectableUnits.Count > 0 && !SelectableUnits.Exists(u => u.ID == latestSelection))
            {
                return false;
            }
            // A plain click replaces the selection; a ctrl-click adds to it or takes the unit out.
            if (!ctrlClick)
            {
                CurrentSelectedUnits.Clear();
            }
            // wasSelected means the clicked unit was selected before, so the click unselects it.
            // With {A, B}, a ctrl-click on B leaves {A}; a plain click on C gives {C}; a plain
            // click on an already selected B leaves nothing selected.
            if (wasSelected)
            {
                CurrentSelectedUnits.Remove(latestSelection);
            }
            else if (!CurrentSelectedUnits.Contains(latestSelection))
            {
                // The Contains check keeps the selection free of duplicates.
                CurrentSelectedUnits.Add(latestSelection);
            }
            RefreshSelectedUnitsControls();
            RefreshSelectedUnitsDisplayNamesAndToolTips();
            // Passes false, the same value SelectedUnit_Remove passes after a change of selection.
            RefreshAllQuestions(false);
            return true;
        }

        #endregion

        #region Steps and their questions

        private IEnumerable<StepsQuestionWrapper> EnumerateQuestionWrappers()
        {
            // Only the question frames are returned; any other child of the panel is skipped.
            return stackPanelQuestions.Children.OfType<StepsQuestionWrapper>();
        }

        /// <summary>Takes the questions of the step off the screen (the differs rows too when asked).</summary>
        private void RemoveAllQuestionsInStep(bool clearDiffersBreakouts)
        {
            stackPanelQuestions.Children.Clear();
            if (clearDiffersBreakouts)
            {
                // The per-unit rows are forgotten only when asked, so a refresh that keeps them
                // can rebuild the same frames.
                ClearDiffersBreakoutQuestions();
            }
        }

        /// <summary>Forgets the per-unit (differs) answer rows built for the previous questions.</summary>
        private void ClearDiffersBreakoutQuestions()
        {
            // _computedSizeInformation is the object handed to every answer list built in
            // AddQuestionControlToWrapper, so lists built after this get it empty.
            _computedSizeInformation.Clear();
            // No frame counts as the one being answered until the next answer is picked.
            _questionBeingAnswered = null;
        }

        private void ClearControlsForProductSelection()
        {
            // true, so the differs rows go along with the questions.
            RemoveAllQuestionsInStep(true);
            // With an empty SelectableUnits the drawing click handler accepts any unit until the
            // list is filled again.
            SelectableUnits = new List<SelectableUnitInformation>();
            CurrentSelectedUnits.Clear();
            RefreshSelectedUnitsControls();
        }

        /// <summary>Questions the catalogue marks for small icons (or with many answers) get the small-icon list.</summary>
        private StepsQuestionDisplayType GetDisplayTypeForQuestion(QuestionInformation question, KeyValuePair<string, string>[] extraFields)
        {
            // Field keys are never read: the first field whose value parses, case ignored, as a
            // display type wins, e.g. ("x", "multichoicesmallicons") gives MultiChoiceSmallIcons.
            // Enum.TryParse also takes numeric strings. A null array or no match gives large
            // icons.
            if (extraFields != null)
            {
                foreach (KeyValuePair<string, string> field in extraFields)
                {
                    StepsQuestionDisplayType displayType;
                    if (Enum.TryParse(field.Value, true, out displayType))
                    {
                        return displayType;
                    }
                }
            }
            return StepsQuestionDisplayType.MultiChoiceLargeIcons;
        }

        /// <summary>Puts the answer list of a question (or of one unit of a differs question) into the question's frame.</summary>
        private void AddQuestionControlToWrapper(StepsQuestionDisplayType displayType, QuestionInformation question, StepsQuestionWrapper wrapper, List<Guid> unitIDsForDrawing)
        {
            // The control gets the favorites by ref and may replace them; the value it leaves is
            // written back to _favorites after construction.
            Favorites favorites = _favorites;
            StepsQuestionMultichoiceControl control = new StepsQuestionMultichoiceControl(_productSelectionSection, SubconfiguratorContextInformation, _configInfo, question,
                ref favorites, WindowGroup, NumericDisplayParameters, _computedSizeInformation, CurrentConfiguratorState, _productSelectionIsForChangeWorkflow,
                AddFormBusinessLogic, _mullingSitesForChangeWorkflow, _selectedWindowsetIndex, _restrictToWindowsetsForCurrentProductTree, false,
                displayType == StepsQuestionDisplayType.MultiChoiceSmallIcons, Resources.MergedDictionaries, ParentWindow);
            _favorites = favorites;
            // Answer picks, loss of focus and quote copies from this list all return to this
            // control through these handlers.
            control.SelectAnswer += AnswerList_SelectAnswer;
            control.AnswerListLostFocus += AnswerList_AnswerListLostFocus;
            control.QuoteCloned += AnswerList_QuoteCloned;

            // One answer control per answer tag; the tag equal to the one GetAnswersForQuestion
            // reports as selected is shown selected.
            List<BaseAnswerControlWPF> answers = new List<BaseAnswerControlWPF>();
            AnswerTag selectedTag;
            bool selectedIsBlank = false;
            foreach (AnswerTag tag in BusinessLogicQandA.GetAnswersForQuestion(question, out selectedTag, ref selectedIsBlank, false, NumericDisplayParameters, WindowGroup, false, _configInfo.AllDataAccess))
            {
                AnswerControlWPF answer = new AnswerControlWPF(_configInfo, tag.CanDisplayHover, false, tag, question, null, null);
                answer.Selected = tag == selectedTag;
                answers.Add(answer);
            }
            // The list gets the stored quote copy and current pricing, so price differences build
            // on what earlier lists worked out.
            control.RefreshQuestionAnswers(question, answers, true, _clonedQuote, _currentCustomerPricing, null, _currentWindowGroupCloneSnapshot, _dataAccessClone,
                ShowCustomerPriceDifferenceOnAnswers, unitIDsForDrawing, _questionSectionInformationListForEndUserDisplay);
            wrapper.AddChildControl(control);
        }

        /// <summary>Breaking a question out per unit ("differs") asks it for each selected unit on its own.</summary>
        private void QuestionWrapper_DiffersClicked(object sender, EventArgs e)
        {
            // The flag is true only for this one refresh; it is reset right after so later
            // refreshes and answer picks do not break questions out per unit.
            ForceDiffersBreakoutsForQuestions = true;
            RefreshAllQuestions(true);
            ForceDiffersBreakoutsForQuestions = false;
        }

        /// <summary>An answer picked in a step: it is applied to the question's units and the questions are worked out again.</summary>
        private bool AnswerList_SelectAnswer(object sender, SelectAnswerEventArgs e)
        {
            // A missing answer or question, or a locked question, is refused with false and
            // nothing changes.
            if (e.Answer == null || e.Question == null || e.Question.IsLocked)
            {
                return false;
            }
            // Finds the frame whose child controls include the answer list that raised the event;
            // a sender outside every frame leaves it null.
            _questionBeingAnswered = EnumerateQuestionWrappers().FirstOrDefault(w => w.GetChildControls().Contains(sender as UIElement));
            if (_questionBeingAnswered != null)
            {
                _questionBeingAnswered.SelectedQuestion = e.Question;
            }
            // The apply call fills these through ref; only forcingRequestions is passed on
            // afterwards.
            bool requestion = false, rebreakout = false, forcingRequestions = false;
            ZALDETIA.CommonLibrary.PerformanceData.TimedInfoOperation timedInformation = 0;
            string warrantyType = null;
            BusinessLogicQandA.ApplyMultiChoiceNonProductSelectionAnswer(e.Question, e.Answer.AnswerTag, ref requestion, ref rebreakout, ref forcingRequestions,
                ref timedInformation, ref warrantyType, null, WindowGroup, NumericDisplayParameters, ForceDiffersBreakoutsForQuestions, null, -1, AnsweredBy.UserClicked);
            // Keeps the current step and marks an answer change, so UpdateTheWorld refreshes the
            // questions with false (not first time, answer changed).
            UpdateTheWorld(forcingRequestions, true, false, true, null, null);
            return true;
        }

        /// <summary>The answer list's price differences were worked out on a copy of the quote, which is kept for the next list.</summary>
        private void AnswerList_QuoteCloned(object sender, QuoteClonedEventArgs e)
        {
            // A null quote keeps the copy from before.
            if (e.Quote != null)
            {
                _clonedQuote = e.Quote;
            }
        }

        private void AnswerList_AnswerListLostFocus(object sender, EventArgs e)
        {
            // Focus leaving an answer list puts the drawing's highlighting back to the selected
            // units.
            SetImageHighlightingForCurrentlySelectedUnits();
        }

        /// <summary>Shows the step: the breadcrumb and the summary follow, then its questions.</summary>
        private void SelectStep(int stepID, string stepName, bool refreshQuestions)
        {
            // The name is kept along with the ID because GetActiveStepsFromQandA numbers the steps
            // anew from 0 on each build, so an ID alone can later point at another step.
            _currentStepID = stepID;
            _selectedStepName = stepName;
            RefreshStepsAndSummaryControls();
            stepsSummaryControl.ExpandSectionForStep(stepID);
            // Callers passing false refresh the questions themselves later.
            if (refreshQuestions)
            {
                RefreshQuestionsForStep();
            }
        }

        private void buttonNextStep_Click(object sender, RoutedEventArgs e)
        {
            // The button's Tag holds the step to go to; without a step there (for example after
            // the last one) the click does nothing.
            StepInformation nextStep = buttonNextStep.Tag as StepInformation;
            if (nextStep != null)
            {
                SelectStep(nextStep.ID, nextStep.DisplayName, true);
            }
        }

        private void butFinish_Click(object sender, RoutedEventArgs e)
        {
            // Finished is raised before the window closes, so handlers still see the control and
            // its window group; the layout is saved and the window closed only when a visible
            // parent window exists.
            Finished?.Invoke(this, EventArgs.Empty);
            if (ParentWindow != null && ParentWindow.IsVisible)
            {
                SaveLayoutPreferencesToConfiguratorPreferencesObject();
                ParentWindow.Close();
            }
        }

        #endregion

        #region Conflict notifications

        /// <summary>The answers of the steps' questions now, added to the snapshots already taken.</summary>
        private List<QASnapshot> BuildSnapshotsForSteps(StepSetInformation steps, AWindowGroup windowGroup, List<QASnapshot> snapshots, NumericDisplayParameters numericDisplayParameters)
        {
            // Works on a new list, so the caller's list is not changed; null snapshots count as
            // none.
            List<QASnapshot> result = new List<QASnapshot>(snapshots ?? new List<QASnapshot>());
            if (steps == null)
            {
                return result;
            }
            foreach (StepInformation step in steps.Steps)
            {
                foreach (QuestionInformation question in step.Questions)
                {
                    // Each question appends its snapshots to result through the ref argument.
                    question.BuildQASnapshotList(windowGroup, null, string.Empty, ref result);
                }
            }
            return result;
        }

        /// <summary>
        /// The answers that changed by themselves between two refreshes (an answer the user picked elsewhere made them
        /// change): one warning each, naming the question and the old and new answer.
        /// </summary>
        private List<Limitations> GetQADifferenceMessages(AWindowGroup windowGroup, List<QASnapshot> oldSnapshots, List<QASnapshot> newSnapshots)
        {
            List<Limitations> messages = new List<Limitations>();
            foreach (QASnapshot newSnapshot in newSnapshots)
            {
                // Pairs are matched on unit ID and question ID, taking the first old match; a
                // question with no old snapshot gives no message, nor does one that has
                // disappeared.
                QASnapshot oldSnapshot = oldSnapshots.FirstOrDefault(o => o.UnitID == newSnapshot.UnitID && o.QuestionID == newSnapshot.QuestionID);
                if (oldSnapshot != null && oldSnapshot.AnswerText != newSnapshot.AnswerText)
                {
                    // Example: unit "W1", question "Colour", old "Oak", new "Pine" gives "W1
                    // Colour: Oak -> Pine"; without a unit name the text starts at the question.
                    // The level is Informational, not a hard stop, so these never block finishing.
                    messages.Add(new Limitations
                    {
                        LimitationLevel = LimitationLevels.Informational,
                        Message = string.Format("{0}{1}: {2} -> {3}", string.IsNullOrEmpty(newSnapshot.UnitName) ? string.Empty : newSnapshot.UnitName + " ",
                            newSnapshot.QuestionText, oldSnapshot.AnswerText, newSnapshot.AnswerText)
                    });
                }
            }
            return messages;
        }

        #endregion

        #region Window group, drawing and limitations

        private void SetWindowGroup(AWindowGroup windowGroup, bool keepSelection = false)
        {
            WindowGroup = windowGroup;
            if (windowGroup != null && windowGroup.DataAccess != null)
            {
                // The configuration's brand follows the data access of the new group.
                SetCurrentConfigurationBrandID(windowGroup.DataAccess.CurrentBrandID);
            }
            // Unless asked to keep it, the unit selection and the chosen windowset are reset;
            // index -1 stands for no windowset chosen.
            if (!keepSelection)
            {
                CurrentSelectedUnits.Clear();
                _selectedWindowset = null;
                _selectedWindowsetIndex = -1;
            }
        }

        /// <summary>Works the group out again (sizes, grilles, limitations), redraws it and refreshes the steps' questions.</summary>
        private void UpdateTheWorld(bool forceRequestions, bool keepCurrentStep, bool firstTimeForConfiguration, bool answerChanged, List<Guid> imageItemsToSelect, LimitationList failureMessages)
        {
            // Without a window group nothing is worked out, drawn or refreshed.
            if (WindowGroup == null)
            {
                return;
            }
            BusinessLogicQandA.RunUpdateTheWorld(WindowGroup, false, false, false, true);
            // Priced after the group is worked out again, so the price reflects the new state.
            _currentCustomerPricing = PriceUnit();
            stepsPricingControl.RefreshPricing(_currentCustomerPricing);
            if (failureMessages != null)
            {
                foreach (Limitations limitation in failureMessages)
                {
                    // Contains keeps a failure message already listed from being added a second
                    // time.
                    if (!AllMessages.Contains(limitation))
                    {
                        AllMessages.Add(limitation);
                    }
                }
            }
            // Redrawing puts the selection highlighting back; given items then replace it without
            // a forced redraw.
            UpdateDrawing();
            if (imageItemsToSelect != null)
            {
                SetActiveImageItems(imageItemsToSelect, false);
            }
            // Clears only the step ID; the stored step name is left as it is.
            if (!keepCurrentStep)
            {
                _currentStepID = null;
            }
            // true on the first pass of a configuration or when no answer changed; an answer pick
            // (not first time, answer changed) passes false.
            RefreshAllQuestions(firstTimeForConfiguration || !answerChanged);
        }

        /// <summary>
        /// The customer price of the group as a quote line (priced the way the product matches are: customer prices
        /// through the programming points on a copy of the session's quote, else list prices), valid inside the
        /// settings' range; null while the line has no items.
        /// </summary>
        private CustomerPricingOutput PriceUnit()
        {
            ZALDETIA.CommonLibrary.Quotation.clsLineItemMaster lim = new Convertor(_configInfo.NoClientStockUnits, _configInfo.ConfiguratorAppObject, true).ConvertWGToLIMForPrice(WindowGroup, null);
            // A group that gives no line, or a line without items, has no price: null.
            if (lim == null || lim.LineItems.Count == 0)
            {
                return null;
            }
            // Customer prices need the application object, the programming points and the session
            // quote all present; otherwise list prices are used.
            if (_configInfo.BraberenApplicationObject != null && _configInfo.ProgrammingPoints != null && _configInfo.Quote != null)
            {
                // Pricing runs on the copy, with its line item masters replaced by this group's
                // line alone.
                ZALDETIA.CommonLibrary.Quotation.clsQuotation quote = _configInfo.Quote.SmartClone(false);
                quote.LineItemMasters.Clear();
                quote.AddLineItemMaster(lim);
                var parameters = new ZALDETIA.ParadigmPlus.ProgrammingPoints.UpdateCustomerPriceForConfiguratorParameters(quote, _configInfo.BraberenApplicationObject);
                // The session's pricing cache goes in and the one coming back is stored, so the
                // next pricing reuses it.
                parameters.CacheForConfiguratorSession = _configInfo.ConfiguratorAppObject.CustomerPricingPPTCache;
                _configInfo.ProgrammingPoints.UpdateCustomerPriceForConfigurator(parameters);
                _configInfo.ConfiguratorAppObject.CustomerPricingPPTCache = parameters.CacheForConfiguratorSession;
            }
            else
            {
                foreach (ZALDETIA.CommonLibrary.Quotation.clsLineItem li in lim.LineItems)
                {
                    // Example: list price 250, quantity 2 gives an extended price of 500.
                    li.CustomerPrice = li.ListPrice;
                    li.CustomerExtendedPrice = li.CustomerPrice * li.Quantity;
                }
            }
            CustomerPricingOutput pricing = new CustomerPricingOutput();
            foreach (ZALDETIA.CommonLibrary.Quotation.clsLineItem li in lim.LineItems)
            {
                // The total is the sum of the customer extended prices of all items.
                pricing.TotalPrice += li.CustomerExtendedPrice;
            }
            // Both bounds are inclusive: with limits 0 and 100000, a total of 500 is valid.
            pricing.PricingValid = pricing.TotalPrice >= _configInfo.ConfiguratorAppConfig.CustomerPricingMinValue &&
                pricing.TotalPrice <= _configInfo.ConfiguratorAppConfig.CustomerPricingMaxValue;
            return pricing;
        }

        private void UpdateDrawing()
        {
            // The drawing control is initialized before every redraw, and the highlighting is set
            // after it so it lands on the new image.
            InitializeDrawingControl();
            ctrlDrawingContainer.UpdateDrawing(WindowGroup, Context, SubconfiguratorContextInformation, CurrentConfiguratorState);
            SetImageHighlightingForCurrentlySelectedUnits();
        }

        /// <summary>The limitations of the group (hard stops and warnings), kept with the messages shown beside the questions.</summary>
        private void UpdateLimitations()
        {
            if (WindowGroup == null)
            {
                return;
            }
            System.Collections.ArrayList limitations = WindowGroup.CalcAllLimitations(false, false, false, false);
            // Every message except conflict notifications is dropped before the fresh limitations
            // are added, so old limitations do not pile up while conflict notifications stay.
            AllMessages.RemoveAll(m => !ConflictNotificationMessages.Contains(m));
            if (limitations != null)
            {
                // Items of the list that are not Limitations are skipped.
                AllMessages.AddRange(limitations.OfType<Limitations>());
            }
            // The finish and accept-mull buttons follow the new messages.
            SetActionButtonsEnabledAndVisibilityAndTooltip();
        }

        /// <summary>How the drawing is set up: selectable and multi-select in the configurator, the settings' colours.</summary>
        private RenderControlConstructionParameters GetRenderControlConstructionParams(CombinedProductSelectionAndDECConfiguration configuration, bool multiSelect,
            ConfigurationSessionContexts context, SubconfiguratorContextInformation subconfiguratorContext)
        {
            // Rotation is always off; hot selection is turned off only in the assessment tool
            // context.
            RenderControlConstructionParameters parameters = new RenderControlConstructionParameters
            {
                MultiSelect = multiSelect,
                AllowRotation = false,
                DisableHotSelect = context == ConfigurationSessionContexts.AssessmentTool
            };
            // Without the settings' drawing configuration the parameters keep their defaults, the
            // highlight colour included.
            if (configuration != null && configuration.ConfiguratorAppConfig != null)
            {
                parameters.WindowFillOption = configuration.ConfiguratorAppConfig.DrawingWindowFillOption;
                parameters.BackgroundColor = configuration.ConfiguratorAppConfig.DrawingBackgroundColor;
                parameters.LineColorInsteadOfWhite = configuration.ConfiguratorAppConfig.DrawingLineColorInsteadOfWhite;
                parameters.HotColor = System.Drawing.SystemColors.Highlight;
            }
            return parameters;
        }

        /// <summary>Shows the drawing large, in a window of its own.</summary>
        private void ctrlDrawingContainer_ViewLargeImage(object sender, EventArgs e)
        {
            DrawingContainerControl large = new DrawingContainerControl();
            // The large view passes false for multi-select.
            large.InitializeDrawingControl(GetRenderControlConstructionParams(_configInfo, false, Context, SubconfiguratorContextInformation), true, false, CanRecordPerformanceData);
            large.ApplyDrawingConfigurationSettings(_configInfo, Context);
            ConfiguratorWindow window = new ConfiguratorWindow { Content = large, Owner = ParentWindow, Width = 900, Height = 700 };
            // The drawing is filled once the window has loaded; ShowDialog blocks until the window
            // is closed.
            window.Loaded += (o, args) => large.UpdateDrawing(WindowGroup, Context, SubconfiguratorContextInformation, CurrentConfiguratorState);
            window.ShowDialog();
        }

        #endregion
    }
}
