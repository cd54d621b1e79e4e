/*
 * Drives the steps configurator's actions: loading a favorite or a quick code into the current
 * window group, reacting to product-selection answers, changing the unit on an existing line, and
 * moving the control into the DEC state. Each entry point updates WindowGroup through
 * SetWindowGroup and, when it succeeds, ends in SetInDECMode, either directly or through
 * PerformChangeWorkflow. TentativeInitialConfigurationMethod is shared across these paths.
 * HandleProductSelectionSelected sets it, PerformChangeWorkflow or SetInDECMode promotes it to
 * CompletedInitialConfigurationMethod, and SetInDECMode resets it to None.
 * ChangeWorkflowIsForClearAnswers and m_MyFavoritePKUpdateMessage also carry state between calls,
 * and InitializeDrawingControl sets up the drawing container once.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;
using ZALDETIA.CommonLibrary.PerformanceData;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
	#region StepsConfiguratorControl
	public partial class StepsConfiguratorControl
	{       
        #region CONFIGURATOR ACTIONS

        #region protected ConvertMyFavoriteToWindowGroup(...)
		/// <summary>
		/// Does nothing when there is no application object. A true result from the business call
		/// means the favorite is invalid, and so does a FilteredWindowsetException. Either way the
		/// finally block shows the invalid-favorite message box. Any other exception goes to the
		/// error handler and leaves the flag false, so no message box appears.
		/// </summary>
		private void ConvertMyFavoriteToWindowGroup(Favorite favorite)
		{
			if (this._configInfo.BraberenApplicationObject != null)
			{
				// Declared outside the try so the finally block can read it after a return or an
				// exception.
				bool bInvalidMyFavorite = false;
				try
				{
					// The business call takes this reference by ref and may replace it, so the
					// result is installed afterwards through SetWindowGroup rather than assumed to
					// be the same object.
					AWindowGroup oWindowGroup = this.WindowGroup;
					string sPKUpdateMessage = string.Empty;
					bInvalidMyFavorite = AddFormBusinessLogic.ConvertMyFavoriteToWindowGroup(favorite, ref oWindowGroup, ref sPKUpdateMessage, this._configInfo.Token);
					if (!bInvalidMyFavorite)
					{
						oWindowGroup.BaseNumber = NextLIM.Number;
						//Paradigm returns the PartKit update message as a string that can be serilized
                        //into a PKConversionErrorList object. From there a message can be displayed to user.
                        BuildLimitationMessageFromPKUpdateMessage(sPKUpdateMessage);

						// SetInDECMode runs with forNewLine and firstTimeForConfiguration true and
						// applyingFavorite true. applyLineDefaults is left null, so no
						// line-default performance record is written and no suggested changes are
						// turned into global changes.
						SetWindowGroup(oWindowGroup, false);
						SetCurrentConfigurationBrandID(favorite.BrandID);
						SetInDECMode(true, true, false, true);
						// This is set only after a valid favorite has been fully installed.
						this._useMyFavoriteToConfigureLine = true;
					}
					// The finally block still runs after this return, but the flag is false here,
					// so no message is shown.
					return;
				}
				catch (FilteredWindowsetException)
				{
					// A filtered windowset is treated exactly like an invalid result from the
					// business call.
					bInvalidMyFavorite = true;
				}
				catch (Exception ex)
				{
                    this.ParentWindow.DisplayErrorHandlerForm(ex);

				}

				finally
				{
					if (bInvalidMyFavorite)
					{
						// The configured singular name for favorites fills both the format string
						// of the message and the caption, which is "Invalid" followed by a space
						// and that name.
						string MyFavorites = _configInfo.BraberenApplicationObject.AppConfig.MyFavoritesNameSingular;
                        MessageBox.Show(string.Format(DecGraphicResources.Strings.ThisFavoriteIsNotValidForTheCurrentQuote, MyFavorites),
							DecGraphicResources.Strings.Invalid + " " + MyFavorites,
							MessageBoxButton.OK,
							MessageBoxImage.Asterisk);
					}
				}
			}
		}

        /// <summary>
        /// Each entry of the deserialized list becomes one Limitation with type Invalid and level
        /// Error, appended to m_MyFavoritePKUpdateMessage. Only the source varies: UndefinedNotes
        /// maps to PartKitDefinition, while UpdatedNotes and every other kind map to MyFavorites.
        /// The list is not cleared here, so entries from repeated favorite conversions accumulate.
        /// </summary>
        private void BuildLimitationMessageFromPKUpdateMessage(string sPKUpdateMessage)
        {
            PKConversionErrorList oPKConversionErrorList = new PKConversionErrorList();
            oPKConversionErrorList.LoadSerialization(sPKUpdateMessage);

            foreach (PKConversionErrors oPKConversionError in oPKConversionErrorList)
            {
                Limitations oLimitation = new Limitations();
                oLimitation.Message = oPKConversionError.ErrorMessage;
                oLimitation.LimitationType = LimitationTypes.Invalid;
                oLimitation.LimitationLevel = LimitationLevels.Error;
                if (oPKConversionError.PKConversionError == PKConversionErrorsType.UndefinedNotes)
                {
                    oLimitation.LimitationSource = LimitationSources.PartKitDefinition;
                }
                else if (oPKConversionError.PKConversionError == PKConversionErrorsType.UpdatedNotes)
                {
                    oLimitation.LimitationSource = LimitationSources.MyFavorites;
                }
                else
                {
                    oLimitation.LimitationSource = LimitationSources.MyFavorites;
                }

                // The list is created lazily inside the loop, so when there are no errors the
                // field is left as it was, possibly null.
                if (m_MyFavoritePKUpdateMessage == null)
                    m_MyFavoritePKUpdateMessage = new ArrayList();

                m_MyFavoritePKUpdateMessage.Add(oLimitation);
            }
        }
        #endregion

        #region protected PerformQuickCode(...)
        /// <summary>
        /// The business call's result picks the path. Success counts as success, Cancel shows the
        /// invalid-code box, and ChoosingLayout asks layout questions first. Any exception goes to
        /// the error handler and leaves success false. Only on success are the brand set and DEC
        /// mode entered.
        /// </summary>
        private void PerformQuickCode(QuickCode c)
        {
	        bool success = false;
	        try
	        {
		        AWindowGroup oWindowGroup = this.WindowGroup;
		        bool bIsChangingUnit;
		        PerformQuickCodeResult result = AddFormBusinessLogic.PerformQuickCode(c, ref oWindowGroup, out bIsChangingUnit);
		        // The group is reinstalled here only when the business logic reports that the unit
		        // is changing.
		        if (bIsChangingUnit)
		        {
			        SetWindowGroup(oWindowGroup);
		        }
		        switch (result)
		        {
			        case PerformQuickCodeResult.Success:
				        success = true;
				        break;
			        case PerformQuickCodeResult.Cancel:
				        ZALDETIABox.Show(UI.UIResourcesAccess.InvalidCode(), UI.UIResourcesAccess.QuickCode());
				        success = false;
				        break;
			        // Layout questions yield a windowset. A null windowset jumps to the Cancel
			        // case, so the user sees the same invalid-code message as for a cancelled
			        // code.
			        case PerformQuickCodeResult.ChoosingLayout:
				        AWindowset oWindowset = null;
				        StandardList oWindowTypes;
				        oWindowset = AddFormBusinessLogic.ApplyLayoutQuestionsForNormalQuickCode(c, out oWindowTypes);

				        if (oWindowset == null)
					        goto case PerformQuickCodeResult.Cancel;

				        // With StopAtLayout, the UnitInformation dialog is shown modally, and only
				        // an OK result applies the code with the chosen unit type and standard.
				        // Any other result leaves success false, so DEC mode is not entered.
				        // Without StopAtLayout, the code is applied directly with the windowset
				        // from the layout questions.
				        if (c.StopAtLayout)
				        {
					        UnitInformation frmUnitInfo = new UnitInformation(oWindowset, oWindowTypes, this._configInfo.AddingStandard,
						        true, _configInfo.FormIcon, _configInfo.ConfiguratorAppObject);

					        frmUnitInfo.ShowInTaskbar = false;
					        frmUnitInfo.ShowDialog();
					        if (frmUnitInfo.DialogResult == System.Windows.Forms.DialogResult.OK)
					        {
						        bool IsAnswersChanged = false;
						        AddFormBusinessLogic.ApplyQuickCode(c, oWindowset, ref oWindowGroup, frmUnitInfo.UnitType, frmUnitInfo.StandardID, out IsAnswersChanged);
						        // The group is reinstalled only when applying the code changed
						        // answers.
						        if (IsAnswersChanged)
						        {
							        SetWindowGroup(oWindowGroup, true);
						        }
						        success = true;
					        }
				        }
				        else
				        {
					        bool IsAnswersChanged = false;
					        AddFormBusinessLogic.ApplyQuickCode(c, ref oWindowGroup, oWindowset, out IsAnswersChanged);
					        if (IsAnswersChanged)
					        {
						        SetWindowGroup(oWindowGroup, true);
					        }
					        success = true;
				        }
				        break;
		        }
	        }
	        catch (Exception ex)
	        {
		        ParentWindow.DisplayErrorHandlerForm(ex);
	        }

	        if (success)
	        {
		        SetCurrentConfigurationBrandID(c.BrandID);
		        // For example, a Normal quick code passes true and any other type passes false.
		        // The value is never null here, so SetInDECMode records line-default performance
		        // data whenever recording is allowed.
		        bool applyLineDefaults = (c.QuickCodeType == QuickCodeTypes.Normal);
		        SetInDECMode(true, true, false, false, applyLineDefaults);
	        }
        }

        #endregion

        #region private HandleProductSelectionSelected(...)
        /// <summary>
        /// Builds SelectProductSelectionAnswerParams from the control's state, lets
        /// ItemBusinessLogic apply the answer, then stores the returned windowset, redraws and
        /// refreshes the questions. When the selection is complete, the next action depends on the
        /// current state. It returns AddWallUnit only after the PRQAs path adds the windowset;
        /// otherwise it returns None.
        /// </summary>
        private TimedInfoOperation HandleProductSelectionSelected(ISelectedAnswerWPF sourceAnswer, 
            string answerText, 
            bool clearAnswers,
            QuestionInformation question)
        {
            // This is a precondition: callers must not invoke this while Q&A for the selected
            // units is displayed.
            if (DisplayingQandAForSelectedUnits())
            {
                throw new InvalidOperationException();
            }

            TimedInfoOperation toReturn = TimedInfoOperation.None;

            this.ClearControlsForProductSelection();

            // IndexOf yields -1 when the question is not among the section's subquestions, and
            // that value is passed on unchanged.
            int iProductSelectionQuestionIndex = this._productSelectionSection.SubQuestions.IndexOf(question);

            // The tentative method is recorded only outside a subconfigurator and for question
            // classes other than 503. It is promoted later by PerformChangeWorkflow or
            // SetInDECMode.
            if ((!this.IsSubconfigurator) &&
                ((int)question.QuestionClass != 503))
            {
                this.TentativeInitialConfigurationMethod = InitialConfigurationMethods.GuidedProductSelectionQA;
            }
            AnswerTag oAnswerTag = null;

            // With no source answer, the answer tag stays null and only answerText identifies the
            // answer.
            if (sourceAnswer != null)
            {
                oAnswerTag = sourceAnswer.AnswerTag;
            }

            bool bForStacking = false;
            bool bSideBySideWorkflow = false;

            // Without subconfigurator context, both stacking and side-by-side default to false.
            if (this.SubconfiguratorContextInformation != null)
            {
                bForStacking = this.SubconfiguratorContextInformation.IsStacking;
                bSideBySideWorkflow = this.SubconfiguratorContextInformation.UseSideBySideWorkflow;
            }
            
            SelectProductSelectionAnswerParams oParams = new SelectProductSelectionAnswerParams(
				AddFormBusinessLogic, _configInfo.AllDataAccess, true, _configInfo.ConfiguratorAppConfig, CurrentConfiguratorState, CurrentProductTree, iProductSelectionQuestionIndex, question, bForStacking, BusinessLogicLayoutQuestions, NumericDisplayParameters,
				this._productSelectionIsForChangeWorkflow, this._productSelectionSection, ProductSelectionWindowset, true, oAnswerTag, answerText, this._selectedWindowset, WindowGroup.WebContext
				, WindowGroup);
            oParams.MullingSitesForChangeWorkflow = this._mullingSitesForChangeWorkflow;

            if (this.SubconfiguratorContextInformation != null)
            {
                oParams.MullingSitesForAddWorkflow = this.SubconfiguratorContextInformation.MullingSites;
            }
            oParams.InUnitConfigurator = (this.SubconfiguratorContextInformation != null);

            oParams.SelectedWindowsetIndex = this._selectedWindowsetIndex;
            oParams.SideBySideMulling = bSideBySideWorkflow;
            oParams.IsStepsConfigurator = true;

            // Part data parameters are supplied only in the top-level configurator, not in a
            // subconfigurator.
            if (this.SubconfiguratorContextInformation == null)
            {
                oParams.PartDataParams = new ProductSelectionPartDataParams(this.m_lsAllPartTreeNodesByAdditionalDatabaseID
                    , this._configInfo.CanAddParts, this._configInfo.PartsDA);
            }

            // Takeoff data is passed on only when it exists and has at least one entry.
            if (_configInfo.TouchQuoteParameters != null &&
                _configInfo.TouchQuoteParameters.TakeOffData != null &&
                _configInfo.TouchQuoteParameters.TakeOffData.Count > 0)
            {
                oParams.TakeoffData = _configInfo.TouchQuoteParameters.TakeOffData;
            }

            if (this.Context == ConfigurationSessionContexts.AssessmentTool)
            {
                oParams.AssessmentWindowGroup = this._assessmentWindowGroup;
            }

            oParams.RestrictToWindowsets = this._restrictToWindowsetsForCurrentProductTree;

            // Clearing answers turns off restoring and auto-advance and sets
            // ChangeWorkflowIsForClearAnswers. That flag stays true until PerformChangeWorkflow
            // succeeds and resets it.
            if (clearAnswers)
            {
                oParams.RestoreProductSelectionAnswers = false;
                oParams.AutoAdvance = false;
                this.ChangeWorkflowIsForClearAnswers = true;
            }

            oParams.UserConfigurationChanges = _configInfo.UserConfigurationChanges;

            oParams.ChangeWorkflowIsForClearAnswers = this.ChangeWorkflowIsForClearAnswers;

            if (this._sideBySideParams != null)
            {
                oParams.SideBySideParams = this._sideBySideParams;
            }
            oParams.ProductListSelections = this._configInfo.ProductListSelections;
            oParams.UsingProductList = this._configInfo.UsingProductList;

            SelectProductSelectionAnswerReturn oReturn = ItemBusinessLogic.SelectProductSelectionAnswer(oParams, AnsweredBy.Customer);

            // The business call may replace SideBySideParams on oParams, so it is read back for
            // the next answer.
            this._sideBySideParams = oParams.SideBySideParams;

            // Answering a product question while in DEC moves the control to AdditionalQAs. Finish
            // is disabled and the drawings are hidden until the change workflow returns the
            // control to DEC.
            if (this.CurrentConfiguratorState == CurrentConfiguratorState.DEC)
            {
                this.CurrentConfiguratorState = CurrentConfiguratorState.AdditionalQAs;
                this.butFinish.IsEnabled = false;
                this.brdVisualization.Visibility = Visibility.Hidden;
                this.brdUnitDrawing.Visibility = Visibility.Hidden;
                SetActionButtonsEnabledAndVisibilityAndTooltip();
            }

            // This compares by reference the windowset held before the call with the one returned.
            // It must run before ProductSelectionWindowset is overwritten below.
            if ((this.CurrentConfiguratorState == CurrentConfiguratorState.MullQAs)
                                     && oParams.ProductSelectionWindowset != null
                                     && oParams.ProductSelectionWindowset != oReturn.ProductSelectionWindowset)
            {
                //A new window set has to be generated for any prior mull answers to be retained. Since window set generation won't occur until the user accepts the mull, accept mull should be disabled until all questions for the newly selected unit type are answered.
                buttonAcceptMull.IsEnabled = false;
            }

            this.ProductSelectionWindowset = oReturn.ProductSelectionWindowset;

            UpdateDrawing();

            RefreshQuestionsDuringProductSelection();

            // The selection is complete when the business logic returns a negative next index, or
            // when in MullQAs a windowset exists and every question in the section is answered.
            // Then AdditionalQAs runs the change workflow, MullQAs re-enables accept mull, and
            // PRQAs adds the windowset and enters DEC. A null windowset does nothing.
            if ((oReturn.NewQuestionIndex < 0) || (((this.CurrentConfiguratorState == CurrentConfiguratorState.MullQAs))
                                                   && (this.ProductSelectionWindowset != null)
                                                   && (BusinessLogicQandA.AllQuestionsInSectionAnswered(this._productSelectionSection))))
            {
                if (this.ProductSelectionWindowset != null)
                {
                    if (CurrentConfiguratorState == CurrentConfiguratorState.AdditionalQAs)
                    {
                        PerformChangeWorkflow(oReturn.ApplyLineDefaults);
                    }
                    else if (CurrentConfiguratorState == CurrentConfiguratorState.MullQAs)
                    {
                        buttonAcceptMull.IsEnabled = true;
                    }
                    else if (CurrentConfiguratorState == CurrentConfiguratorState.PRQAs)
                    {
                        bool bIsChangingUnit = false;
                        // RunLogicForWindowSetAdd receives this reference by ref and may replace
                        // it. The brand is taken from the possibly replaced reference.
                        AWindowGroup clonedWindowGroup = this.WindowGroup;

                        AddFormBusinessLogic.RunLogicForWindowSetAdd(out bIsChangingUnit, ref clonedWindowGroup, this.ProductSelectionWindowset, EUnitType.eFloorUnit,
                            null, Guid.Empty, _originalEditWindowGroup);

                        if (bIsChangingUnit)
                        {
                            SetWindowGroup(clonedWindowGroup);
                        }

                        AddFormBusinessLogic.PerformMullValidation(this.WindowGroup, this.ProductSelectionWindowset);

                        SetCurrentConfigurationBrandID(clonedWindowGroup.DataAccess.CurrentBrandID);
                        // Takeoff data is applied once after product selection and then nulled, so
                        // later selections do not apply it again.
                        if ((_configInfo.TouchQuoteParameters != null) &&
                            (_configInfo.TouchQuoteParameters.TakeOffData != null))
                        {
                            FromTakeoffAfterProductSelectionParameters fromTakeoffParams = new FromTakeoffAfterProductSelectionParameters();
                            fromTakeoffParams.WindowGroup = clonedWindowGroup;

                            fromTakeoffParams.TakeoffData = _configInfo.TouchQuoteParameters.TakeOffData;
                            fromTakeoffParams.WindowSetIndex = 0;

                            ((AVSALibrary)_configInfo.MainDataAccess.GetLibrary()).FromTakeoffAfterProductSelection(fromTakeoffParams);
                            _configInfo.TouchQuoteParameters.TakeOffData = null;
                        }

                        // This is treated as a new line's first configuration, with the
                        // line-default choice from the business call.
                        SetInDECMode(true, true, false, false, oReturn.ApplyLineDefaults);

                        // Only this path reports that a unit was added.
                        toReturn = TimedInfoOperation.AddWallUnit;
                    }
                }
            }
            return toReturn;
        }
        #endregion

        #region protected PerformChangeWorkflow(...)
        /// <summary>
        /// Replaces the selected unit with ProductSelectionWindowset. The in-place path runs when
        /// product selection is for a change workflow, is not a top-level clear-answers, and keeps
        /// the same brand. Otherwise a new window group is built for the windowset's brand. If
        /// stacking logic declines on the in-place path, nothing further happens and the state is
        /// left unchanged.
        /// </summary>
        private void PerformChangeWorkflow(bool? applyLineDefaults)
        {
            bool bSucceeded = false;
            bool bChangeUnitProcess = false;

            if (this.TentativeInitialConfigurationMethod != InitialConfigurationMethods.None)
            {
                //if we didn't get here via changing unit, we need to go back and record initial configuration method AFTER product selection is determined.   
                if (this.TentativeInitialConfigurationMethod == InitialConfigurationMethods.GuidedProductSelectionQA)
                { //need to determine if we're guiding down to a leaf node. if so, we want to record GuidedProductSelectionLeafNode
                    // A non-zero leaf node ID upgrades the method to
                    // GuidedProductSelectionLeafNode; zero keeps GuidedProductSelectionQA.
                    m_iSelectedGuidedProductSelectionNodeID = this.GetCurrentGuidedProductSelectionLeafNodeID();

                    if (m_iSelectedGuidedProductSelectionNodeID != 0)
                        this.TentativeInitialConfigurationMethod = InitialConfigurationMethods.GuidedProductSelectionLeafNode;
                }
                this.CompletedInitialConfigurationMethod = this.TentativeInitialConfigurationMethod;
            }

            // Clearing answers in a subconfigurator still takes the in-place path, while at top
            // level it forces a new group.
            bool bUseOriginalMethod = (this.ChangeWorkflowIsForClearAnswers == true) &&
                                      (this.IsSubconfigurator == false);

            // For example, if the new windowset's brand differs from the current group's, the else
            // branch rebuilds the group for the new brand, even in a change workflow.
            if ((this._productSelectionIsForChangeWorkflow)
                && (!bUseOriginalMethod)
                && (this.ProductSelectionWindowset.DataAccess.CurrentBrandID == WindowGroup.DataAccess.CurrentBrandID))
            {
                bool bDoCustom = false;
                // Side-by-side mulling uses the shared helper, and every other workflow uses the
                // standard stacking change below. Either returning true lets the change proceed.
                if (WindowGroup.MullingWorkflow == MullingWorkflows.SideBySide)
                {
                    if (ConfigurationHelper.PerformSideBySideStackingLogic(ProductSelectionWindowset, true, _selectedWindowsetIndex,
                        _mullingSitesForChangeWorkflow, false, null, BeforeStackingRulesDisplayedParameters.StackingRulesMode.Normal,
                        AddFormBusinessLogic, WindowGroup, this._configInfo, NumericDisplayParameters))
                    {
                        bDoCustom = true;
                    }
                }
                else
                {
                    if (PerformChangeLogicForStandardStackingCase())
                        bDoCustom = true;
                }

                if (bDoCustom == true)
                {
                    #region sync by call size

                    // Width syncing is checked against the whole window group and height syncing
                    // against the previously selected windowset. Both also require
                    // AllowSyncingByCallSize in the configuration.
                    bool bSyncPanelWidthOnByCallSize = (_configInfo.ConfiguratorAppConfig.AllowSyncingByCallSize &&
                         SyncWindowSetObjects.CanSyncByCallWidth(this.WindowGroup, 
                                                    _configInfo.ConfiguratorAppConfig.CustomDimensionNameWidth, 
                                                    false));

                    bool bSyncPanelHeightOnByCallSize = (_configInfo.ConfiguratorAppConfig.AllowSyncingByCallSize &&
                         SyncWindowSetObjects.CanSyncByCallHeight(this._selectedWindowset, 
                                                     _configInfo.ConfiguratorAppConfig.CustomDimensionNameHeight));

                    AWindowset awindowsetToBeWorkedOn = this.ProductSelectionWindowset;

                    // we don't run into the problem that the EditState is Add here. 
                    // the changed windowset was fisrt copied from the original selected windowset, so they share state.
                    SyncWindowSetObjects.SyncWindowSetData(this.WindowGroup, this._selectedWindowset, 
                        ref awindowsetToBeWorkedOn, false, 
                        _configInfo.ConfiguratorAppConfig.CustomDimensionNameWidth, 
                        _configInfo.ConfiguratorAppConfig.CustomDimensionNameHeight, 
                        bSyncPanelWidthOnByCallSize, bSyncPanelHeightOnByCallSize, SynchronizationContext.ProductSelection);

                    #endregion

                    // This is cleared once the in-place change has been fully applied.
                    WindowGroup.ChangingUnit = false;
                    bSucceeded = true;
                }
            }
            else
            {
                // Create a temporary new window set group for the new line item so that we don't ruin the
                // original line item.
                this.SetWindowGroup(AddFormBusinessLogic.GetNewWindowGroupFromExistingGroup(
                    _configInfo.AllDataAccess.All[this.ProductSelectionWindowset.DataAccess.CurrentBrandID], WindowGroup), false);
                WindowGroup.CopyLineItemInfoOnBrandChange(_originalEditWindowGroup);

                bool bIsChangingUnit = false;
                AWindowGroup clonedWindowGroup = this.WindowGroup;

                AddFormBusinessLogic.RunLogicForWindowSetAdd(out bIsChangingUnit, ref clonedWindowGroup, this.ProductSelectionWindowset, EUnitType.eFloorUnit,
                    null, Guid.Empty, _originalEditWindowGroup);

                if (bIsChangingUnit)
                {
                    SetWindowGroup(clonedWindowGroup);
                }

                AddFormBusinessLogic.PerformMullValidation(this.WindowGroup, this.ProductSelectionWindowset);

                SetCurrentConfigurationBrandID(clonedWindowGroup.DataAccess.CurrentBrandID);

                // This flag makes SetInDECMode below treat the result as a new line, and it clears
                // DEC-mode tracking.
                bChangeUnitProcess = true;
                bSucceeded = true;
            }

            if (bSucceeded)
            {
                if (!bChangeUnitProcess)
                {
                    // Product list follow-up runs only for the in-place change; in the new-group
                    // path this call is skipped.
                    BusinessLogicProductLists.AfterProductSelection(this.WindowGroup, this.ProductSelectionWindowset, true);
                }

                if (this.ChangeWorkflowIsForClearAnswers)
                {
                    this.ChangeWorkflowIsForClearAnswers = false;
                }

                // let's clear tracking of changes - this workflow fundamentally impacts DEC
                if (this._configInfo.UserConfigurationChanges != null)
                {
                    // cancel existing suggested changes for product selection unless we are configuring by
                    // product list
                    if (!_configInfo.ConfiguratorAppConfig.TrackProductSelectionChangesForDec)
                    {
                        // Add-mode suggestions are cancelled unless the configuration asks to keep
                        // tracking product-selection changes into DEC.
                        this._configInfo.UserConfigurationChanges.CancelTracking(UserConfigurationChangeWorkflows.AddMode);
                    }

                    // clear suggestions associated with change workflow
                    if (bChangeUnitProcess)
                    {
                        // DEC-mode suggestions are cleared only when a whole new group was built.
                        this._configInfo.UserConfigurationChanges.ClearTracking(UserConfigurationChangeWorkflows.DECMode);
                    }
                }

                if (this.TentativeInitialConfigurationMethod != InitialConfigurationMethods.None)
                {
                    //if we didn't get here via changing unit, we need to go back and record initial configuration method AFTER product selection is determined.   
                    this.CompletedInitialConfigurationMethod = this.TentativeInitialConfigurationMethod;
                }

                SwitchToDisplayQandAForCommonOverAllUnits();

                // firstTimeForConfiguration is false, so SetInDECMode does not promote the
                // tentative method again.
                SetInDECMode(bChangeUnitProcess, false, false, false, applyLineDefaults);
            }
        }

        /// <summary>
        /// Shows a wait cursor for the whole change and restores the previous cursor in finally,
        /// even on exceptions. The start call makes copies of the current and new windowsets.
        /// Stacking against the previous windowset happens only when one exists. A false result,
        /// from a cancelled stacking dialog or a failed custom step, rolls back through
        /// PerformChangeUnitCancel; true commits through PerformChangeUnitFinish.
        /// </summary>
        private bool PerformChangeLogicForStandardStackingCase()
        {
            Cursor oPreviouslySetCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;

            try
            {
                bool bRetVal = true;
                AWindowset windowsetCopyFromCurrent = null;
                AWindowset windowsetCopyFromNew = null;
                AddFormBusinessLogic.PerformChangeUnitStart(this.WindowGroup, this._selectedWindowsetIndex, this.ProductSelectionWindowset,
                    out windowsetCopyFromCurrent, out windowsetCopyFromNew);

                // New logic to handle the user adding the OTHER new unit to where this new one already sits!!!!!! 	Order should be this:
                // Go to stacking screen, with options defaulted, if any, to the switched position situation. Cancel out
                // returns to original unit type, delete, or cad add unit.
                Mull oMullToCreate = null;

                // For example, a selected index of 2 stacks against the windowset at index 1,
                // while index 0 has no predecessor and takes the not-stacking path.
                if (this._selectedWindowsetIndex > 0)
                {
                    AWindowset oPreviousWindowset = this.WindowGroup.WindowSets[this._selectedWindowsetIndex - 1];
                    BeforeStackingRulesDisplayedParameters returnedValue;
                    AddFormBusinessLogic.PerformChangeUnitStackingStart(this.WindowGroup, this._selectedWindowsetIndex, this.ProductSelectionWindowset,
                        oPreviousWindowset, windowsetCopyFromCurrent,
                        out oMullToCreate, out returnedValue);

                    StackingRules oDefaultStackingRules = new StackingRules(ProductSelectionWindowset, oMullToCreate,
                        _configInfo.ConfiguratorAppConfig, new NumericDisplayParameters(_configInfo.DisplayMeasurementType, NumericDisplayParameters.BackendMeasurementType,
                        CommonFunctions.GetTolerance(MeasurementTypesFractionTolerance.Hundredths)), returnedValue);
                    // When the dialog is hidden or offers no choices, it is never shown. Its
                    // DialogResult then keeps the WinForms default None, which is not Cancel, so
                    // the default rules are applied.
                    if (_configInfo.ConfiguratorAppConfig.HideStackingRules != true && oDefaultStackingRules.UserHasChoices() == true)
                    {
                        // The cursor is switched to the default while the modal dialog is up and
                        // back to a wait cursor afterwards.
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
                        oDefaultStackingRules.ShowInTaskbar = false;
                        oDefaultStackingRules.ShowDialog();
                        System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;
                    }

                    if (oDefaultStackingRules.DialogResult != System.Windows.Forms.DialogResult.Cancel)
                    {
                        StackingTypes stackingLogicFlow = AddFormBusinessLogic.GetStackingLogicFlow(this.ProductSelectionWindowset, oDefaultStackingRules.eWideType);

                        if (stackingLogicFlow == StackingTypes.HWide || stackingLogicFlow == StackingTypes.VWide)
                        {
                            // HWide passes 1 as the count and VWide passes the previous
                            // windowset's NumberWide. For example, a previous NumberWide of 3
                            // under VWide passes 3.
                            AddFormBusinessLogic.DoMullXWide(this.WindowGroup, oPreviousWindowset,
                                (stackingLogicFlow == StackingTypes.HWide) ? 1 : oPreviousWindowset.NumberWide,
                                this.ProductSelectionWindowset, oMullToCreate, returnedValue, true, AnsweredBy.Customer);
                        }
                        else if (stackingLogicFlow == StackingTypes.Custom)
                        {
                            if (!ConfigurationHelper.DoCustom(this._configInfo, AddFormBusinessLogic, returnedValue, NumericDisplayParameters, false))
                            {
                                bRetVal = false;
                            }
                        }
                    }
                    else
                    {
                        bRetVal = false;
                    }
                }
                else
                {
                    AddFormBusinessLogic.PerformChangeUnitNotStacking(this.ProductSelectionWindowset);
                }

                if (!bRetVal)
                {
                    // The rollback uses the copy made from the new windowset at the start of the
                    // change.
                    AddFormBusinessLogic.PerformChangeUnitCancel(this.WindowGroup, this._selectedWindowsetIndex, windowsetCopyFromNew);

                    return bRetVal;
                }

                AddFormBusinessLogic.PerformChangeUnitFinish(this.WindowGroup, this.ProductSelectionWindowset, this._selectedWindowsetIndex);
                return bRetVal;
            }
            finally
            {
                Mouse.OverrideCursor = oPreviouslySetCursor;
            }
        }
        #endregion

        #region protected SetInDECMode(...)
        /// <summary>
        /// Returns 0 when there is no product-selection section. Callers treat 0 as "no leaf node
        /// reached".
        /// </summary>
        private int GetCurrentGuidedProductSelectionLeafNodeID()
        {
            if (this._productSelectionSection != null)
            {
                return ItemBusinessLogic.GetSelectedGuidedProductSelectionLeafNodeID(this._productSelectionSection);
            }
            else
            {
                return 0;
            }
        }

        /// <summary>
        /// Moves the control into the DEC state. It clears product list selections, recomputes the
        /// step set, promotes the tentative method on the first configuration and always resets it
        /// to None. For a new line it runs BetweenInitialProductSelectionAndDEC. Then it sets the
        /// state, rebuilds caches and refreshes the screen through UpdateTheWorld.
        /// </summary>
        private void SetInDECMode(bool forNewLine, bool firstTimeForConfiguration, bool isFinishAndCopy, bool applyingFavorite, bool? applyLineDefaults = null)
        {
            this._configInfo.ProductListSelections = null;

            // The previous step set is passed in along with the window group.
            this._possibleStepSet = BusinessLogicDEC.GetStepsForConfiguration(this._configInfo.WindowGroup, this._possibleStepSet);

            if ((firstTimeForConfiguration == true) &&
                (this.TentativeInitialConfigurationMethod != InitialConfigurationMethods.None))
            {
                //No back door recorded initial configuration methods for DEC

                if (this.TentativeInitialConfigurationMethod == InitialConfigurationMethods.GuidedProductSelectionQA)
                { //need to determine if we're guiding down to a leaf node. if so, we want to record GuidedProductSelectionLeafNode
                    m_iSelectedGuidedProductSelectionNodeID = this.GetCurrentGuidedProductSelectionLeafNodeID();

                    if (m_iSelectedGuidedProductSelectionNodeID != 0)
                        this.TentativeInitialConfigurationMethod = InitialConfigurationMethods.GuidedProductSelectionLeafNode;
                }

                this.CompletedInitialConfigurationMethod = this.TentativeInitialConfigurationMethod;
            }
            // This reset happens on every call, so the next product selection starts without a
            // tentative method.
            this.TentativeInitialConfigurationMethod = InitialConfigurationMethods.None;

            // The list starts empty. It is replaced by the business call's output, and then by any
            // pending ChangeProductFailureMessages.
            LimitationList oFailureMessages = new LimitationList();

            if (forNewLine == true)
            {
                try
                {
                    AWindowGroup screenReadyWindowGroup = null;
                    NomenclatureRoles oNomenclatureRole = NomenclatureRoles.NotSet;

                    // Only the assessment tool supplies a screen-ready group and a nomenclature
                    // role; otherwise they stay null and NotSet.
                    if (this.Context == ConfigurationSessionContexts.AssessmentTool)
                    {
                        screenReadyWindowGroup = this._assessmentWindowGroup;
                        oNomenclatureRole = NomenclatureRoles.Assessment;
                    }

                    GlobalChangeList globalChangeList = new GlobalChangeList();

                    // A null value skips both the performance record and the conversion of
                    // suggestions into global changes.
                    if (applyLineDefaults != null)
                    {
                        if (CanRecordPerformanceData == true)
                        {
                            OperationType oPerformanceRecordType = applyLineDefaults == true ? OperationType.DECApplyLineDefaults : OperationType.DECDontApplyLineDefaults;
                            AddPerformanceDataStatic.AddPerformanceDataObject.InsertPerformanceRecordOperationTotals(
                                oPerformanceRecordType, true, ConfiguratorTypes.LabelingEngine, 1, true, this.WindowGroup.DataAccess.CurrentBrandID);
                        }

                        if ((applyLineDefaults == true) &&
                            (this._configInfo.UserConfigurationChanges != null))
                        {
                            List<UserConfigurationChange> lsSuggestedChanges = this._configInfo.UserConfigurationChanges.GetSuggestedChanges(UserConfigurationChangeWorkflows.DECMode);

                            foreach (UserConfigurationChange oChange in lsSuggestedChanges)
                            {
                                // Only suggestions for the current brand are used. Each becomes a
                                // GlobalChange with MatchUnanswered true, so it fills only
                                // unanswered questions.
                                if (WindowGroup.DataAccess.CurrentBrandID == oChange.BrandID)
                                {
                                    globalChangeList.Add(new GlobalChange()
                                    {
                                        MatchUnanswered = true,
                                        Name = oChange.Question,
                                        ReplacementValue = oChange.Answer
                                    });
                                }
                            }
                        }
                    }

                    BusinessLogicDEC.BetweenInitialProductSelectionAndDEC(this.WindowGroup, screenReadyWindowGroup, out oFailureMessages,
                        this._configInfo.SpecialOrderUnitByDefault, ref this._windowPreferencesUsed, ref this._grillePreferencesUsed, oNomenclatureRole, globalChangeList, null, applyingFavorite);
                }
                catch (Exception ex)
                {
                    // The error is reported and the method carries on into DEC, with whatever
                    // failure messages exist, possibly the empty list.
                    this.ParentWindow.DisplayErrorHandlerForm(ex);
				}

                // For EmptyWindowGroupsAreCustomProcess we simulate a finish
                if (this._configInfo.ConfiguratorAppConfig.EmptyWindowGroupsAreCustomProcess && ZALDETIA.ParadigmPlus.WindowGroup.IsWindowGroupEmpty(WindowGroup))
                {
                    // Calling the finish handler with null arguments simulates the user pressing
                    // Finish.
                    butFinish_Click(null, null);

                    // At least one mull window group must exist so the custom-process flags below
                    // have something to be set on.
                    if (WindowGroup.mullWindowGroups.Count == 0)
                    {
                        MullWindowGroups mullWindowGroup = new MullWindowGroups();
                        mullWindowGroup.CommonDLL = new VSACommon();
                        mullWindowGroup.WrappingDLL = new VSAWrapping();
                        mullWindowGroup.WrappingDLL.QuestionGroups = new QuestionGroupList();
                        WindowGroup.mullWindowGroups.Add(mullWindowGroup);
                    }

                    foreach (AMullWindowGroup oMullWindowGroup in WindowGroup.mullWindowGroups)
                    {
                        oMullWindowGroup.CommonDLL.CustomProcess = true;
                        oMullWindowGroup.CommonDLL.UserSelectedCustomProcess = true;
                    }

                    // The early return skips setting the DEC state, rebuilding caches and
                    // UpdateTheWorld.
                    return;
                }
            }

            if (this._configInfo.ChangeProductFailureMessages != null)
            {
                // Pending failure messages from a product change take precedence and are consumed
                // once by nulling the source.
                oFailureMessages = this._configInfo.ChangeProductFailureMessages;
                this._configInfo.ChangeProductFailureMessages = null;
            }

            this.CurrentConfiguratorState = CurrentConfiguratorState.DEC;

            if (this._configInfo.ReadOnly == false)
            {
                // Finish stays disabled for read-only sessions.
                this.butFinish.IsEnabled = true;
            }

            //Make sure caches for visibility (memoized rules) are rebuilt - if the user hit Back, then everything that goes down the same path would have cached values.
            this.WindowGroupTipToTipDimensionIDs = new Dictionary<int, Guid>();
            this.WindowSetStaticPropIDs = new Dictionary<Guid, Dictionary<int, Guid>>();
            this.WindowSetDimensionCache = new Dictionary<Guid, Dictionary<Guid, Guid>>();
            this.HorizontalMullExtensibleQuestionsCache = new Dictionary<int, Guid>();
            this.VerticalMullExtensibleQuestionsCache = new Dictionary<int, Guid>();
            this.WrappingQuestionCache = new Dictionary<Guid, Dictionary<Guid, Guid>>();
            this.WrappingCategoryCache = new Dictionary<Guid, Dictionary<Guid, Guid>>();
			// All memoized lookup caches are replaced with empty ones, so visibility rules are
			// evaluated afresh.
			ClearDiffersBreakoutQuestions();

            if (this.OldQASnapshots != null)
            {
                this.OldQASnapshots.Clear();
            }

            UpdateTheWorld(false, false, firstTimeForConfiguration, true, null, oFailureMessages);

            if (forNewLine == true)
            {
                // iCount counts the preferences for the current brand, and only whether it is
                // above zero is passed on. The question count stays null when the section or its
                // subquestions are missing.
                int iCount = this.WindowGroup.DataAccess.GetPreferences(new List<int>() { this.WindowGroup.DataAccess.CurrentBrandID }).Count;
                int? productSelectionSectionNumberOfQuestions;
                productSelectionSectionNumberOfQuestions = new int?();
                if (_productSelectionSection != null && _productSelectionSection.SubQuestions != null)
                    productSelectionSectionNumberOfQuestions = this._productSelectionSection.SubQuestions.Count;

                BusinessLogicDEC.CalculateInitalQuestionMetrics(this.WindowGroup.DataAccess.CurrentBrandID, productSelectionSectionNumberOfQuestions
                    ,this._questionSectionInformationListForEndUserDisplay
                    , (iCount > 0));
            }

            if (isFinishAndCopy)
            {
                // Only the finish-and-copy path jumps to a step: the one returned for 0. If there
                // is none, no step is selected.
                StepInformation oStepInformation = this._stepsForEndUserDisplay.GetNextStep(0);

                if (oStepInformation != null)
                {
                    this.SelectStep(oStepInformation.ID, oStepInformation.DisplayName, true);
                }
            }

        }
        #endregion

        #region protected InitializeDrawingControl(...)
        /// <summary>
        /// The DrawingContainerInitialized guard makes this run only once per container, so the
        /// event handlers below are attached a single time. Construction parameters come from the
        /// shared config, context and subconfigurator information. Drawing settings are applied
        /// after initialization.
        /// </summary>
        private void InitializeDrawingControl()
        {
            if (this.ctrlDrawingContainer.DrawingContainerInitialized == false)
            {
                #region DrawingControl_ConstructionParameters
                ZALDETIA.Controls.RenderControl.RenderControlConstructionParameters oParams =
                    GetRenderControlConstructionParams(_configInfo, true, Context, SubconfiguratorContextInformation);
                #endregion

                #region InitializeDrawingControl
                bool bHideExpandImage;
                if (this._configInfo.User != null)
                {
                    // The expand-image flag passed on is true when the security check for
                    // HideExpandImageButton returns false. With no user it is false.
                    bHideExpandImage = (this._configInfo.User.ValidateSecurity("HideExpandImageButton") == false);
                }
                else
                {
                    bHideExpandImage = false;
                }

                this.ctrlDrawingContainer.InitializeDrawingControl(oParams, bHideExpandImage, true, this.CanRecordPerformanceData);
                #endregion

                #region ApplyDrawingConfigurationSettings
                this.ctrlDrawingContainer.ApplyDrawingConfigurationSettings(_configInfo, Context);
                #endregion

                // The DXF generation events are forwarded to handlers on _configInfo, while image
                // selection and the large-image view are handled by this control.
                this.ctrlDrawingContainer.BeforeDXFGeneration += new Controls.RenderControl.RenderControl.DXFGenerationHandler(this._configInfo.DrawingRenderControl_BeforeDXFGeneration);
                this.ctrlDrawingContainer.AfterDXFGeneration += new Controls.RenderControl.RenderControl.DXFGenerationHandler(this._configInfo.DrawingRenderControl_AfterDXFGeneration);
                this.ctrlDrawingContainer.BeforeSelectedOrUnselectedImage += new Controls.RenderControl.RenderControl.BeforeSelectedOrUnselectedImageHandler(this.CtrlDrawingContainer_BeforeSelectedOrUnselectedImage);
                this.ctrlDrawingContainer.ViewLargeImage += ctrlDrawingContainer_ViewLargeImage;
            
                // The simple-dimension display follows the parent window's configurator
                // preferences at the time of initialization.
                this.ctrlDrawingContainer.ShowSimpleUnitDimensions = ParentWindow.ConfiguratorPreferences.ShowSimpleUnitDimensions;
            }
        }
        #endregion
        #endregion
	}
	#endregion
}
