/*
 * Handles keyboard navigation and focus among the answer tiles in stackPanelItems, switches the
 * configurator into nomenclature mode, and prices product-match search results on a
 * BackgroundWorker. A pricing run starts in m_oProductMatchPricingWorker_DoWork, which takes
 * m_oPMPTLock and calls DoProductMatchPricing. That method validates, converts and prices each
 * search result, caches its images, and posts it to the UI thread through Dispatcher.BeginInvoke;
 * results that are not posted send a progress increment instead. The reused cloned quote, the
 * per-brand cloned data accesses and the image dictionaries are kept in fields across runs. Every
 * run's log is appended to a daily file, and old log files are purged on the first write of a
 * control's lifetime.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Configuration;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Windows.Threading;


using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

using Cursors = System.Windows.Input.Cursors;
using System.Windows.Media.Animation;

using MouseEventHandler = System.Windows.Input.MouseEventHandler;
using Rectangle = System.Drawing.Rectangle;
using Point = System.Windows.Point;


namespace ZALDETIA.ParadigmPlus.DECGraphic
{
public partial class UXConfiguratorControl
{
	#region Handling events.
	
	#region Handling image focus.
	/// <summary>
	/// Sets the given answer image as focused and brings it into view.
	/// </summary>
	/// <param name="newlyFocusedImage">The answer image to focus.</param>
	private void FocusAnswer(AdvancedAnswerControlWPF newlyFocusedImage)
	{
		// A null argument means clear focus: the current tile is shown unfocused and UnfocusImage
		// also resets m_oCurrentlyFocusedImageAdv to null.
		if (newlyFocusedImage == null)
		{
			if (m_oCurrentlyFocusedImageAdv != null)
			{
				UnfocusImage(m_oCurrentlyFocusedImageAdv);
			}

			return;
		}

		// This scroll runs before the same-tile check, so re-focusing the tile that already has
		// focus still brings it into view.
		newlyFocusedImage.BringIntoView();

		if (m_oCurrentlyFocusedImageAdv == newlyFocusedImage)
		{
			// no op
			return;
		}

		// The old tile is unfocused first. That sets the field to null, and the field is then
		// pointed at the new tile.
		if (m_oCurrentlyFocusedImageAdv != null)
		{
			UnfocusImage(m_oCurrentlyFocusedImageAdv);
		}

		m_oCurrentlyFocusedImageAdv = newlyFocusedImage;
		m_oCurrentlyFocusedImageAdv.DisplayAsFocused();
	}

	private void stackPanelItems_LostFocus(object sender, RoutedEventArgs e)
	{
		// LostFocus is a routed event, so it arrives for any child. Focus is dropped only when the
		// source is the tracked tile.
		if (e.Source == m_oCurrentlyFocusedImageAdv)
		{
			UnfocusImage(m_oCurrentlyFocusedImageAdv);
		}
	}

	private void UnfocusImage(AdvancedAnswerControlWPF answerControl)
	{
		// The field is cleared whatever control is passed. Every caller here passes the tracked
		// tile itself, which keeps the field in step with what is displayed.
		if (answerControl != null)
		{
			answerControl.DisplayAsUnfocused();
			m_oCurrentlyFocusedImageAdv = null;
		}
	}

	/// <summary>
	/// Subscribes a one-time event handler to set focus to the control when it is first rendered.
	/// Set Focus() on user controls will fail if the control is not rendered, so just wait for the
	/// control to render.
	/// </summary>
	private void SetFocusToAnswerBeforeRendered(AdvancedAnswerControlWPF answerToFocus)
	{
		// The handler starts as null so the lambda can refer to itself and unsubscribe. It acts
		// only on the first LayoutUpdated after subscription.
		EventHandler dOnLayoutUpdated = null;
		dOnLayoutUpdated = (a, b) =>
		{
			// Unsubscribing before SetFocus stops later layout passes from taking focus back to
			// this tile.
			answerToFocus.LayoutUpdated -= dOnLayoutUpdated;
			answerToFocus.SetFocus();
		};

		answerToFocus.LayoutUpdated += dOnLayoutUpdated;
	}
	#endregion
	
	/// <summary>
	/// Arrow keys move focus between tiles, Return and Space select the focused tile, and PageDown
	/// and PageUp act like the Next and Back buttons.
	/// </summary>
	private void stackPanelItems_KeyDown(object sender, KeyEventArgs e)
	{
		switch (e.Key)
		{
			case Key.Left:
			case Key.Up:
			case Key.Right:
			case Key.Down:
				// With no selected question or a locked one, arrow keys are left unhandled.
				// Otherwise they are marked handled even when no tile has focus, so they stop
				// routing here.
				if (SelectedQuestion != null && !SelectedQuestion.QuestionInfo.IsLocked)
				{
					if (m_oCurrentlyFocusedImageAdv != null)
					{
						try
						{
							// The read lock is held while the children are indexed and their
							// positions are read, and the finally block releases it.
							m_oAdvancedAnswerLock.EnterReadLock();

							// IndexOf returns -1 when the tracked tile is no longer in the panel;
							// nothing moves then.
							int idxFocusImage = stackPanelItems.Children.IndexOf(m_oCurrentlyFocusedImageAdv);

							if (idxFocusImage > -1)
							{
								Point origin = new Point(0, 0);
								// The tile's top-left corner in panel coordinates gives the X used
								// for column alignment and the Y used for row changes.
								Point currentControlLocation = m_oCurrentlyFocusedImageAdv.TranslatePoint(origin, stackPanelItems);
								AdvancedAnswerControlWPF newFocus = null;

								if (e.Key == Key.Left)
								{
									// Direction is opposite of scroll direction
									if (idxFocusImage > 0)
									{
										// Left at index 0, and Right at the last index, leave
										// focus where it is; there is no wrap-around.
										newFocus = (AdvancedAnswerControlWPF)stackPanelItems.Children[idxFocusImage - 1];
									}
								}
								else if (e.Key == Key.Right)
								{
									if (idxFocusImage < stackPanelItems.Children.Count - 1)
									{
										newFocus = (AdvancedAnswerControlWPF)stackPanelItems.Children[idxFocusImage + 1];
									}
								}
								else if (e.Key == Key.Up || e.Key == Key.Down)
								{
									// Up and Down scan outward one child at a time. The first
									// child with exactly the same X wins. Failing that, the first
									// child met on another row (different Y) is kept. Example with
									// three tiles per row and focus on index 4: Down skips 5 (same
									// row), keeps 6 as fallback, then picks 7 because its X
									// matches. If the row below holds only index 6, then 6 is
									// focused.
									int idxLastItem = stackPanelItems.Children.Count - 1;
									int moveBy = (e.Key == Key.Up ? -1 : 1);
									for (int i = idxFocusImage + moveBy; i >= 0 && i <= idxLastItem; i += moveBy)
									{
										AdvancedAnswerControlWPF currentControl = (AdvancedAnswerControlWPF)stackPanelItems.Children[i];
										Point newControlLocation = currentControl.TranslatePoint(origin, stackPanelItems);

										if (newControlLocation.X == currentControlLocation.X)
										{
											// perfectly aligned
											newFocus = currentControl;
											break;
										}

										if (newFocus == null && (newControlLocation.Y != currentControlLocation.Y))
										{
											// just take a closer in the next row, but we may find a perfectly aligned one next
											newFocus = currentControl;
										}
									}
								}

								// When no candidate is found, focus stays on the current tile.
								if (newFocus != null)
								{
									newFocus.SetFocus();
								}
							}
						}
						finally
						{
							m_oAdvancedAnswerLock.ExitReadLock();
						}
					}

					e.Handled = true;
				}
				break;

			case Key.Return:
			case Key.Space:
				// Return and Space pass the focused tile to SelectAdvancedAnswer and mark the key
				// handled.
				if (SelectedQuestion != null && !SelectedQuestion.QuestionInfo.IsLocked && m_oCurrentlyFocusedImageAdv != null)
				{
					SelectAdvancedAnswer(m_oCurrentlyFocusedImageAdv);

					e.Handled = true;
				}
				break;

			case Key.PageDown:
				// The button handlers are called with null sender and args, and these keys are not
				// marked handled.
				butNext_Click(null, null);
				break;

			case Key.PageUp:
				butBack_Click(null, null);
				break;
		}
	}
	#endregion

	#region Miscellaneous private methods.

	/// <summary>
	/// Puts the configurator into nomenclature mode. It clears the nomenclature group and section,
	/// hides quick code and the secondary accept/cancel grid, disables all four finish buttons and
	/// cancels change tracking. When skipUpdateTheWorld is false, it also refreshes the view and
	/// selects a question.
	/// </summary>
	private void SetInNomenclatureMode(bool firstTimeForConfiguration, bool skipUpdateTheWorld)
	{
		CurrentConfiguratorState = CurrentConfiguratorState.NomenclatureMode;

		_nomenclatureWindowGroup = null;
		NomenclatureSection = null;
		gridQuickCode.Visibility = Visibility.Collapsed;
		gridSecondaryAcceptCancel.Visibility = Visibility.Collapsed;
		butFinish.IsEnabled = false;
		butFinishAndCopy.IsEnabled = false;
		butFinishAndNew.IsEnabled = false;
		butFinishAndNext.IsEnabled = false;
		if (Configuration.UserConfigurationChanges != null)
		{
			Configuration.UserConfigurationChanges.CancelTracking();
		}

		// The cache is created only when missing, so dimension mappings built earlier survive
		// re-entering the mode; CreateNomenclatureSection passes it on.
		if (WindowSetDimensionCache == null)
		{
			WindowSetDimensionCache = new Dictionary<Guid, Dictionary<Guid, Guid>>();
		}

		if (brdAdvancedAnswerEntry.Visibility != Visibility.Visible)
		{
			ShowAnswersSection(true);
		}

		if (!skipUpdateTheWorld)
		{
			// SkipQuestionSelectionOnRefresh is forced true only around this refresh and then
			// restored, so the refresh picks no question and SelectQuestion below makes the
			// choice.
			bool prevSkipQuestionSelection = this.SkipQuestionSelectionOnRefresh;

			this.SkipQuestionSelectionOnRefresh = true;
			UpdateTheWorld(false, false, null, firstTimeForConfiguration, true, null, null);
			this.SkipQuestionSelectionOnRefresh = prevSkipQuestionSelection;

			bool containsAutoAdvanceQuestion;
			// The out flag is not used here; only the returned question matters.
			QuestionControlWPF questionToSelect = GetFirstAutoAdvanceQuestion(out containsAutoAdvanceQuestion);

			SelectQuestion(
				questionToSelect,
				true,
				QuestionSelectedScrollBehavior.ScrollToMiddle);
		}
	}

	/// <summary>
	/// Clearing the section first means an early return leaves no stale section behind.
	/// </summary>
	private void CreateNomenclatureSection()
	{
		NomenclatureSection = null;

		if (_nomenclatureWindowGroup == null || _nomenclatureWindowGroup.WindowSets.Count == 0)
		{
			return;
		}

		// The full tree is preferred. If both trees are null, the helper builds one, filling
		// FullProductTree and the related fields through ref.
		ZALDETIA.ParadigmPlus.Data.TreeNodeList treeNodes = this.FullProductTree ?? this.CurrentProductTree;
		if (treeNodes == null)
		{
			BusinessLogic.ConfigurationSessionHelper.MakeFullProductTree(
				this.Configuration,
				ItemBusinessLogic,
				this.Context,
				m_iSelectedGuidedProductSelectionNodeID,
				ref FullProductTree,
				ref _restrictToWindowsetsForFullProductTree,
				ref m_iPreviousQuoteAssociatedProductGroupCount);

			treeNodes = FullProductTree;
		}

		// Only the first window set of the nomenclature group feeds the question section.
		var questionSection = BusinessLogicQandA.RefreshProductSelectionQuestions(
			null,
			treeNodes,
			true,
			false,
			_nomenclatureWindowGroup.WindowSets[0],
			0,
			_nomenclatureWindowGroup,
			Configuration.AllDataAccess,
			false,
			0,
			0);

		// No return value is used. The same questionSection object is afterwards turned into the
		// header control, with the dimension cache and brand filter answer passed along.
		BusinessLogicNomenclature.ChangeProductSelectionToNomenclature(
			questionSection,
			_nomenclatureWindowGroup,
			NumericDisplayParameters,
			WindowSetDimensionCache,
			Configuration.AllDataAccess,
			_nomenclatureBrandIDFilterAnswer);

		NomenclatureSection = CreateQuestionHeaderControlFromSectionInfo(0, questionSection);

		// Reapplies the stored expanded flag to the newly built controls.
		SetNomenclatureQuestionHeaderControlExpanded();
	}

	/// <summary>
	/// Returns the separate nomenclature group when one is set. Otherwise it returns the current
	/// WindowGroup if its brand is a nomenclature brand, and null in any other case.
	/// </summary>
	private AWindowGroup GetNomenclatureWindowGroup()
	{
		var wgNom = this._nomenclatureWindowGroup;
		if (wgNom == null && this.WindowGroup != null)
		{
			if (
				this.WindowGroup != null &&
				BusinessLogic.ConfigurationSessionHelper.IsNomenclatureBrand(this.Configuration, this.WindowGroup.DataAccess.CurrentBrandID))
			{
				wgNom = this.WindowGroup;
			}
		}

		return wgNom;
	}

	private void ClearNomenclatureAnswers()
	{
		// answersChanged is also set when a brand filter answer was present; the feature search
		// text is cleared either way.
		bool answersChanged = BusinessLogicNomenclature.ClearNomenclatureAnswers(this.GetNomenclatureWindowGroup());

		if (_nomenclatureBrandIDFilterAnswer != null)
		{
			_nomenclatureBrandIDFilterAnswer = null;
			answersChanged = true;
		}

		this.LastFeatureSearchValue = string.Empty;

		if (answersChanged)
		{
			// When the selected question sits under the nomenclature section and the group switch
			// succeeds, the mode is rebuilt in full; otherwise only the world is refreshed.
			if (ChangeWindowGroupIfNomenclatureSection(SelectedQuestion))
			{
				SetInNomenclatureMode(false, false);
			}
			else
			{
				UpdateTheWorld(false, false, null, false, true, null, null);
			}
		}
	}

	private bool ChangeWindowGroupIfNomenclatureSection(QuestionControlWPF selectedQuestion)
	{
		// False when there is no nomenclature group or it is already the current group, since
		// there is nothing to switch to.
		if (_nomenclatureWindowGroup == null || _nomenclatureWindowGroup.Equals(this.WindowGroup))
		{
			return false;
		}

		bool isNomenclatureParent = false;
		// The flag starts false and is filled through ref; because of the && short-circuit, the
		// group change below is attempted only when it comes back true.
		DoesAnyParentMatch(selectedQuestion.ParentSection, NomenclatureSection, ref isNomenclatureParent);

		return isNomenclatureParent && ChangeWindowGroupIfNotNomenclature();
	}

	private bool ChangeWindowGroupIfNotNomenclature()
	{
		if (_nomenclatureWindowGroup == null || _nomenclatureWindowGroup.Equals(this.WindowGroup))
		{
			return false;
		}

		// Makes the nomenclature group the working group: its section becomes the product
		// selection section, window set 0 is selected, and the brand ID follows the group. The two
		// nomenclature fields are then cleared, so repeated calls return false at the guard above.
		CurrentConfiguratorState = CurrentConfiguratorState.NomenclatureMode;

		ProductSelectionSection = NomenclatureSection;
		ProductSelectionIsForChangeWorkflow = true;
		_selectedWindowset = _nomenclatureWindowGroup.WindowSets[0];
		_selectedWindowsetIndex = 0;
		SetWindowGroup(_nomenclatureWindowGroup, false);
		SetCurrentConfigurationBrandID(_nomenclatureWindowGroup.DataAccess.CurrentBrandID);
		_nomenclatureWindowGroup = null;
		NomenclatureSection = null;

		return true;
	}

	/// <summary>
	/// Pushes the stored NomenclatureSectionExpanded flag into the matching subsection controls;
	/// SetNomenclatureSectionExpanded below does the reverse.
	/// </summary>
	private void SetNomenclatureQuestionHeaderControlExpanded()
	{
		if (NomenclatureSection != null)
		{
			foreach (QuestionHeaderControlWPF section in NomenclatureSection.GetSubsectionControls())
			{
				if (section.QuestionSectionInformation.UniqueIdentifier == BusinessLogicQandA.NOMENCLATURE_SUBSECTION_ID)
				{
					section.IsActuallyExpanded = this.NomenclatureSectionExpanded;
				}
			}
		}
	}

	/// <summary>
	/// Reads the expanded state back from the subsection controls. If several carry the
	/// nomenclature ID, the last one read wins.
	/// </summary>
	private void SetNomenclatureSectionExpanded()
	{
		if (NomenclatureSection != null)
		{
			foreach (QuestionHeaderControlWPF section in NomenclatureSection.GetSubsectionControls())
			{
				if (section.QuestionSectionInformation.UniqueIdentifier == BusinessLogicQandA.NOMENCLATURE_SUBSECTION_ID)
				{
					this.NomenclatureSectionExpanded = section.IsActuallyExpanded;
				}
			}
		}
	}

	/// <summary>
	/// Strips one pair of surrounding double quotes, so a search typed as "oak" comes back as oak.
	/// Null, empty and unquoted values are returned unchanged.
	/// </summary>
	private string GetFeatureSearchAnswer()
	{
		string searchValue = this.LastFeatureSearchValue;

		if (!string.IsNullOrEmpty(this.LastFeatureSearchValue))
		{
			if (this.LastFeatureSearchValue.StartsWith("\"") &&
				this.LastFeatureSearchValue.EndsWith("\""))
			{
				searchValue = this.LastFeatureSearchValue.Substring(1, this.LastFeatureSearchValue.Length - 2);
			}
		}

		return searchValue;
	}

	/// <summary>
	/// Runs on the worker thread. Each result is validated (when dimensions are required),
	/// converted and priced or given an override price, gets its images, and is posted to the UI.
	/// The log built up in loggingOutput is written in the outer finally on every exit path,
	/// including cancellation returns and exceptions.
	/// </summary>
	private void DoProductMatchPricing(
		NomenclatureSearchResultList nomenclatureResults,
		AWindowGroup nomenclatureWG,
		BackgroundWorker worker,
		GetNomenclatureSearchSettingsParams searchSettings)
	{
		// One log file per day, named with today's date in yyyy-MM-dd format, under
		// ConfiguratorPath\ProductMatchLogs.
		string ProductMatchLogDir = Path.Combine(nomenclatureWG.DataAccess.ConfiguratorPath, "ProductMatchLogs");
		string ProductMatchLogFile = Path.Combine(
			ProductMatchLogDir, "ProductMatchPricingThread " + DateTime.Today.ToString("yyyy-MM-dd") + ".log");
		StringBuilder loggingOutput = new StringBuilder();

		try
		{
			#region Setup

			// The cloned quote and the brand-to-cloned-data-access dictionary are created once and
			// then reused by later runs.
			if (m_oPMPTQuote == null)
			{
				m_oPMPTQuote = Configuration.Quote.SmartClone(false);
			}
			if (m_oPMPTBrandToClonedDA == null)
			{
				m_oPMPTBrandToClonedDA = new Dictionary<int, IAppDataAccess>(Configuration.AllDataAccess.All.Count);
			}

			#region Clone Dataaccesses

			// The loop below looks up each result's BrandID in this dictionary and fails that
			// result when no entry is found.
			BusinessLogicNomenclature.CloneDataAccessForNomenclatureSearch(
				nomenclatureResults,
				Configuration.AllDataAccess.All,
				m_oPMPTBrandToClonedDA);
			#endregion

			#region Image caches

			// Window set images
			int iWSIDForThisRun = (nomenclatureWG.WindowSets.Count == 0 ? 0 : nomenclatureWG.WindowSets[0].WSID);
			// The window set image cache is cleared when the first window set's WSID changes, with
			// 0 used for a group with no window sets. The brand and series image caches are not
			// cleared here.
			if (m_oWindowsetImages != null && iWSIDForThisRun != m_iWSIDForWindowsetImageCache)
			{
				// Purge the cache if it's a different WSID than we were using before.
				m_oWindowsetImages.Clear();
			}
			m_iWSIDForWindowsetImageCache = iWSIDForThisRun;

			#endregion
			#endregion

			loggingOutput.Append(DateTime.Now).Append(" - Begin pricing for ").Append(nomenclatureResults.Count).AppendLine(" results");

			#region Get search criteria string for logging

			var orderedAnswers = BusinessLogicNomenclature.GetNomenclatureAnswers(
				nomenclatureWG,
				NomenclatureRoles.Search,
				NomenclatureQuestionClass.ManualEntry);

			loggingOutput.Append("Search criteria: ");
			// firstEntry is shared by the three loops, so commas appear only between entries, e.g.
			// "Width = 36, Height = 48, SomeAnswer".
			bool firstEntry = true;

			foreach (Dimension dim in nomenclatureWG.WindowSets[0].Dimensions)
			{
				if (dim.Visible && !dim.IsNotAnswered(true))
				{
					if (firstEntry)
					{
						firstEntry = false;
					}
					else
					{
						loggingOutput.Append(", ");
					}

					// An answered dimension logs its chosen answer's backend name, or its raw
					// Value when there is no answer object.
					loggingOutput
						.Append(dim.BackendName)
						.Append(" = ")
						.Append(dim.CurrentAnswer == null
							? dim.Value.ToString()
							: dim.CurrentAnswer.BackendName);
				}
			}

			foreach (QAPair pair in orderedAnswers)
			{
				if (firstEntry)
				{
					firstEntry = false;
				}
				else
				{
					loggingOutput.Append(", ");
				}

				loggingOutput.Append(pair.AnswerBackendName);
			}

			if (!string.IsNullOrEmpty(this.LastFeatureSearchValue))
			{
				if (!firstEntry)
				{
					loggingOutput.Append(", ");
				}

				// The raw text, quotes included, is logged here; the search itself uses the
				// stripped value from GetFeatureSearchAnswer.
				loggingOutput.Append(string.Format("{0} = {1}", FEATURE_SEARCH_BACKEND_NAME, this.LastFeatureSearchValue));
			}
			loggingOutput.AppendLine();

			#endregion

			string featureSearchAnswer = this.GetFeatureSearchAnswer();

			// Counts posted results; the loop stops once this reaches
			// MaxNomenclatureSearchResults.
			int resultsFound = 0;

			foreach (NomenclatureSearchResult ws in nomenclatureResults)
			{
				int iBrandID = ws.BrandID;
				int iWSID = ws.WindowSetID;
				bool wasSuccessfull = false;

				#region Variables for logging
				// These are declared outside the try so the finally block can log the outcome for
				// this result.
				Exception ex = null;
				QAPairList oFailedAnswers = null;
				DimensionList oFailedDimensionAnswers = null;
				LimitationList oFailedLimitations = null;
				CustomerPricingOutput cpo = null;
				bool criteriaMismatch = false;

				DateTime wsValidationStart = DateTime.Now;
				#endregion

				try
				{
					#region Get current dataaccess
					IAppDataAccess clonedDA = null;
					// A missing clone throws. The catch below records it, the finally posts a
					// progress increment and logs it, and the loop moves on to the next result.
					m_oPMPTBrandToClonedDA.TryGetValue(iBrandID, out clonedDA);
					if (clonedDA == null)
					{
						throw new Exception("Brand's dataaccess was not found");
					}

					// Returning here still runs both finally blocks: a progress increment is
					// posted, "Canceled" is logged, and the log file is written.
					if (worker != null && worker.CancellationPending)
					{
						return;
					}
					#endregion

					AWindowGroup windowGroup = null;
					// Without required dimensions, windowGroup stays null and the result is listed
					// from its display properties alone.
					if (searchSettings.DimensionsRequiredForSearch)
					{
						windowGroup = BusinessLogicNomenclature.ValidateNomenclatureSearchResult(
							ws,
							nomenclatureWG,
							clonedDA,
							Configuration.ConfiguratorAppObject,
							worker,
							featureSearchAnswer,
							searchSettings,
							out oFailedAnswers,
							out oFailedDimensionAnswers,
							out oFailedLimitations,
							out criteriaMismatch);
					}

					// A null group from validation means the result was rejected; the finally
					// block logs the reason from the out values.
					if (!searchSettings.DimensionsRequiredForSearch ||
						windowGroup != null)
					{
						if (worker != null && worker.CancellationPending)
						{
							return;
						}

						#region Build LIM for price

						CommonLibrary.Quotation.clsLineItemMaster lim = null;

						ProductMatchDisplayProperties oDisplayProperties = BusinessLogicNomenclature.GetProductMatchDisplayProperties(
							windowGroup,
							clonedDA,
							iWSID);

						// default values for when the window group doesn't exist, which happens when
						// a brand exists in the product tree but has no valid curtain types
						if (windowGroup == null && !oDisplayProperties.IsPKOverridePrice)
						{
							oDisplayProperties.IsPKOverridePrice = true;
							oDisplayProperties.IsTBDPrice = true;
						}

						if (!oDisplayProperties.IsPKOverridePrice)
						{
							lim = ConvertAndPriceProductMatch(windowGroup, worker);
						}

						// No lim and no pk is a bad situation
						if (lim == null && !oDisplayProperties.IsPKOverridePrice)
						{
							// continue still runs the finally: a progress increment is posted and,
							// unless a failure list or mismatch was recorded, "Invalid price
							// NULL." is logged.
							continue;
						}

						if (worker != null && worker.CancellationPending)
						{
							return;
						}
						#endregion

						#region Get and cache images

						// Three caches are used: window set images keyed by brand then WSID, brand
						// images keyed by brand, and series images keyed by "brand-series" text
						// such as "12-345". Null images are cached too, so a missing image is
						// looked up only once.
						if (this.m_oWindowsetImages == null)
						{
							this.m_oWindowsetImages =
								new Dictionary<int, Dictionary<int, BitmapImage>>(Configuration.ConfiguratorAppConfig.Brands.Count);
						}

						Dictionary<int, BitmapImage> oBrandWindowsetImages;
						if (!m_oWindowsetImages.TryGetValue(iBrandID, out oBrandWindowsetImages))
						{
							oBrandWindowsetImages = new Dictionary<int, BitmapImage>();
							m_oWindowsetImages.Add(iBrandID, oBrandWindowsetImages);
						}
						BitmapImage biWS;
						if (!oBrandWindowsetImages.TryGetValue(iWSID, out biWS))
						{
							biWS = GetBitmapImage(clonedDA.GetWindowSetImage(iWSID));
							oBrandWindowsetImages.Add(iWSID, biWS);
						}

						// Additional image
						BitmapImage biAdditional = null;
						// Only the BrandImage and SeriesImage display types load an additional
						// image; for any other type biAdditional stays null.
						if (Configuration.ConfiguratorAppConfig.ProductSearchImageDisplayType == ProductSearchImageDisplayTypes.BrandImage)
						{
							if (m_oBrandImages == null)
							{
								m_oBrandImages = new Dictionary<int, BitmapImage>(Configuration.ConfiguratorAppConfig.Brands.Count);
							}
							if (!m_oBrandImages.TryGetValue(iBrandID, out biAdditional))
							{
								ZALDETIA.CommonLibrary.Brands.Brand oBrand = Configuration.ConfiguratorAppConfig.Brands.Find(iBrandID);
								if (!string.IsNullOrEmpty(oBrand.ProductTreeImageLocation))
								{
									biAdditional = GetBitmapImage(oBrand.ProductTreeImageLocation, clonedDA.ConfiguratorImagesPath);
								}
								m_oBrandImages.Add(iBrandID, biAdditional);
							}
						}
						if (Configuration.ConfiguratorAppConfig.ProductSearchImageDisplayType == ProductSearchImageDisplayTypes.SeriesImage)
						{
							if (m_oSeriesImages == null)
							{
								m_oSeriesImages = new Dictionary<string, BitmapImage>();
							}
							string sKey = string.Empty;
							string sImagePath = string.Empty;
							// With a group, the series comes from the first window's templates;
							// without one, the data access supplies the image path and series ID
							// for the WSID.
							if (windowGroup != null)
							{
								AWindow oWindow = windowGroup.WindowSets[0].Windows[0];
								sKey = string.Format(
									"{0}-{1}",
									iBrandID.ToString(),
									oWindow.CurrentTemplates.SeriesID.ToString());
								sImagePath = oWindow.CurrentTemplates.SeriesImagePath;
							}
							else
							{
								int iSeriesID;
								sImagePath = clonedDA.GetSeriesImage(iWSID, out iSeriesID);
								sKey = string.Format(
									"{0}-{1}",
									iBrandID.ToString(),
									iSeriesID.ToString());
							}

							if (!m_oSeriesImages.TryGetValue(sKey, out biAdditional))
							{
								if (!string.IsNullOrEmpty(sImagePath))
								{
									biAdditional = GetBitmapImage(sImagePath, clonedDA.ConfiguratorImagesPath);
								}
								m_oSeriesImages.Add(sKey, biAdditional);
							}
						}

						if (worker != null && worker.CancellationPending)
						{
							return;
						}
						#endregion

						#region Get price
						// Override properties give the price directly; otherwise the line item
						// customer prices are summed.
						if (oDisplayProperties.IsPKOverridePrice)
						{
							cpo = GetPKOverridePrice(oDisplayProperties);
						}
						else
						{
							cpo = GetTotalExtendedCustomerPrice(lim);
						}
						#endregion

						#region Send back to UI thread
						// The post is asynchronous and carries the worker, so handlers on the UI
						// thread can compare it with the current worker.
						this.Dispatcher.BeginInvoke(
							new AddAdvancedAnswerDelegate(AddAdvancedAnswer),
							worker,
							ws,
							cpo,
							biWS,
							biAdditional); // biAdditional may be null if none was loaded
						wasSuccessfull = true;
						#endregion

						// Each posted result counts, even one whose price is invalid. With a limit
						// of 20, the loop breaks right after the 20th post, and the finally still
						// runs.
						if (++resultsFound >= Configuration.ConfiguratorAppConfig.MaxNomenclatureSearchResults)
						{
							break;
						}
					}
				}
				catch (Exception e)
				{
					ex = e;
				}
				finally
				{
					// Each result the loop reaches yields exactly one UI post, either the answer
					// or a progress increment, so the progress bar advances once per result.
					if (!wasSuccessfull) // If we didn't call Dispatcher.BeginInvoke, we need to increment progress
					{
						this.Dispatcher.BeginInvoke(
							new IncrementAdvancedAnswerProgressDelegate(IncrementAdvancedAnswerProgress),
							worker);
					}

					#region Add message to the log
					loggingOutput.Append(DateTime.Now);
					loggingOutput.Append(" - Brand: ").Append(iBrandID);
					loggingOutput.Append(", WSID: ").Append(iWSID);
					loggingOutput.Append(", ms: ").Append((DateTime.Now - wsValidationStart).TotalMilliseconds);
					loggingOutput.Append(" - ");

					// Only the first matching reason is logged, in this order: exception,
					// cancellation, dimension failures, answer failures, criteria mismatch,
					// limitation failures, invalid price, and otherwise success.
					if (ex != null)
					{
						loggingOutput.Append("Exception: ");
						loggingOutput.AppendLine(ex.Message);
						loggingOutput.AppendLine(ex.StackTrace);

						// Each inner exception in the chain is logged with its message and stack
						// trace.
						while (ex.InnerException != null)
						{
							ex = ex.InnerException;

							loggingOutput.Append("Inner exception: ");
							loggingOutput.AppendLine(ex.Message);
							loggingOutput.AppendLine(ex.StackTrace);
						}
					}
					else if (worker != null && worker.CancellationPending)
					{
						loggingOutput.AppendLine("Canceled");
					}
					else if (oFailedDimensionAnswers != null && oFailedDimensionAnswers.Count > 0)
					{
						loggingOutput.Append("Mapping failed for dimensions: ");
						loggingOutput.Append(oFailedDimensionAnswers[0].BackendName).Append(" = ").Append(oFailedDimensionAnswers[0].Value.ToString());
						for (int i = 1; i < oFailedDimensionAnswers.Count; i++)
						{
							loggingOutput.Append(", ");
							loggingOutput.Append(oFailedDimensionAnswers[i].BackendName).Append(" = ").Append(oFailedDimensionAnswers[i].Value.ToString());
						}
						loggingOutput.AppendLine();
					}
					else if (oFailedAnswers != null && oFailedAnswers.Count > 0)
					{
						loggingOutput.Append("Mapping failed for answers: ");
						loggingOutput.Append(oFailedAnswers[0].AnswerBackendName);
						for (int i = 1; i < oFailedAnswers.Count; i++)
						{
							loggingOutput.Append(", ");
							loggingOutput.Append(oFailedAnswers[i].AnswerBackendName);
						}
						loggingOutput.AppendLine();
					}
					else if (criteriaMismatch)
					{
						loggingOutput.Append("Initially visible names do not contain the search phrase");
						loggingOutput.AppendLine();
					}
					else if (oFailedLimitations != null && oFailedLimitations.Count > 0)
					{
						loggingOutput.Append("Mapping failed due to limitations: ");
						loggingOutput.Append(oFailedLimitations[0].Message);
						for (int i = 1; i < oFailedLimitations.Count; i++)
						{
							loggingOutput.Append(", ");
							loggingOutput.Append(oFailedLimitations[i].Message);
						}
						loggingOutput.AppendLine();
					}
					else if (cpo == null || !cpo.PricingValid)
					{
						loggingOutput.Append("Invalid price ");

						if (cpo == null)
						{
							loggingOutput.AppendLine("NULL.");
						}
						else
						{
							loggingOutput.Append(cpo.TotalPrice.ToString()).Append('.');
							if (!string.IsNullOrEmpty(cpo.ErrorMessage))
							{
								loggingOutput.Append(" ErrorMessage: ").Append(cpo.ErrorMessage);
							}

							loggingOutput.AppendLine();
						}
					}
					else
					{
						loggingOutput.AppendLine("Success");
					}
					#endregion
				}
			}
			// The outer finally block still writes the log after this return.
			return;
		}
		catch (Exception ex)
		{
			loggingOutput.Append(DateTime.Now);
			loggingOutput.Append(" - Exception outside of the product match loop: ");
			loggingOutput.AppendLine(ex.Message);
			loggingOutput.AppendLine(ex.StackTrace);
			while (ex.InnerException != null)
			{
				ex = ex.InnerException;

				loggingOutput.Append("Inner exception: ");
				loggingOutput.AppendLine(ex.Message);
				loggingOutput.AppendLine(ex.StackTrace);
			}
		}
		finally
		{
			// Any directory, write or purge error is swallowed, so logging cannot end a pricing
			// run with an exception.
			try
			{
				if (!Directory.Exists(ProductMatchLogDir))
				{
					Directory.CreateDirectory(ProductMatchLogDir);
				}

				File.AppendAllText(ProductMatchLogFile, loggingOutput.ToString());

				PurgeLogFiles(ProductMatchLogDir);
			}
			catch { }
		}
	}

	/// <summary>
	/// Deletes log files created before midnight 89 days ago, checked against today's date. The
	/// flag is set only after a full pass, so if GetFiles or Delete throws, the purge is tried
	/// again after the next run.
	/// </summary>
	private void PurgeLogFiles(string logDirectory)
	{
		if (m_bProductSearchLogPurged == false)
		{
			DirectoryInfo oLogDirInfo = new DirectoryInfo(logDirectory);
			foreach (FileInfo file in oLogDirInfo.GetFiles())
			{
				if (file.CreationTime < (DateTime.Today - new TimeSpan(89, 0, 0, 0)))
				{
					file.Delete();
				}
			}
			m_bProductSearchLogPurged = true;
		}
	}

	/// <summary>
	/// Converts the window group into a line item master. It returns null when conversion fails or
	/// cancellation is pending. When both the Braberen application object and programming points
	/// exist, the customer price update runs against the reused quote; otherwise each customer
	/// price is copied from list price, e.g. list 120 at quantity 2 gives extended 240.
	/// </summary>
	private clsLineItemMaster ConvertAndPriceProductMatch(AWindowGroup windowGroup, BackgroundWorker worker)
	{
		Convertor oConvertor = new Convertor(Configuration.NoClientStockUnits, this.Configuration.ConfiguratorAppObject, true);

		clsLineItemMaster lim = oConvertor.ConvertWGToLIMForPrice(windowGroup, worker);

		if (lim == null ||
			(worker != null && worker.CancellationPending))
		{
			return null;
		}

		if (Configuration.BraberenApplicationObject != null && Configuration.ProgrammingPoints != null)
		{
			// The quote holds only this LIM during the update. The session pricing cache is passed
			// in and stored back afterwards so later results reuse it.
			m_oPMPTQuote.LineItemMasters.Clear();
			m_oPMPTQuote.AddLineItemMaster(lim);

			UpdateCustomerPriceForConfiguratorParameters oParameters = new UpdateCustomerPriceForConfiguratorParameters(
				m_oPMPTQuote,
				this.Configuration.BraberenApplicationObject);
			oParameters.CacheForConfiguratorSession = Configuration.ConfiguratorAppObject.CustomerPricingPPTCache;

			Configuration.ProgrammingPoints.UpdateCustomerPriceForConfigurator(oParameters);

			Configuration.ConfiguratorAppObject.CustomerPricingPPTCache = oParameters.CacheForConfiguratorSession;
			m_oPMPTQuote.LineItemMasters.Clear();
			m_oPMPTQuote.NextItemID = 1; //Using the same LIM creates extra NoCharge and NoBase items that then get counted in the price
		}
		else
		{
			foreach (clsLineItem li in lim)
			{
				li.CustomerPrice = li.ListPrice;
				li.CustomerExtendedPrice = li.CustomerPrice * li.Quantity;
			}
		}

		return lim;
	}

	/// <summary>
	/// Sums CustomerExtendedPrice over the line items. The price is valid only if the total lies
	/// within the inclusive min–max range; with min 1 a total of 0 is invalid. A null or empty LIM
	/// returns the object as constructed.
	/// </summary>
	private CustomerPricingOutput GetTotalExtendedCustomerPrice(CommonLibrary.Quotation.clsLineItemMaster lim)
	{
		CustomerPricingOutput cpo = new CustomerPricingOutput();
		if (lim != null && lim.LineItems.Count > 0)
		{
			foreach(clsLineItem li in lim.LineItems)
			{
				cpo.TotalPrice += li.CustomerExtendedPrice;
			}

			if (cpo.TotalPrice < Configuration.ConfiguratorAppConfig.CustomerPricingMinValue ||
				cpo.TotalPrice > Configuration.ConfiguratorAppConfig.CustomerPricingMaxValue)
			{
				cpo.PricingValid = false;
			}
			else
			{
				cpo.PricingValid = true;
			}
		}
		return cpo;
	}

	/// <summary>
	/// A TBD price sets no total. A non-TBD override copies OverridePrice and marks PricingValid
	/// false only when it lies outside the min–max range; within range PricingValid is not assigned
	/// here.
	/// </summary>
	private CustomerPricingOutput GetPKOverridePrice(ProductMatchDisplayProperties oDisplayProperties)
	{
		CustomerPricingOutput cpo = new CustomerPricingOutput();
		if (!oDisplayProperties.IsTBDPrice)
		{
			cpo.TotalPrice = oDisplayProperties.OverridePrice;

			if (oDisplayProperties.OverridePrice < Configuration.ConfiguratorAppConfig.CustomerPricingMinValue ||
				oDisplayProperties.OverridePrice > Configuration.ConfiguratorAppConfig.CustomerPricingMaxValue)
			{
				cpo.PricingValid = false;
			}
		}
		cpo.IsTBDPrice = oDisplayProperties.IsTBDPrice;
		return cpo;
	}

	private void m_oProductMatchPricingWorker_DoWork(object sender, DoWorkEventArgs e)
	{
		// The lock stops two workers from running pricing at once, since they share the reused
		// quote, the cloned data accesses and the image caches.
		lock (m_oPMPTLock)
		{
			BackgroundWorker oWorker = (BackgroundWorker)sender;
			if (!e.Cancel)
			{
				if (oWorker != null && oWorker.CancellationPending)
				{
					return;
				}

				// The argument must be an object array holding, in order, the search results, the
				// nomenclature window group and the search settings.
				object[] parameters = (object[])e.Argument;
				DoProductMatchPricing((NomenclatureSearchResultList)parameters[0], (AWindowGroup)parameters[1], oWorker, (GetNomenclatureSearchSettingsParams)parameters[2]);

				if (!oWorker.CancellationPending)
				{
					// The final total update is posted only for an uncancelled run; e.Cancel is
					// then set so the completion event reports cancellation.
					this.Dispatcher.BeginInvoke(new Action(() =>
					{
						UpdateProductMatchTotal(oWorker);
					}), null);
				}

				if (oWorker.CancellationPending)
				{
					e.Cancel = true;
				}
			}
		}
	}

	private void UpdateProductMatchTotal(BackgroundWorker oWorker)
	{
		// Posts from a worker that is no longer the current one are ignored, so an older run
		// cannot hide the progress bar or overwrite the total.
		if (oWorker == m_oProductMatchPricingWorker)
		{
			if (m_oProductMatchPricingWorker == null ||
				m_oProductMatchPricingWorker.CancellationPending == false)
			{
				pgbAdvancedAnswerProgress.Visibility = Visibility.Collapsed;
				RefreshProductMatchTotal();
			}
		}
	}

	private void IncrementAdvancedAnswerProgress(BackgroundWorker worker)
	{
		// Adds one step per result, only for the current, uncancelled worker.
		if (worker == m_oProductMatchPricingWorker)
		{
			if (worker == null ||
				worker.CancellationPending == false)
			{
				pgbAdvancedAnswerProgress.Value = pgbAdvancedAnswerProgress.Value + 1;
			}
		}
	}
	#endregion
}
}
