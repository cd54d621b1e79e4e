using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Reflection;
using System.Runtime.InteropServices.ComTypes;
using System.Threading;
using System.Windows.Ink;
using static ZALDETIA.CommonLibrary.PerformanceData.AddPerformanceDataStatic;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Drawing.Drawing2D;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>
    /// Interaction logic for UXConfiguratorControl.xaml
    /// </summary>
    public partial class UXConfiguratorControl : UserControl, IUnitIsCompleteDisplayHost
    {
        #region Events Functions

        /// <summary>
        /// Select an answer for a question and perform all logic when this happens.
        /// </summary>
        /// <param name="oSource">The answer to select.</param>
        /// <param name="bClearAnswers">true to indicate there should be no answer selected. (Clear all selected answers)</param>
        /// <param name="answeredBy">Who or what the answer's events are attributed to.</param>
        private void SelectAnswer(ISelectedAnswerWPF oSource, bool bClearAnswers, AnsweredBy answeredBy)
        {
            {
                ParadigmPerformance counter = null;
                if (Configuration.ParadigmPerformanceList != null &&
                    !bClearAnswers &&
                    SelectedQuestion != null &&
                    SelectedQuestion.QuestionInfo != null &&
                    oSource != null &&
                    oSource.AnswerTag != null)
                {
                    string counterName = "SelectAnswer:" + SelectedQuestion.QuestionInfo.QuestionText + ":" + oSource.AnswerTag.AnswerText;
                    counter = Configuration.ParadigmPerformanceList.AddCounter(counterName, "How long it took to apply an answer for a question");
                    counter.Start();
                }
                RevertControlClickMode();
                HandleSaveTextEntryWhenTryPerformAction(null);

                SetupClearAnswersButton(new ClearAnswersButtonSetupParams(bClearAnswers, IsSubconfigurator, false, Context, Configuration.ReadOnly));

                TimedInfoOperation enumTimedInformation = 0;
                DateTime StartTime = DateTime.Now;
                DateTime oEndTime = DateTime.Now;

                bool bRebreakout = false;
                bool bRequestRequestionBeforeRebreakouts = false;
                bool forceingRequestions = false;
                Cursor oCursor = Mouse.OverrideCursor;
                System.Windows.Input.Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;

                bool bWasSelectedBeforeChange = false;

                if (oSource != null)
                {
                    bWasSelectedBeforeChange = oSource.Selected;
                }

                string sWarrantyType = null;

                if (ChangeWindowGroupIfNomenclatureSection(SelectedQuestion))
                {
                    SetInNomenclatureMode(false, true);
                }

                if (oSource != null && SelectedQuestion != null)
                {
                    ConfigurationSessionHelper.TrackEditsForGlobalChanges(Configuration.UserConfigurationChanges,
                                                                           Configuration.AllDataAccess,
                                                                           SelectedQuestion.QuestionInfo, false, null,
                                                                           oSource.Selected, oSource.AnswerTag, WindowGroup,
                                                                           IsSubconfigurator, false);
                }

                if (Configuration.ConfiguratorAppConfig.CanViewQAScriptHistory)
                {
                    ConfigurationSessionHelper.ClearAllQAHistoryLogs(this.WindowGroup);
                    ConfigurationSessionHelper.ClearAllQAHistoryLogs(_nomenclatureWindowGroup);
                }

                //Call Business Logic Here to apply logic.

#if !debug
			try
#endif
                {
                    if (bClearAnswers)
                    {
                        enumTimedInformation = HandleProductSelectionSelected(oSource, null, true);
                    }
                    else if (oSource.AnswerTag.TreeNode != null ||
                       (oSource.AnswerTag.ProductTreeImageKind.HasValue
                           && oSource.AnswerTag.ProductTreeImageKind.Value == ProductTreeImageType.Undefined) ||
                              SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.ProductType ||
                              SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.ProductSeries ||
                              SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.ModelNumber ||
                               SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.BrandType

                        )
                    {
                        enumTimedInformation = HandleProductSelectionSelected(oSource, null, false);
                    }
                    else if (oSource.AnswerTag.ProductTreeImageKind.HasValue
                        && oSource.AnswerTag.ProductTreeImageKind.Value == ProductTreeImageType.QuickCodeGroup)
                    {
                        QuickCodeInTree QuickCodeGroup = (QuickCodeInTree)oSource.AnswerTag.ProductTreeImage;
                        PerformQuickCode(QuickCodeGroup.QuickCode);
                    }
                    else if (SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.MyFavorite)
                    {
                        int? favoriteId = oSource.AnswerTag.IntID;
                        if (favoriteId != null && favoriteId > 0)
                        {
                            Favorite chosenFavorite = Configuration.BraberenApplicationObject.DataAccess.GetUserFavorite(favoriteId.Value, true);
                            ConvertMyFavoriteToWindowGroup(chosenFavorite);
                        }
                    }
                    else if (SelectedQuestion.QuestionInfo.QuestionClass == QuestionClass.Nomenclature_Brand)
                    {
                        if (oSource.AnswerTag.AnswerText.Trim() == string.Empty)
                        {
                            _nomenclatureBrandIDFilterAnswer = null;
                        }
                        else
                        {
                            _nomenclatureBrandIDFilterAnswer = oSource.AnswerTag;
                        }
                        bRequestRequestionBeforeRebreakouts = true;
                    }
                    else
                    {
                        BusinessLogicQandA.ApplyMultiChoiceNonProductSelectionAnswer(
                            (oSource.AlternateQuestionSource != null ? oSource.AlternateQuestionSource : SelectedQuestion.QuestionInfo),
                        oSource.AnswerTag, ref bRequestRequestionBeforeRebreakouts,
                        ref bRebreakout, ref forceingRequestions, ref enumTimedInformation,
                        ref sWarrantyType, GetTipToTipDimensionListForCurrentQuestion(),
                        WindowGroup, NumericDisplayParameters, ForceDiffersBreakoutsForQuestions,
                        BusinessLogicWrapping, GetWrappingIndexForCurrentQuestion(), answeredBy);

                        if (IsSubconfigurator)
                        {
                            if (ctrlDrawingContainer.DrawingContainerInitialized && ctrlDrawingContainer.HasDrawingPrimes() == false)
                            {
                                SetActiveImageItems(BusinessLogicDEC.GetWindowsAndMullIDsForWindowset(_selectedWindowset), false);
                            }
                        }
                    }

                    if (oSource != null)
                    {
                        ConfigurationSessionHelper.PerformCustomLogicForAnswerSelection(
                            oSource.AnswerTag,
                            this.WindowGroup,
                            SelectedQuestion.QuestionInfo,
                            Configuration,
                            ref bRequestRequestionBeforeRebreakouts);
                    }

                    oEndTime = System.DateTime.Now;
                }
#if !debug
			catch(Exception ex)
			{
				ParentForm.DisplayErrorHandlerForm(ex);
			}
			finally
#endif
                {
                    Mouse.OverrideCursor = oCursor;
                }

                if (bRequestRequestionBeforeRebreakouts)
                {
                    UpdateTheWorld(forceingRequestions, true, null, false, !bWasSelectedBeforeChange, sWarrantyType);
                }
                else
                {
                    if (bRebreakout)
                    {
                        SelectAppropriateQuestion(new QuestionInfoForReselection(SelectedQuestion), true, sWarrantyType,
                                                  QuestionSelectedScrollBehavior.ScrollToMiddleIfInBottomHalf);
                    }
                    else if (m_oAnswerShowingPreview != null)
                    {
                        //we need to make the performance data bar update because no logic actually ran, but this visually was an answer that got applied
                        RedrawDefaultRenderControl(null, null);
                    }
                }

                if (CanRecordPerformanceData && enumTimedInformation != 0)
                {
                    // We either want to record 
                    //  1) all of the time it takes to run a logic flow, 
                    //      or 
                    //  2) record the time it takes for only the section that was timed (GetCalculatedsDimensionLogic only right now...)
                    if (!Configuration.ConfiguratorAppObject.AppConfig.TimeBusinessLogicOnlyForPerformanceData)
                    {
                        oEndTime = System.DateTime.Now;
                    }

                    AddPerformanceDataObject.InsertConfiguratorPerformanceRecordTimed(StartTime, oEndTime,
                                                                                   enumTimedInformation,
                                                                                   true,
                                                                                   ConfiguratorTypes.ParadigmPlus,
                                                                                   string.Empty,
                                                                                   Configuration.ConfiguratorAppObject.ConfiguratorSessionID,
                                                                                   true, this.WindowGroup.DataAccess.CurrentBrandID);
                }

                ReSizeAnswerControlsForGrid();
                if (counter != null)
                {
                    counter.Stop();
                }
            }
        }

        private void HandleWindowsetSelectedForMulling(AWindowset chosenWindowSet)
        {
            bool stackLikeThings;
            if (SubconfiguratorContextInformation.IsStacking)
            {
                stackLikeThings = true;
            }
            else
            {
                stackLikeThings = SubconfiguratorContextInformation.MullingSites.Count > 0;
            }

            //User has some screens they can configure about the window set
            if (chosenWindowSet.ShowLayoutQuestions && chosenWindowSet.VisibleLayoutQuestions(!stackLikeThings) > 0)
            {
                StandardList L_oLayoutFields = new StandardList();
                bool isShipSetOnlyWindowSet = false;
                bool isSizeChangeOnlyWindowSet = !stackLikeThings;
                AWindowset assessmentWindowset = null;
                if (EnableAssessmentMulling)
                {
                    assessmentWindowset = this.GetAssessmentWindowGroup(TQWinAssessmentTypes.MullOrderWin).WindowSets[0];
                }

                using (ZALDETIA.ParadigmPlus.UI.UnitInformation unitInformationForm = new ZALDETIA.ParadigmPlus.UI.UnitInformation(chosenWindowSet, L_oLayoutFields, isShipSetOnlyWindowSet, isSizeChangeOnlyWindowSet, Configuration.FormIcon, Configuration.ConfiguratorAppObject,
                                FindNumberWideFromAssessment(chosenWindowSet, assessmentWindowset)))
                {
                    unitInformationForm.ShowInTaskbar = false;
                    if (unitInformationForm.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                    {
                        return;
                    }
                }
            }

			if (SubconfiguratorContextInformation.IsStacking)
			{
				//May need to put something in here if/when we need to actually fill out mull information
				Mull chosenMull;
                BeforeStackingRulesDisplayedParameters stackingRulesDisplayedParameters;
					
				AddFormBusinessLogic.PerformStackingSetup(WindowGroup, chosenWindowSet, SubconfiguratorContextInformation.LowerWindowset, out chosenMull, out stackingRulesDisplayedParameters);

				StackingRules frmStackingRules = new StackingRules(chosenWindowSet, chosenMull, Configuration.ConfiguratorAppConfig,
					new NumericDisplayParameters(Configuration.DisplayMeasurementType, NumericDisplayParameters.BackendMeasurementType,
						CommonFunctions.GetTolerance(default(MeasurementTypesFractionTolerance))),
					stackingRulesDisplayedParameters);
				frmStackingRules.Icon = Configuration.FormIcon;

				//if user doesn't have to set these config values at all, we don't want to 
				//show the form (personal preference log 2743)
				if (Configuration.ConfiguratorAppConfig.HideStackingRules == false && frmStackingRules.UserHasChoices())
				{
					System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
					frmStackingRules.ShowInTaskbar = false;
					frmStackingRules.ShowDialog();
				}

				//If we didn't cancel, then we need to set up Stacking Rules for this new unit... 
				if (frmStackingRules.DialogResult != System.Windows.Forms.DialogResult.Cancel)
				{
					Cursor oCursor = Mouse.OverrideCursor;
					Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
					try
					{
						StackingTypes enumStackingTypes = AddFormBusinessLogic.GetStackingLogicFlow(chosenWindowSet, frmStackingRules.eWideType);

						switch (enumStackingTypes)
						{
							case StackingTypes.Stack:
							case StackingTypes.NextTo:
								AddFormBusinessLogic.DoMullXWide(this.WindowGroup, SubconfiguratorContextInformation.LowerWindowset, (enumStackingTypes == StackingTypes.NextTo) ? 1 : SubconfiguratorContextInformation.LowerWindowset.NumberWide,
									chosenWindowSet, chosenMull, stackingRulesDisplayedParameters, true, AnsweredBy.Configurator);
								break;
							case StackingTypes.Band:
								if(ConfigurationHelper.DoCustom(Configuration, AddFormBusinessLogic, stackingRulesDisplayedParameters, NumericDisplayParameters, false) == false)
								{
									this.WindowGroup.WindowSets.Remove(chosenWindowSet);
									System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
									return;
								}
								break;
						}
						
						AddFormBusinessLogic.RunPostStackingLogic(this.WindowGroup, chosenWindowSet);
					}
					finally
					{
						Mouse.OverrideCursor = oCursor;
					}

					this.WindowGroup.StackingInProgress = false;

					Context = ConfigurationSessionContexts.ModifyChosenUnit;
					UpdateCloseButtonText();
                    ShowOrHideAdditionalButton();
					SetInDECMode(false, BusinessLogicDEC.GetWindowsAndMullIDsForWindowset(chosenWindowSet), false);
				}
				else
				{
					this.WindowGroup.WindowSets.Remove(chosenWindowSet);
				}
			}
			else
			{
				Cursor oCursor = Mouse.OverrideCursor;
				Mouse.OverrideCursor = System.Windows.Input.Cursors.Wait;
				try
				{
					if (ConfigurationHelper.PerformSideBySideStackingLogic(
						chosenWindowSet,
						false,
						-1,
						SubconfiguratorContextInformation.MullingSites,
						false,
						null,
						BeforeStackingRulesDisplayedParameters.StackingRulesMode.Normal,
						AddFormBusinessLogic,
						this.WindowGroup,
						Configuration,
						NumericDisplayParameters
						))
					{
						this.WindowGroup.StackingInProgress = false;

						Context = ConfigurationSessionContexts.ModifyChosenUnit;
						UpdateCloseButtonText();
                        ShowOrHideAdditionalButton();
						LimitationList failedNomenclature = null;

						if (AssessmentWindowGroup != null && WindowGroup != AssessmentWindowGroup)
						{
							if (AssessmentWindowGroup.WindowSets.Count > 0)
							{
								this.WindowGroup.CalcMullWindowGroups(false);

								//Try Nomenclature passively to get failures...can't construct the limitations itself because it is going to have a limit of 1 per window set
								QAPairList arlAssessmentFailures;
								DimensionList loRuleFailures;
								LimitationList lo_FailedPoints;

								UpdateLayoutQuestionList lo_UpdateLayoutQuestionList = null;
								BusinessLogicNomenclature.ApplyNomenclature(AssessmentWindowGroup, WindowGroup, false, out arlAssessmentFailures, out loRuleFailures, out lo_FailedPoints, ref lo_UpdateLayoutQuestionList, true, null, null, NomenclatureRoles.Target, null, false, WindowGroup.WindowSets.Count - 1, true);

								BusinessLogicDEC.ConstructFailedNomenclatureLimitations(AssessmentWindowGroup, loRuleFailures, arlAssessmentFailures, ref failedNomenclature);
								chosenWindowSet.SourceAssessment = TQWinAssessmentTypes.MullOrderWin;
							}
						}
						SetInDECMode(false, BusinessLogicDEC.GetWindowsAndMullIDsForWindowset(chosenWindowSet), false, false, false, null, failedNomenclature);
					}
				}
				finally
				{
					Mouse.OverrideCursor = oCursor;
				}
			}
		}

        /// <summary>
        /// Finds the number wide answer of the target windowset whose value matches
        /// the number wide answer currently chosen on the source windowset.
        /// </summary>
        Answer FindNumberWideFromAssessment(AWindowset target, AWindowset source)
        {
            if (target == null || source == null) { return null; }
            
            Question nwSrc = GetNumberWideQuestion(source);
            if (nwSrc == null) { return null; }

            Question nwTarget = GetNumberWideQuestion(target);
            if (nwTarget == null) { return null; }

            Answer srcAnswer = nwSrc.CurrentAnswer;
            if (srcAnswer == null) { return null; }

            foreach (Answer ans in nwTarget.Answers)
            {
                if (srcAnswer.FloatValue == ans.FloatValue)
                {
                    return ans;
                }
            }            
            return null;
        }

        Question GetNumberWideQuestion(AWindowset windowset)
        {
            Question q;

            foreach (var lay in windowset.LayoutQuestions)
            {
                q = lay;
                if (q.LayoutQuestionType == LayoutQuestionTypes.NumberWide)
                {
                    return q;
                }
            }
            return null;
        }
        private DimensionList GetTipToTipDimensionList(QuestionControlWPF questionInformation)
        {
            DimensionList loDimensionList = new DimensionList();
            if (questionInformation.QuestionInfo.QuestionClass == QuestionClass.WindowGroupDimension)
            {
                foreach (var oControlWPF in DimensionsSection.GetQuestionControls())
                {
                    if (oControlWPF.QuestionInfo.Windowset == questionInformation.QuestionInfo.Windowset
                        && oControlWPF.QuestionInfo.QuestionClass == QuestionClass.WindowGroupDimension)
                    {
                        loDimensionList.Add(oControlWPF.QuestionInfo.Dimension);
                    }
                }
            }
            else if (questionInformation.QuestionInfo.QuestionClass == QuestionClass.WindowGroupGapDimension)
            {
                foreach (var oControlWPF in DimensionsSection.GetQuestionControls())
                {
                    if (oControlWPF.QuestionInfo.QuestionClass == QuestionClass.WindowGroupGapDimension)
                    {
                        loDimensionList.Add(oControlWPF.QuestionInfo.Dimension);
                    }
                }
            }

            return loDimensionList;
        }



        private QuestionControlWPF GetPreviousQuestion(QuestionControlWPF RelativeToQuestion, bool skipLockedQuestions)
        {
            QuestionControlWPF oPreviousQuestion = null;

            if (RelativeToQuestion != null)
            {
                if (skipLockedQuestions == true)
                {
                    foreach (var oQuestionControlWPF in EnumerateQuestionsPrevious(RelativeToQuestion))
                    {
                        if (!oQuestionControlWPF.QuestionInfo.IsLocked)
                        {
                            return oQuestionControlWPF;
                        }
                    }
                }
                else
                {
                    //Drill down to find one at the top level only.
                    QuestionHeaderControlWPF oQuestionHeaderControlWPF = RelativeToQuestion.ParentSection;
                    while (oQuestionHeaderControlWPF.ParentSection != null)
                    {
                        oQuestionHeaderControlWPF = oQuestionHeaderControlWPF.ParentSection;
                    }

                    QuestionControlWPF oPreviousHeaderQuestion = null;
                    foreach (var oQuestionControlWPF in oQuestionHeaderControlWPF.GetQuestionControls())
                    {
                        if (oQuestionControlWPF == RelativeToQuestion)
                        {
                            oPreviousQuestion = oPreviousHeaderQuestion;
                            break;
                        }
                        oPreviousHeaderQuestion = oQuestionControlWPF;
                    }

                    if (oPreviousQuestion == null)
                    {
                        for (int i = stackPanelAccordion.Children.IndexOf(oQuestionHeaderControlWPF) - 1; oPreviousQuestion == null && i >= 0; i--)
                        {
                            oPreviousQuestion = ((QuestionHeaderControlWPF)stackPanelAccordion.Children[i]).GetQuestionPreviousTo(null);
                        }
                    }
                }
            }

            return oPreviousQuestion;
        }

        private QuestionControlWPF GetFirstAutoAdvanceQuestion(out bool IsVeryFirstQuestion)
        {
            IsVeryFirstQuestion = false;
            QuestionControlWPF oFirstAutoAdvanceQuestion = null;
            QuestionControlWPF oFirstQuestion = null;
            for (int i = 0; i < stackPanelAccordion.Children.Count; i++)
            {
                QuestionHeaderControlWPF oQuestionHeaderControlWPF = (QuestionHeaderControlWPF)stackPanelAccordion.Children[i];
                if (oQuestionHeaderControlWPF != NomenclatureSection) //We don't want to check nomenclature questions if we are moving on from an arrow key or something like that.
                {
                    bool oShowHiddenQuestions = false;
                    if (oQuestionHeaderControlWPF == ProductSelectionSection)
                    {
                        oShowHiddenQuestions = true;
                    }

                    foreach (var oQuestionControlWPF in oQuestionHeaderControlWPF.GetQuestionControls(oShowHiddenQuestions))
                    {
                        if (oFirstQuestion == null)
                        {
                            oFirstQuestion = oQuestionControlWPF;
                        }

                        bool ShowUntilAtLeastOneAnswerIsSelectedOverride = (bool)Configuration.ConfiguratorAppConfig.AutoAdvanceToAnyProperty;
                        if ((bool)!Configuration.ConfiguratorAppConfig.UseSimplifiedDefaultFocus
                            && oQuestionHeaderControlWPF == DimensionsSection)
                        {
                            if (QuestionClassStatic.IsWindowGroupDimensionType(oQuestionControlWPF.QuestionInfo.QuestionClass) ||
                                QuestionClassStatic.IsWindowSetDimensionType(oQuestionControlWPF.QuestionInfo.QuestionClass))
                            {
                                ShowUntilAtLeastOneAnswerIsSelectedOverride = false;
                            }
                        }

                        if (BusinessLogicQandA.StopAtQuestionForAutoAdvance(oQuestionControlWPF.QuestionInfo, ShowUntilAtLeastOneAnswerIsSelectedOverride == false, false))
                        {
                            oFirstAutoAdvanceQuestion = oQuestionControlWPF;
                            break;
                        }
                        else if (oFirstAutoAdvanceQuestion != null)
                        {
                            break;
                        }
                    }
                }

                if (oFirstAutoAdvanceQuestion != null)
                {
                    break;
                }
            }

            if (oFirstAutoAdvanceQuestion == null)
            {
                IsVeryFirstQuestion = true;
                oFirstAutoAdvanceQuestion = oFirstQuestion;
            }

            return oFirstAutoAdvanceQuestion;
        }

        private IEnumerable<QuestionControlWPF> EnumerateQuestionsPrevious(QuestionControlWPF StartingQuestion)
        {
            QuestionHeaderControlWPF oParentSection = null;

            if (StartingQuestion != null)
            {
                oParentSection = StartingQuestion.ParentSection;
                while (oParentSection.ParentSection != null)
                {
                    oParentSection = oParentSection.ParentSection;
                }

                bool bFound = false;
                foreach (var oQuestionControlWPF in oParentSection.GetQuestionControlsReversed())
                {
                    if (bFound == true)
                    {
                        yield return oQuestionControlWPF;
                    }
                    else
                    {
                        if (oQuestionControlWPF == StartingQuestion)
                        {
                            bFound = true;
                        }
                    }
                }


            }

            int startIndex = (oParentSection == null) ? stackPanelAccordion.Children.Count - 1 : stackPanelAccordion.Children.IndexOf(oParentSection) - 1;

            if (startIndex >= 0)
            {
                for (int i = startIndex; i >= 0; i--)
                {
                    QuestionHeaderControlWPF oQuestionHeaderControlWPF = (QuestionHeaderControlWPF)stackPanelAccordion.Children[i];

                    foreach (var oQuestionControlWPF in oQuestionHeaderControlWPF.GetQuestionControlsReversed())
                    {
                        yield return oQuestionControlWPF;
                    }
                }
            }
        }
        private IEnumerable<QuestionControlWPF> EnumerateQuestionsAfter(QuestionControlWPF StartingQuestion)
        {
            QuestionHeaderControlWPF oParentSection = null;

            if (StartingQuestion != null)
            {
                oParentSection = StartingQuestion.ParentSection;
                while (oParentSection.ParentSection != null)
                {
                    oParentSection = oParentSection.ParentSection;
                }

                bool bFound = false;
                foreach (var oQuestionControlWPF in oParentSection.GetQuestionControls())
                {
                    if (bFound == true)
                    {
                        yield return oQuestionControlWPF;
                    }
                    else
                    {
                        if (oQuestionControlWPF == StartingQuestion)
                        {
                            bFound = true;
                        }
                    }
                }


            }
            int startIndex = (oParentSection == null) ? 0 : stackPanelAccordion.Children.IndexOf(oParentSection) + 1;

            for (int i = startIndex; i < stackPanelAccordion.Children.Count; i++)
            {
                QuestionHeaderControlWPF oQuestionHeaderControlWPF = (QuestionHeaderControlWPF)stackPanelAccordion.Children[i];

                foreach (var oQuestionControlWPF in oQuestionHeaderControlWPF.GetQuestionControls())
                {
                    yield return oQuestionControlWPF;
                }
            }
        }

        private QuestionControlWPF GetNextQuestion(QuestionControlWPF QuestionToCheck, bool UseAutoAdvanceLogic, out bool IsVeryFirstQuestion, bool LoopBackToTopIfNoNextQuestion)
        {
            QuestionControlWPF oNextQuestion = null;
            IsVeryFirstQuestion = false;

            //First is easy...
            foreach (var oQuestionControlWPF in EnumerateQuestionsAfter(QuestionToCheck))
            {
                bool ShowUntilAtLeastOneAnswerIsSelectedOverride = (UseAutoAdvanceLogic == false || (bool)Configuration.ConfiguratorAppConfig.AutoAdvanceToAnyProperty);

                if (BusinessLogicQandA.StopAtQuestionForAutoAdvance(oQuestionControlWPF.QuestionInfo, ShowUntilAtLeastOneAnswerIsSelectedOverride == false, false))
                {
                    if (ShowUntilAtLeastOneAnswerIsSelectedOverride == false && oQuestionControlWPF.QuestionInfo.HasDiffersBreakoutQuestions == true)
                    {
                        bool OneChildShowing = false;
                        foreach (var oChildControlWPF in oQuestionControlWPF.DiffersBreakoutQuestions)
                        {
                            if (BusinessLogicQandA.StopAtQuestionForAutoAdvance(oChildControlWPF.QuestionInfo, ShowUntilAtLeastOneAnswerIsSelectedOverride == false, false))
                            {
                                OneChildShowing = true;
                                oNextQuestion = oChildControlWPF;
                                break;
                            }
                        }


                        if (OneChildShowing == true)
                        {
                            break;
                        }

                    }

                    oNextQuestion = oQuestionControlWPF;
                    break;
                }
            }

            if (oNextQuestion == null && LoopBackToTopIfNoNextQuestion)
            {
                oNextQuestion = GetFirstAutoAdvanceQuestion(out IsVeryFirstQuestion);
            }

            return oNextQuestion;
        }

        private void QuickCodeUILogic_QuickCodePreviewControlLoaded(QuickCodePreview QuickCodePreviewControl)
        {
            Panel.SetZIndex(QuickCodePreviewControl, 1);
            Grid.SetRow(QuickCodePreviewControl, 1);
            Grid.SetRowSpan(QuickCodePreviewControl, 6);
            QuickCodePreviewControl.HorizontalAlignment = System.Windows.HorizontalAlignment.Left;
            QuickCodePreviewControl.VerticalAlignment = System.Windows.VerticalAlignment.Top;

            var oPoint = cboQuickCode.TranslatePoint(new System.Windows.Point(cboQuickCode.DropDownWidth, cboQuickCode.Height), gridQuickCode);

            QuickCodePreviewControl.Margin = new System.Windows.Thickness(oPoint.X + 2, oPoint.Y, 0, 0);

            if (!gridRightSideDisplay.Children.Contains(QuickCodePreviewControl))
            {
                gridRightSideDisplay.Children.Add(QuickCodePreviewControl);
            }
        }

        private List<QuickCode> GetQuickCodeItems()
        {
            List<QuickCode> arlQuickCodeItems = new List<QuickCode>();

            foreach (System.Windows.Controls.ComboBoxItem oComboBoxItem in cboQuickCode.Items)
            {
                arlQuickCodeItems.Add((QuickCode)oComboBoxItem.Tag);
            }
            return arlQuickCodeItems;
        }

        #region Background worker events
        private void m_oBackgroundWorker_DoWork(object sender, DoWorkEventArgs e)
        {
            BackgroundWorker m_oBackgroundWorker = (BackgroundWorker)sender;

            object[] argumentArray = (object[])e.Argument;
            List<BaseAnswerControlWPF> accpl = (List<BaseAnswerControlWPF>)argumentArray[0];
            int backgroundSetNumber = (int)argumentArray[1];
            ThreadCultureParameters configuratorCultureInformation = (ThreadCultureParameters)argumentArray[2];
            ConfigurationHelper.LoadImageBackground(m_oBackgroundWorker, accpl, backgroundSetNumber, configuratorCultureInformation, Configuration, ref m_oStaticImages, ref m_sImagesFolderPath, ref m_sImagesLocalizedFolderPath, true);
        }
        #endregion region Background worker events
		
		        #region GlassAnimation
        private void SetImagesFolderPath()
        {
            bool bUsePKImageFolder = false;
            string imagesFolderPath = Directory.GetParent(Assembly.GetEntryAssembly().Location).ToString();
            string usePKImagesSetting = Configuration.BraberenApplicationObject.DataAccess.GetGlobalSetting("UsePKImagesFolderForOverlayImages");
            if (!string.IsNullOrEmpty(usePKImagesSetting))
            {
                bool.TryParse(usePKImagesSetting, out bUsePKImageFolder);
            }
            if (bUsePKImageFolder)
            {
                m_sImagesFolderPath = Path.Combine(imagesFolderPath, CONFIGURATOR_IMAGES_FOLDER);
                return;
            }
            else
            {
                m_sImagesFolderPath = Path.Combine(imagesFolderPath, BRABEREN_IMAGES_FOLDER);
            }
            string CurrentUICultureName = System.Threading.Thread.CurrentThread.CurrentCulture.Name;

            if (!CurrentUICultureName.Equals("en-US"))
            {
                string localizedFolderPath = Path.Combine(imagesFolderPath, LOCALIZATION_FOLDER);
                localizedFolderPath = Path.Combine(localizedFolderPath, CurrentUICultureName);
                m_sImagesLocalizedFolderPath = Path.Combine(localizedFolderPath, BRABEREN_IMAGES_FOLDER);
            }
        }
        #endregion GlassAnimation

        #region Tabbing Hardening
        private void AnswerButton_MouseMove(object sender, MouseEventArgs e)
        {
            if (e.Source is BaseAnswerButtonWPF 
                && SelectedQuestion != null 
                && SelectedQuestion.QuestionInfo.IsLocked == false
                )
            {
                ((BaseAnswerButtonWPF)e.Source).SetFocus();
            }
        }
        private void AnswerButton_GotFocus(object sender, RoutedEventArgs e)
        {
            if (e.Source is BaseAnswerButtonWPF
                && SelectedQuestion != null 
                && SelectedQuestion.QuestionInfo.IsLocked == false)
            {

                this.brdHitEnter.Visibility = Visibility.Visible;
            }
        }

        private void AnswerButton_LostFocus(object sender, RoutedEventArgs e)
        {
            if (e.Source is BaseAnswerButtonWPF
                && SelectedQuestion != null
                && SelectedQuestion.QuestionInfo.IsLocked == false)
            {
                this.brdHitEnter.Visibility = Visibility.Hidden;
            }
        }
        #endregion

        #endregion Events Functions
    }
}
