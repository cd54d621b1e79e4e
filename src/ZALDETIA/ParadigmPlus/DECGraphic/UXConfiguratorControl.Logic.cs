// Missing piece of part 016 (the WPF configurator controls): the UXConfiguratorControl methods its first-commit
// pieces call, written from those callers (answer list, question list, sections, drawing).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public partial class UXConfiguratorControl
    {
        #region Click modes and pending text entry

        /// <summary>Leaves the drawing's ctrl-click (multi-select) mode.</summary>
        private void RevertControlClickMode()
        {
            if (InControlClickMode)
            {
                InControlClickMode = false;
                ctrlDrawingContainer.Cursor = null;
            }
        }

        /// <summary>
        /// Before another action, a product-match entry with a focused result is taken as the answer. True when it
        /// was (the caller's own action is then not performed).
        /// </summary>
        private bool HandleSaveTextEntryWhenTryPerformAction(QuestionControlWPF questionAboutToBeSelected = null)
        {
            if (brdAdvancedAnswerEntry.Visibility != Visibility.Visible || m_oCurrentlyFocusedImageAdv == null)
            {
                return false;
            }
            if (questionAboutToBeSelected != null && questionAboutToBeSelected == SelectedQuestion)
            {
                return false;
            }
            SelectAdvancedAnswer(m_oCurrentlyFocusedImageAdv);
            return true;
        }

        #endregion

        #region Answers

        private void SelectAdvancedAnswer(AdvancedAnswerControlWPF answer)
        {
            if (answer != null)
            {
                SelectAnswer(answer, AnsweredBy.UserClicked);
            }
        }

        /// <summary>Adds a priced product match to the result list (ignored when it comes from a replaced or cancelled worker).</summary>
        private void AddAdvancedAnswer(BackgroundWorker worker, NomenclatureSearchResult result, CustomerPricingOutput price, BitmapImage windowsetImage, BitmapImage additionalImage)
        {
            if (worker != m_oProductMatchPricingWorker || (worker != null && worker.CancellationPending))
            {
                return;
            }
            AdvancedAnswerControlWPF answer = new AdvancedAnswerControlWPF(result, price, windowsetImage, additionalImage);
            answer.AnswerTag = new AnswerTag { AnswerText = result.WindowSetName };
            answer.AlternateQuestionSource = SelectedQuestion == null ? null : SelectedQuestion.QuestionInfo;
            answer.MouseLeave += oAnswerControl_MouseLeave;
            stackPanelItems.Children.Add(answer);
            pgbAdvancedAnswerProgress.Value = pgbAdvancedAnswerProgress.Value + 1;
            // the first match takes the focus, so that the arrow keys move through the list from it
            if (m_oCurrentlyFocusedImageAdv == null)
            {
                FocusAnswer(answer);
                SetFocusToAnswerBeforeRendered(answer);
            }
        }

        /// <summary>
        /// Searches the product matches of the nomenclature answers and prices them on a new worker
        /// (m_oProductMatchPricingWorker_DoWork), which puts them into the answer list; the worker before is cancelled.
        /// </summary>
        private void StartProductMatchPricing(AWindowGroup nomenclatureWG)
        {
            m_oProductMatchPricingWorker?.CancelAsync();
            m_oProductMatchPricingWorker = null;
            stackPanelItems.Children.Clear();
            m_oCurrentlyFocusedImageAdv = null;
            NomenclatureSearchResultList results = BusinessLogicNomenclature.GetNomenclatureSearchResults(Configuration.AllDataAccess, nomenclatureWG, -1, false, NomenclatureRoles.Applied);
            if (results == null)
            {
                return;
            }
            m_oProductMatchPricingWorker = new BackgroundWorker { WorkerSupportsCancellation = true };
            m_oProductMatchPricingWorker.DoWork += m_oProductMatchPricingWorker_DoWork;
            m_oProductMatchPricingWorker.RunWorkerAsync(new object[] { results, nomenclatureWG, new GetNomenclatureSearchSettingsParams() });
        }

        /// <summary>Shows how many product matches the list holds.</summary>
        private void RefreshProductMatchTotal()
        {
            tbProductMatchTotal.Text = stackPanelItems.Children.OfType<AdvancedAnswerControlWPF>().Count().ToString();
        }

        private void AnswerControlContainer_MouseDown(object sender, MouseButtonEventArgs e)
        {
            ISelectedAnswerWPF answer = sender as ISelectedAnswerWPF;
            if (answer != null && SelectedQuestion != null && SelectedQuestion.QuestionInfo.IsLocked == false)
            {
                m_oMouseDownImage = answer;
                answer.DisplayAsPressed();
            }
        }

        /// <summary>A click counts when the button is released on the answer it was pressed on.</summary>
        private void AnswerControlContainer_MouseUp(object sender, MouseButtonEventArgs e)
        {
            ISelectedAnswerWPF answer = sender as ISelectedAnswerWPF;
            if (answer != null && answer == m_oMouseDownImage)
            {
                answer.DisplayAsUnpressed();
                m_oMouseDownImage = null;
                SelectAnswer(answer, AnsweredBy.UserClicked);
                e.Handled = true;
            }
        }

        /// <summary>Enter or space on a look button picks the look.</summary>
        private void grdEnterLooksDimensionWorkflow_KeyDown(object sender, KeyEventArgs e)
        {
            ISelectedAnswerWPF answer = sender as ISelectedAnswerWPF;
            if (answer != null && (e.Key == Key.Enter || e.Key == Key.Space))
            {
                SelectAnswer(answer, AnsweredBy.UserClicked);
                e.Handled = true;
            }
        }

        /// <summary>The answer tiles of a width by height grid all take the size of the largest one.</summary>
        private void ReSizeAnswerControlsForGrid()
        {
            List<BaseAnswerControlWPF> tiles = wrapPanelItems.Children.OfType<BaseAnswerControlWPF>().ToList();
            if (tiles.Count == 0)
            {
                return;
            }
            double width = 0, height = 0;
            foreach (BaseAnswerControlWPF tile in tiles)
            {
                tile.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
                width = Math.Max(width, tile.DesiredSize.Width);
                height = Math.Max(height, tile.DesiredSize.Height);
            }
            foreach (BaseAnswerControlWPF tile in tiles)
            {
                tile.MinWidth = width;
                tile.MinHeight = height;
            }
        }

        private DimensionList GetTipToTipDimensionListForCurrentQuestion()
        {
            return SelectedQuestion == null ? null : GetTipToTipDimensionList(SelectedQuestion);
        }

        /// <summary>The wrapping (trim) the selected question is for; -1 when it is not a wrapping question.</summary>
        private int GetWrappingIndexForCurrentQuestion()
        {
            return SelectedQuestion == null || SelectedQuestion.QuestionInfo.WrappingIndex == null ? -1 : SelectedQuestion.QuestionInfo.WrappingIndex.Value;
        }

        /// <summary>A picture from the catalogue (null when there is none).</summary>
        private BitmapImage GetBitmapImage(byte[] imageBytes)
        {
            return imageBytes == null || imageBytes.Length == 0 ? null : ConfigurationHelper.ToBitmap(new MemoryStream(imageBytes));
        }

        /// <summary>A picture file, relative to the configurator images folder when not rooted (null when the file is missing).</summary>
        private BitmapImage GetBitmapImage(string imagePath, string imagesFolder)
        {
            return ConfigurationHelper.LoadBitmap(imagePath, imagesFolder);
        }

        #endregion

        #region Sections and buttons

        /// <summary>Shows the product-match entry in place of the answer tiles.</summary>
        private void ShowAnswersSection(bool animate)
        {
            brdAdvancedAnswerEntry.Visibility = Visibility.Visible;
            scrollWrapPanel.Visibility = Visibility.Collapsed;
            if (animate)
            {
                brdAdvancedAnswerEntry.BeginAnimation(OpacityProperty, new DoubleAnimation(0, 1, new Duration(TimeSpan.FromMilliseconds(200))));
            }
        }

        private void HideAnswersSection(bool animate)
        {
            if (animate)
            {
                brdAdvancedAnswerEntry.BeginAnimation(OpacityProperty, null);
            }
            brdAdvancedAnswerEntry.Visibility = Visibility.Collapsed;
            scrollWrapPanel.Visibility = Visibility.Visible;
        }

        /// <summary>Takes every question section off the screen (the product selection section too when asked).</summary>
        private void RemoveAllSections(bool includingProductSelection)
        {
            foreach (QuestionHeaderControlWPF section in stackPanelAccordion.Children.OfType<QuestionHeaderControlWPF>().ToList())
            {
                if (includingProductSelection || section != ProductSelectionSection)
                {
                    stackPanelAccordion.Children.Remove(section);
                }
            }
            SetNomenclatureSectionExpanded();
            NomenclatureSection = null;
            DimensionsSection = null;
            if (includingProductSelection)
            {
                ProductSelectionSection = null;
            }
            SelectedQuestion = null;
        }

        /// <summary>Whether the section or any section above it is the target.</summary>
        private void DoesAnyParentMatch(QuestionHeaderControlWPF section, QuestionHeaderControlWPF target, ref bool matches)
        {
            for (QuestionHeaderControlWPF current = section; current != null && !matches; current = current.ParentSection)
            {
                matches = current == target;
            }
        }

        /// <summary>Puts a section with its questions and sub-sections on screen at the position.</summary>
        private QuestionHeaderControlWPF CreateQuestionHeaderControlFromSectionInfo(int index, QuestionSectionInformation sectionInformation)
        {
            QuestionHeaderControlWPF section = BuildSection(sectionInformation);
            stackPanelAccordion.Children.Insert(Math.Min(index, stackPanelAccordion.Children.Count), section);
            return section;
        }

        private QuestionHeaderControlWPF BuildSection(QuestionSectionInformation sectionInformation)
        {
            QuestionHeaderControlWPF section = new QuestionHeaderControlWPF(sectionInformation);
            FillSection(section);
            return section;
        }

        private void FillSection(QuestionHeaderControlWPF section)
        {
            section.stackPanelQuestions.Children.Clear();
            QuestionSectionInformation sectionInformation = section.QuestionSectionInformation;
            if (sectionInformation.SubQuestions != null)
            {
                foreach (QuestionInformation question in sectionInformation.SubQuestions)
                {
                    QuestionControlWPF questionControl = new QuestionControlWPF { QuestionInfo = question, Content = question.QuestionText };
                    questionControl.MouseLeftButtonDown += oQuestionControl_MouseLeftButtonDown;
                    if (question.Question != null && !string.IsNullOrEmpty(question.Question.InfoLinkURL))
                    {
                        // a question with an info link shows its icon after the text; the icon opens the link
                        questionControl.InfoLinkImage = new Image { Source = ConfigurationHelper.LoadBitmap(question.Question.InfoLinkIconURL, m_sImagesFolderPath),
                            Tag = new InfoLinkInfo { BrandID = question.BrandID, InfoLinkURL = question.Question.InfoLinkURL } };
                        questionControl.InfoLinkImage.MouseLeftButtonDown += QuestionIcon_MouseLeftButtonDown;
                        questionControl.Content = new StackPanel { Orientation = Orientation.Horizontal, Children = { new TextBlock { Text = question.QuestionText }, questionControl.InfoLinkImage } };
                    }
                    section.AddQuestion(questionControl);
                }
            }
            if (sectionInformation.SubSections != null)
            {
                foreach (QuestionSectionInformation subSection in sectionInformation.SubSections)
                {
                    section.AddSubsection(BuildSection(subSection));
                }
            }
        }

        /// <summary>Rebuilds the product selection questions (they change with each answer) and gives the question at the index.</summary>
        private QuestionControlWPF RebuildProductSelectionSection(QuestionHeaderControlWPF section, int newQuestionIndex)
        {
            if (section == null)
            {
                return null;
            }
            FillSection(section);
            return section.GetQuestionByIndex(newQuestionIndex);
        }

        /// <summary>The finish button reads "close" when nothing can be changed.</summary>
        private void UpdateCloseButtonText()
        {
            butFinish.Content = Configuration != null && Configuration.ReadOnly ? DecGraphicResources.Strings.Close : DecGraphicResources.Strings.Finish;
        }

        /// <summary>The additional-options button is offered in DEC mode only.</summary>
        private void ShowOrHideAdditionalButton()
        {
            butAdditionalContextMenu.Visibility = CurrentConfiguratorState == CurrentConfiguratorState.DEC || CurrentConfiguratorState == CurrentConfiguratorState.DisplayingCurrentConfig
                ? Visibility.Visible : Visibility.Collapsed;
        }

        /// <summary>Offers to restore the answers a "clear answers" removed (not in a subconfigurator or a read-only session).</summary>
        private void SetupClearAnswersButton(ClearAnswersButtonSetupParams parameters)
        {
            bool show = parameters.ClearAnswers && !parameters.ForceHide && !parameters.IsSubconfigurator && !parameters.ReadOnly
                && parameters.Context != ConfigurationSessionContexts.AssessmentTool;
            butSecondaryRestore.Visibility = show ? Visibility.Visible : Visibility.Collapsed;
        }

        #endregion

        #region Question navigation

        private void butNext_Click(object sender, RoutedEventArgs e)
        {
            bool isVeryFirstQuestion;
            QuestionControlWPF next = GetNextQuestion(SelectedQuestion, false, out isVeryFirstQuestion, false);
            if (next != null)
            {
                SelectQuestion(next, true, QuestionSelectedScrollBehavior.ScrollToMiddleIfInBottomHalf);
            }
        }

        private void butBack_Click(object sender, RoutedEventArgs e)
        {
            QuestionControlWPF previous = GetPreviousQuestion(SelectedQuestion, true);
            if (previous != null)
            {
                SelectQuestion(previous, true, QuestionSelectedScrollBehavior.ScrollToMiddleIfInBottomHalf);
            }
        }

        /// <summary>The Mull button mulls another unit to the configured one (MullUnitLogic).</summary>
        private void butMullUnit_Click(object sender, RoutedEventArgs e)
        {
            MullUnitLogic(false, false);
        }

        #endregion

        private void SetWindowGroup(AWindowGroup windowGroup, bool keepSelection)
        {
            WindowGroup = windowGroup;
            if (windowGroup != null && windowGroup.DataAccess != null)
            {
                SetCurrentConfigurationBrandID(windowGroup.DataAccess.CurrentBrandID);
            }
            if (!keepSelection)
            {
                _selectedWindowset = null;
                _selectedWindowsetIndex = -1;
                SelectedWindowIDs = null;
            }
        }
    }
}
