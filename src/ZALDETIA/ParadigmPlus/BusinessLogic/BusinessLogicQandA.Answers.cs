/*
 * Builds the answer choices shown for one question as AnswerTag objects and reports which choice
 * is currently selected. GetAnswersForQuestion picks its source by what QuestionInfo carries,
 * checked in this order: Question, Dimension, GrilleApps, GrillePatterns, and otherwise a fixed
 * set of choices chosen by QuestionClass. For catalog answers it has WindowGroup.LibraryObject
 * fill each tag's OverriddenProperties before the tooltip is built from the override-aware values.
 * GetHardCodedImage wraps an overload that also yields an ImageList, disposes that list and hands
 * back only the image stream.
 */
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;
using System.Linq;
using ZALDETIA.CommonLibrary.Brands;
using ZALDETIA.ParadigmPlus.BusinessLogic.Resources;
using Strings = ZALDETIA.ParadigmPlus.BusinessLogic.Resources.Strings;
using System.IO;
using System.Windows.Forms;
using System.Drawing.Imaging;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
	public partial class BusinessLogicQandA
	{
		#region public methods

		/// <summary>
		/// Returns the tags in display order, or an empty list when no source or class matches.
		/// SelectedAnswer starts null and stays null when nothing matches the current value. In the
		/// catalog branches the first match wins because of the null guard; in the fixed two-choice
		/// branches each tag is tested on its own, so the last match wins.
		/// SelectedAnswerIsBlankAnswer is only written when a catalog, brand or custom mull value
		/// is selected, so otherwise it keeps the caller's value.
		/// </summary>
		public static IEnumerable<AnswerTag> GetAnswersForQuestion(QuestionInformation QuestionInfo, out AnswerTag SelectedAnswer,
			ref bool SelectedAnswerIsBlankAnswer, bool DisplayBlankAnswer, NumericDisplayParameters NumericDisplayParameters, AWindowGroup WindowGroup,
			bool IncludeInvisibleAnswers, MultiBrandDataAccess AllDataAccess)
		{
			// Read once and reused for tooltips, default-answer placement, sizing labels and the
			// brand lookup.
			ParadigmPlusAppConfig _ParadigmPlusAppConfig = WindowGroup.ParadigmPlusAppConfig;

			SelectedAnswer = null;
			AnswerTag _Tag;
			// Reset for every answer; true only for the single tag that is moved to the front.
			bool _InsertAtBeginning;

			// Holds the first default answer found, so that at most one tag is moved to the front.
			AnswerTag tagDefault = null;
			AnswerTagList _Answers = new AnswerTagList();

			// A question takes priority: when Question is set, Dimension, GrilleApps and
			// GrillePatterns are ignored.
			if (QuestionInfo.Question != null)
			{
				string defaultAnswerBackendName = QuestionInfo.Question.DefaultAnswer;
				QuestionTypes questionType = QuestionInfo.Question.QuestionType;
				foreach (Answer _Answer in QuestionInfo.Question.Answers)
				{
					// IncludeInvisibleAnswers is honoured only here; every other branch drops
					// invisible items without exception.
					if(_Answer.Visible || IncludeInvisibleAnswers)
					{
						// A blank answer skipped here can never become SelectedAnswer, so a blank
						// current answer leaves SelectedAnswer null.
						if (!DisplayBlankAnswer && _Answer.IsBlankAnswer()) continue;
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.AnswerText = _Answer.DisplayName;
						_Tag.Answer = _Answer;
						// The question class decides which override hook fills the tag's
						// OverriddenProperties; any class not listed leaves them unchanged.
						switch (QuestionInfo.QuestionClass)
						{
							case QuestionClass.WindowQuestion:
							case QuestionClass.CommonQuestion:
							{
								// Without target windows no override runs, and the tag keeps the
								// answer's own display properties.
								if ((QuestionInfo.TargetWindows != null) && (QuestionInfo.TargetWindows.Count > 0))
								{
									// When the first target window has no question group with this
									// backend name, its direct AWindow sub-units are searched and
									// the first one that has it is used; if none has it, the first
									// target window is kept.
									AWindow window = QuestionInfo.TargetWindows[0];
									if (!window.QuestionGroups.OfType<QuestionGroup>().Any(qg => qg.BackendName == QuestionInfo.QuestionGroup.BackendName))
									{
                                        foreach (AWindow wnd in window.SubUnits.OfType<AWindow>())
										{
											if (wnd.QuestionGroups.OfType<QuestionGroup>().Any(qg => qg.BackendName == QuestionInfo.QuestionGroup.BackendName))
											{
												window = wnd;
												break;
											}
									    }
								    }

                                    // Runs before the tooltip is computed from the
                                    // RespectingOverrides properties, so the override results
                                    // reach the tooltip.
                                    WindowGroup.LibraryObject.OverrideAnswerDisplayPropertiesWindowAnswer(new OverrideAnswerDisplayPropertiesWindowAnswerParam()
								    {
									    AnswerBackendName = _Tag.Answer.BackendName,
									    QuestionBackendName = QuestionInfo.Question.BackendName,
									    QuestionGroupBackendName = QuestionInfo.QuestionGroup.BackendName,
									    Window = window,
									    WindowGroup = WindowGroup,
									    OverriddenAnswerDisplayProperties = _Tag.OverriddenProperties
								    });
								}
								break;
							}
							case QuestionClass.WrappingQuestion:
							{
								// Both checks gate the index: with two mull window groups,
								// WrappingIndex 0 or 1 reaches the hook, while 2 or null skips the
								// override.
								if ((WindowGroup.mullWindowGroups != null) && (WindowGroup.mullWindowGroups.Count > 0))
									if (QuestionInfo.WrappingIndex != null)
									{
										if (WindowGroup.mullWindowGroups.Count > (int)QuestionInfo.WrappingIndex)
										{
											var wrappingDLL = WindowGroup.mullWindowGroups[(int)QuestionInfo.WrappingIndex].WrappingDLL;
											WindowGroup.LibraryObject.OverrideAnswerDisplayPropertiesWrappingAnswer(new OverrideAnswerDisplayPropertiesWrappingAnswerParam()
											{
												AnswerBackendName = _Tag.Answer.BackendName,
												QuestionBackendName = QuestionInfo.Question.BackendName,
												QuestionGroupBackendName = QuestionInfo.QuestionGroup.BackendName,
												WindowGroup = WindowGroup,
												OverriddenAnswerDisplayProperties = _Tag.OverriddenProperties,
												Wrapping = wrappingDLL
											});
										}
									}
								break;
							}
							case QuestionClass.WindowGrilleTypeQuestion:
							case QuestionClass.CommonGrilleTypeQuestion:
							{
								if ((QuestionInfo.TargetWindows != null) && (QuestionInfo.TargetWindows.Count > 0))
								{
									// Stays -1 when there is neither a current common grille app
									// nor a target window with its own grille app.
									var gai = -1;
									if(QuestionInfo.TargetWindows[0].ParentWindowset != null && QuestionInfo.TargetWindows[0].ParentWindowset.CurrentCommonGrilleApp != null)
									{
										gai = QuestionInfo.TargetWindows[0].ParentWindowset.CurrentCommonGrilleApp.GAI;
									}

									// A target window with its own Grilleapp replaces both the
									// window and the windowset's GAI. Example: windows A (none)
									// and B (GAI 7) give window B and gai 7; if neither has one,
									// window A is used with the windowset's GAI.
									var window = QuestionInfo.TargetWindows[0];
									foreach(AWindow w in QuestionInfo.TargetWindows)
									{
										if(w.Grilleapp != null)
										{
											window = w;
											gai = w.Grilleapp.GAI;
											break;
										}
									}

									WindowGroup.LibraryObject.OverrideAnswerDisplayPropertiesGrilleAppAnswer(new OverrideAnswerDisplayPropertiesGrilleAppAnswerParam()
									{
										AnswerBackendName = _Tag.Answer.BackendName,
										QuestionBackendName = QuestionInfo.Question.BackendName,
										WindowGroup = WindowGroup,
										Window = window,
										OverriddenAnswerDisplayProperties = _Tag.OverriddenProperties,
										GAI = gai
								    });
								}
								break;
							}
						}
						// Built from the override-aware help text, info link, icon and link
						// tooltip, so catalog edits made by the hooks above appear in the hover
						// text.
						_Tag.AdditionalInfo = ComputeToolTip(_Tag.HelpDescriptionRespectingOverrides, _Tag.InfoLinkURLRespectingOverrides, _Tag.InfoLinkIconURLRespectingOverrides, _Tag.InfoLinkToolTipMessageRespectingOverrides, _ParadigmPlusAppConfig);
												
						// Matched by Equals against the question's current answer; once a tag is
						// selected, later equal answers are not considered.
						if (SelectedAnswer == null && _Answer.Equals(QuestionInfo.Question.CurrentAnswer))
						{
							SelectedAnswerIsBlankAnswer = _Answer.IsBlankAnswer();
							SelectedAnswer = _Tag;
						}

						_InsertAtBeginning = false;
						// Only the first answer that IsDefaultAnswer accepts counts. With
						// ApplyUnansweredInsteadOfDefaultAnswer on, answers X, Y(default), Z are
						// returned as Y, X, Z; with it off, the order is left as it is.
						if (tagDefault == null && _Answer.IsDefaultAnswer(defaultAnswerBackendName, questionType))
						{
							tagDefault = _Tag;
							_InsertAtBeginning = _ParadigmPlusAppConfig.ApplyUnansweredInsteadOfDefaultAnswer;
						}
						if (_InsertAtBeginning)
						{
							_Answers.Insert(0, _Tag);
						}
						else
						{
							_Answers.Add(_Tag);
						}
					}
				}
			}
			else if (QuestionInfo.Dimension != null)
			{
				// Dimension answers get no override hook; their text passes through
				// DoFrontEndConversion with the display parameters and the dimension's ConvertUOM,
				// and their tooltip uses the raw answer fields.
				foreach (Answer _Answer in QuestionInfo.Dimension.Answers)
				{
					if (!_Answer.Visible) continue;
					if (!DisplayBlankAnswer && _Answer.IsBlankAnswer()) continue;
					_Tag = new AnswerTag();
					_Tag.CanDisplayHover = true;
					_Tag.AnswerText = CommonLibrary.GeneralMath.DoFrontEndConversion(
						NumericDisplayParameters.ConvertMeasurementValues,
						NumericDisplayParameters.BackendMeasurementType,
						NumericDisplayParameters.DisplayMeasurementType,
                        QuestionInfo.Dimension.ConvertUOM,
						NumericDisplayParameters.FractionTolerance,
						_Answer.DisplayName);
					_Tag.Answer = _Answer;
					_Tag.AdditionalInfo = ComputeToolTip(_Answer.HelpDescription, _Answer.InfoLinkURL, _Answer.InfoLinkIconURL, _Answer.InfoLinkToolTipMessage, _ParadigmPlusAppConfig);

					if (SelectedAnswer == null && QuestionInfo.Dimension.CurrentAnswer != null)
					{
						// Matched by ID rather than by object equality, so a different Answer
						// instance with the same ID still selects this tag.
						if (_Answer.ID.Equals(QuestionInfo.Dimension.CurrentAnswer.ID))
						{
							SelectedAnswerIsBlankAnswer = _Answer.IsBlankAnswer();
							SelectedAnswer = _Tag;
						}
					}
					_Answers.Add(_Tag);
				}
			}
			else if (QuestionInfo.GrilleApps != null)
			{
				foreach (AGrilleApp grilleApp in QuestionInfo.GrilleApps)
				{
				    // Blank means null, empty or whitespace-only display name; it is computed
				    // before the visibility check and reused for SelectedAnswerIsBlankAnswer.
				    bool isBlank = string.IsNullOrEmpty(grilleApp.DisplayName) || grilleApp.DisplayName.Trim().Length == 0;
				    if (!grilleApp.Visible) continue;
				    if (!DisplayBlankAnswer && isBlank) continue;
				    _Tag = new AnswerTag {CanDisplayHover = true, AnswerText = grilleApp.DisplayName, GrilleApp = grilleApp};

				    // Uses the first target window with no count check, so this branch expects
				    // QuestionInfo.TargetWindows to hold at least one window.
				    WindowGroup.LibraryObject.OverrideAnswerDisplayPropertiesGrilleAppPattern(new OverrideAnswerDisplayPropertiesGrilleAppPatternParam()
				    {
					    WindowGroup = WindowGroup,
					    OverriddenAnswerDisplayProperties = _Tag.OverriddenProperties,
					    GAI = grilleApp.GAI,
					    Window = QuestionInfo.TargetWindows[0]
				    });
				    // AdditionalInfo is set only when an override-aware help description exists;
				    // no link or icon tooltip is built for grille apps.
				    if (_Tag.HelpDescriptionDefinedRespectingOverrides())
					    _Tag.AdditionalInfo = _Tag.HelpDescriptionRespectingOverrides;

				    // The selected grille app is recognised by GAI, not by object identity.
				    if (SelectedAnswer == null && QuestionInfo.SelectedGrilleApp != null && grilleApp.GAI == QuestionInfo.SelectedGrilleApp.GAI)
				    {
					    SelectedAnswerIsBlankAnswer = isBlank;
					    SelectedAnswer = _Tag;
				    }

				    _Answers.Add(_Tag);
			    }
			}
			else if (QuestionInfo.GrillePatterns != null)
			{
				// Same handling as grille apps, but keyed by GPI for both the override hook and
				// the selection.
				foreach (AGrillePattern grillePattern in QuestionInfo.GrillePatterns)
				{
					bool isBlank = string.IsNullOrEmpty(grillePattern.DisplayName) || grillePattern.DisplayName.Trim().Length == 0;
					if (!grillePattern.Visible) continue;
					if (!DisplayBlankAnswer && isBlank) continue;
					_Tag = new AnswerTag { CanDisplayHover = true, AnswerText = grillePattern.DisplayName, GrillePattern = grillePattern };

				    WindowGroup.LibraryObject.OverrideAnswerDisplayPropertiesGrilleAppPattern(new OverrideAnswerDisplayPropertiesGrilleAppPatternParam()
				    {
					    WindowGroup = WindowGroup,
					    OverriddenAnswerDisplayProperties = _Tag.OverriddenProperties,
					    GPI = grillePattern.GPI,
					    Window = QuestionInfo.TargetWindows[0]
				    });

				    if (_Tag.HelpDescriptionDefinedRespectingOverrides())
					    _Tag.AdditionalInfo = _Tag.HelpDescriptionRespectingOverrides;

					if (SelectedAnswer == null && QuestionInfo.SelectedGrillePattern != null && grillePattern.GPI == QuestionInfo.SelectedGrillePattern.GPI)
					{
						SelectedAnswerIsBlankAnswer = isBlank;
						SelectedAnswer = _Tag;
					}
					_Answers.Add(_Tag);
				}
			}
			else
			{
				// No catalog source: the choices are fixed by QuestionClass and mirror a value
				// read from QuestionInfo, its Windowset or the WindowGroup. Any class not listed
				// returns an empty list.
				switch (QuestionInfo.QuestionClass)
				{
					case QuestionClass.WindowGroupSizing:
                    {
                        _Tag = new AnswerTag();
                        _Tag.CanDisplayHover = true;
                        _Tag.GrowSize = true;
                        // A configured label wins; a null or empty setting falls back to the
                        // resource string.
                        _Tag.AnswerText = !string.IsNullOrEmpty(_ParadigmPlusAppConfig.SizingGrowAsNeededAnswerName) ? _ParadigmPlusAppConfig.SizingGrowAsNeededAnswerName : Strings.GrowAsNeeded;
                        if (WindowGroup.GrowSize)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.GrowSize = false;
                        _Tag.AnswerText = !string.IsNullOrEmpty(_ParadigmPlusAppConfig.SizingKeepSizeAnswerName) ? _ParadigmPlusAppConfig.SizingKeepSizeAnswerName : Strings.KeepSize;
                        if (!WindowGroup.GrowSize)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					}
					case QuestionClass.WindowGroupTipToTipMeasurementEntryType:
						// Passes the window group with no windowset; the windowset variant below
						// passes the reverse, so the helper reads whichever one is non-null.
						AddApplicationTipToTipMeasurementEntryTypeAnswers(WindowGroup, null, QuestionInfo, ref SelectedAnswer, _Answers, _ParadigmPlusAppConfig);
						break;
					case QuestionClass.WindowFacing:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.FacingType = FacingTypes.Left;
						_Tag.AnswerText = Strings.Left;
						if (QuestionInfo.FacingType == FacingTypes.Left)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.FacingType = FacingTypes.Right;
						_Tag.AnswerText = Strings.Right;
						if (QuestionInfo.FacingType == FacingTypes.Right)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.WindowSetSizing:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.GrowSize = true;
                        _Tag.AnswerText = !string.IsNullOrEmpty(_ParadigmPlusAppConfig.SizingGrowAsNeededAnswerName) ? _ParadigmPlusAppConfig.SizingGrowAsNeededAnswerName : Strings.GrowAsNeeded;
                        if (QuestionInfo.Windowset.GrowSize)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.GrowSize = false;
                        _Tag.AnswerText = !string.IsNullOrEmpty(_ParadigmPlusAppConfig.SizingKeepSizeAnswerName) ? _ParadigmPlusAppConfig.SizingKeepSizeAnswerName : Strings.KeepSize;
                        if (!QuestionInfo.Windowset.GrowSize)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.WindowSetFacing:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.FacingType = FacingTypes.Left;
						_Tag.AnswerText = Strings.Left;
						if (QuestionInfo.Windowset.Facing == FacingTypes.Left)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.FacingType = FacingTypes.Right;
						_Tag.AnswerText = Strings.Right;
						if (QuestionInfo.Windowset.Facing == FacingTypes.Right)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.WindowSetStartXOverride:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = false;
						_Tag.AnswerText = Strings.No;
						if (!QuestionInfo.Windowset.XOffSetOverRide)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = true;
						_Tag.AnswerText = Strings.Yes;
						if (QuestionInfo.Windowset.XOffSetOverRide)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.WindowSetStartYOverride:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = false;
						_Tag.AnswerText = Strings.No;
						if (!QuestionInfo.Windowset.YOffSetOverRide)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = true;
						_Tag.AnswerText = Strings.Yes;
						if (QuestionInfo.Windowset.YOffSetOverRide)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.WindowSetTipToTipMeasurementEntryType:
						AddApplicationTipToTipMeasurementEntryTypeAnswers(null, QuestionInfo.Windowset, QuestionInfo, ref SelectedAnswer, _Answers, _ParadigmPlusAppConfig);
						break;
					case QuestionClass.IsSpecialOrder:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = false;
						_Tag.AnswerText = Strings.No;
						// IsSpecialOrder is nullable, and .Value throws InvalidOperationException
						// when it has no value, so callers must set it for this class.
						if (!QuestionInfo.IsSpecialOrder.Value)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = true;
						_Tag.AnswerText = Strings.Yes;
						if (QuestionInfo.IsSpecialOrder.Value)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					// Yes is listed before No here, neither tag is selected, and both carry fixed
					// resource tooltips without hover, so SelectedAnswer stays null.
					case QuestionClass.ApplyLineDefaults:
						_Tag = new AnswerTag();
						_Tag.HardcodedTrueFalseAnswer = true;
						_Tag.AnswerText = Strings.Yes;
						_Tag.AdditionalInfo = Strings.ApplyLineDefaults_Yes_ToolTip;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.HardcodedTrueFalseAnswer = false;
						_Tag.AnswerText = Strings.No;
						_Tag.AdditionalInfo = Strings.ApplyLineDefaults_No_ToolTip;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.MullType:
						foreach (MullTypes _MullType in QuestionInfo.MullTypes)
						{
							_Tag = new AnswerTag();
							_Tag.CanDisplayHover = true;
							_Tag.MullType = _MullType;
							// The label comes from BusinessLogicMulls and the app config, not from
							// the enum name.
							_Tag.AnswerText = BusinessLogicMulls.GetDisplayName(_MullType, _ParadigmPlusAppConfig);
							if (_MullType == QuestionInfo.CurrentMullType)
								SelectedAnswer = _Tag;
							_Answers.Add(_Tag);
						}
						break;
					case QuestionClass.MullOption:
						foreach (MullOption _MullOption in QuestionInfo.MullOptions)
						{
							_Tag = new AnswerTag();
							_Tag.CanDisplayHover = true;
							_Tag.AnswerText = _MullOption.DisplayName;
							_Tag.MullOption = _MullOption;
							// The help text becomes the tooltip only when it has non-whitespace
							// content.
							if (_MullOption.HelpDescription != null && _MullOption.HelpDescription.Trim().Length > 0)
							{
								_Tag.AdditionalInfo = _MullOption.HelpDescription;
							}
							if (_MullOption == QuestionInfo.CurrentMullOption)
								SelectedAnswer = _Tag;
							_Answers.Add(_Tag);
						}
						break;
					case QuestionClass.MullValue:
						{
							// Every mull value is converted with the first source mull's unit
							// setting, so SourceMulls must hold at least one mull.
							var convertUOM = QuestionInfo.SourceMulls[0].ConvertUOM;
							foreach (Answer _Answer in QuestionInfo.MullValues)
							{
								if (!_Answer.Visible) continue;
								if (!DisplayBlankAnswer && _Answer.IsBlankAnswer()) continue;
								_Tag = new AnswerTag();
								_Tag.CanDisplayHover = true;
								_Tag.MullValue = _Answer;
								_Tag.AdditionalInfo = ComputeToolTip(_Answer.HelpDescription, _Answer.InfoLinkURL, _Answer.InfoLinkIconURL, _Answer.InfoLinkToolTipMessage, _ParadigmPlusAppConfig);

								_Tag.AnswerText = CommonLibrary.GeneralMath.DoFrontEndConversion(
									NumericDisplayParameters.ConvertMeasurementValues,
									NumericDisplayParameters.BackendMeasurementType,
									NumericDisplayParameters.DisplayMeasurementType,
									convertUOM,
									NumericDisplayParameters.FractionTolerance,
									_Answer.DisplayName);

								if (SelectedAnswer == null && QuestionInfo.CurrentMullValue == _Answer)
								{
									SelectedAnswerIsBlankAnswer = _Answer.IsBlankAnswer();
									SelectedAnswer = _Tag;
								}
								_Answers.Add(_Tag);
							}
							// The custom choice is appended last and only when allowed. It has no
							// null guard, so a set CurrentCustomMullValue selects it even over a
							// catalog value matched earlier.
							if (!QuestionInfo.AllowCustomMullValue) break;
							_Tag = new AnswerTag();
							_Tag.CanDisplayHover = true;
							_Tag.IsCustomMullValue = true;
							_Tag.AnswerText = BusinessLogicMulls.CUSTOMMULLVALUE_ANSWER_DISPNAME;
							if (QuestionInfo.CurrentCustomMullValue != null)
							{
								SelectedAnswerIsBlankAnswer = false;
								SelectedAnswer = _Tag;
							}
							_Answers.Add(_Tag);
							break;
						}
					case QuestionClass.MullMirror:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.MullMirror = CommonMirrorAnswer.No;
						_Tag.AnswerText = BusinessLogicMulls.MIRROR_NO_DISPLAYNAME;
						if (QuestionInfo.CurrentMullMirror == CommonMirrorAnswer.No)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.MullMirror = CommonMirrorAnswer.Yes;
						_Tag.AnswerText = BusinessLogicMulls.MIRROR_YES_DISPLAYNAME;
						if (QuestionInfo.CurrentMullMirror == CommonMirrorAnswer.Yes)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.MullExtensibleQuestion:
						{
							var convertUOM = QuestionInfo.SourceMulls[0].ConvertUOM;
							var qType = QuestionInfo.ExtensibleMullQuestion.QuestionType;
							foreach (ExtensibleMullAnswer _Answer in QuestionInfo.ExtensibleMullQuestion.Answers)
							{
								if (!_Answer.Visible)
									continue;
								_Tag = new AnswerTag();
								_Tag.CanDisplayHover = true;
								_Tag.ExtensibleMullAnswer = _Answer;
								_Tag.AdditionalInfo = ComputeToolTip(_Answer.HelpDescription, _Answer.InfoLinkURL, _Answer.InfoLinkIconURL, _Answer.InfoLinkToolTipMessage, _ParadigmPlusAppConfig);

								// Only dimension-type extensible questions are unit-converted;
								// other types show the display name unchanged.
								if (qType == QuestionTypes.Dimension)
									_Tag.AnswerText = CommonLibrary.GeneralMath.DoFrontEndConversion(
										NumericDisplayParameters.ConvertMeasurementValues,
										NumericDisplayParameters.BackendMeasurementType,
										NumericDisplayParameters.DisplayMeasurementType,
										convertUOM,
										NumericDisplayParameters.FractionTolerance,
										_Answer.DisplayName);
								else
									_Tag.AnswerText = _Answer.DisplayName;

								if (SelectedAnswer == null && QuestionInfo.ExtensibleMullQuestion.CurrentAnswer != null)
								{
									// Matched by IntID. This branch never writes
									// SelectedAnswerIsBlankAnswer.
									var id = _Answer.IntID;
									if (id.Equals(QuestionInfo.ExtensibleMullQuestion.CurrentAnswer.IntID))
									{
										SelectedAnswer = _Tag;
									}
								}
								_Answers.Add(_Tag);
							}
							break;
						}
					case QuestionClass.NonemclatureBrandFilter:
						{
							// Add Unanswered option
							_Tag = new AnswerTag();
							// The empty AnswerText together with a null BrandID marks this entry;
							// it is selected when AnswerBrandID is also null, because two nulls
							// compare equal as nullable ints.
							_Tag.AnswerText = string.Empty;
							_Tag.Answer = new Answer();
							_Tag.Answer.DisplayName = " "; // just put a space so that the datatemplate will fit to the space of the combobox
							_Tag.Answer.BackendName = "Unanswered";
							_Tag.Answer.HelpImage = QuestionInfo.UnansweredAnswerImagePath;
							_Tag.BrandID = null;
							_Answers.Add(_Tag);

							if (SelectedAnswer == null && _Tag.BrandID == QuestionInfo.AnswerBrandID)
							{
								SelectedAnswerIsBlankAnswer = true;
								SelectedAnswer = _Tag;
							}

							// Add non-nomenclature Answers
							foreach (Int32 _BrandID in QuestionInfo.NomenclatureAnswerBrandIDs)
							{
								// Brand IDs that Find cannot resolve are skipped silently rather
								// than failing.
								Brand _Brand = _ParadigmPlusAppConfig.Brands.Find(_BrandID);
								if (_Brand == null || _Brand.DefinesNomenclature) continue;
								_Tag = new AnswerTag();
								_Tag.AnswerText = _Brand.DisplayName;
								_Tag.Answer = new Answer();
								_Tag.Answer.DisplayName = _Brand.DisplayName;
								_Tag.Answer.BackendName = _Brand.BackendName;
								_Tag.Answer.HelpImage = _Brand.ProductTreeImageLocation;
								_Tag.BrandID = _Brand.BrandID;
								_Answers.Add(_Tag);
								if (SelectedAnswer == null && _Tag.BrandID == QuestionInfo.AnswerBrandID)
								{
									SelectedAnswerIsBlankAnswer = false;
									SelectedAnswer = _Tag;
								}
							}

							// Nomenclature within/across Brands can create sibling nodes, so we randomize the 
							// order of all nomenclature Brands.
							if (AllDataAccess != null)
							{
								// Keeps Unanswered first, then adds tags in the order
								// GetRandomizedBrandOrder returns. Example: tags for brands 3 and
								// 5 with order [5, 9, 3] give Unanswered, 5, 3; brand 9 has no tag
								// and is skipped, and a tag whose brand is missing from the order
								// is dropped.
								AnswerTagList _Randomized = new AnswerTagList();
								_Randomized.Add(_Answers[0]); // Unanswered
								foreach (Int32 _BrandID in BusinessLogicNomenclature.GetRandomizedBrandOrder(AllDataAccess))
								{
									foreach (AnswerTag _At in _Answers)
									{
										// The break takes only the first tag with this brand ID,
										// so a brand repeated in the order cannot add the same tag
										// twice.
										if (_At.BrandID == _BrandID)
										{
											_Randomized.Add(_At);
											break;
										}
									}
								}
								// The Unanswered tag was already copied into the new list, so
								// clearing the old list loses nothing before the reference is
								// swapped.
								_Answers.Clear();
								_Answers = _Randomized;
							}
						}
						break;
					case QuestionClass.StackingType:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.StackingType = StackingTypes.StandardAlignment;
						_Tag.AnswerText = Strings.StackingTypeAnswerTextStandardAlignment;
						// Any stacking type other than CustomAlignment, not just
						// StandardAlignment, selects the standard choice.
						if (QuestionInfo.Windowset.StackingType != StackingTypes.CustomAlignment)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.StackingType = StackingTypes.CustomAlignment;
						_Tag.AnswerText = Strings.StackingTypeAnswerTextCustomAlignment;
						if (QuestionInfo.Windowset.StackingType == StackingTypes.CustomAlignment)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
					case QuestionClass.CenterStacked:
						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = false;
						_Tag.AnswerText = Strings.No;
						if (!QuestionInfo.Windowset.CenterStacked)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);

						_Tag = new AnswerTag();
						_Tag.CanDisplayHover = true;
						_Tag.HardcodedTrueFalseAnswer = true;
						_Tag.AnswerText = Strings.Yes;
						if (QuestionInfo.Windowset.CenterStacked)
							SelectedAnswer = _Tag;
						_Answers.Add(_Tag);
						break;
				}
			}
			return _Answers;
		}

		/// <summary>
		/// The caller owns and must dispose the returned stream; the ImageList made along the way
		/// is disposed here.
		/// </summary>
		public static MemoryStream GetHardCodedImage(HardcodedImageType imageType, ImageFormat format)
		{
			// Starts null so that after the call a non-null value shows the overload created a
			// list that needs disposing.
			ImageList imageList = null;
			MemoryStream imageStream = GetHardCodedImage(imageType, format, ref imageList);
			if (imageList != null)
			{
				imageList.Dispose();
			}
			return imageStream;
		}
		#endregion public methods
	}
}
