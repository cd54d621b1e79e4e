// Missing type of part 016 (the WPF configurator controls), written from its callers: what the configurator
// screens share for answers (tiles and their pictures), side-by-side stacking and the NFRC history export.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Media.Imaging;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    public static class ConfigurationHelper
    {
        /// <summary>
        /// The answer tiles of a question, sized for the steps; SelectedAnswer is the tile of the current answer.
        /// LoadImages tells whether any tile has a picture to load (LoadImageBackground loads them).
        /// </summary>
        public static List<BaseAnswerControlWPF> RefreshQuestionAnswers(QuestionInformation Question, out BaseAnswerControlWPF SelectedAnswer,
            CombinedProductSelectionAndDECConfiguration Configuration, SubconfiguratorContextInformation SubconfiguratorContext, object Unused, ref Favorites Favorites,
            AWindowGroup WindowGroup, NumericDisplayParameters NumericDisplayParameters, bool CallWidthDimensionUsesDiffersBreakout, bool CallHeightDimensionUsesDiffersBreakout,
            CurrentConfiguratorState State, bool ProductSelectionIsForChangeWorkflow, AddFormBusinessLogic AddFormBusinessLogic, MullingSiteList MullingSitesForChangeWorkflow,
            int SelectedWindowsetIndex, Dictionary<int, HashSet<int>> RestrictToWindowsets, QuestionSectionInformation ProductSelectionSection, out bool LoadImages,
            Collection<ResourceDictionary> MergedDictionaries, AnswerPredictionParameters PredictionParameters, clsQuotation ClonedQuote,
            List<QuestionSectionInformation> QuestionSections, QuoteClonedEventHandler QuoteCloned, bool ForSteps, int ProductImageSize, int AnswerImageSize)
        {
            SelectedAnswer = null;
            LoadImages = false;
            List<BaseAnswerControlWPF> lAnswers = new List<BaseAnswerControlWPF>();
            AnswerTag oSelectedTag;
            bool bSelectedIsBlank = false;
            int iImageSize = Question.TreeNodeAnswers != null && Question.TreeNodeAnswers.Count > 0 ? ProductImageSize : AnswerImageSize;
            foreach (AnswerTag oTag in BusinessLogicQandA.GetAnswersForQuestion(Question, out oSelectedTag, ref bSelectedIsBlank, false, NumericDisplayParameters,
                WindowGroup, false, Configuration.AllDataAccess))
            {
                AnswerControlWPF oAnswer = new AnswerControlWPF(Configuration, oTag.CanDisplayHover, ForSteps, oTag, Question, null, null);
                oAnswer.SetOverallSize(iImageSize, oTag.MarketingTextDefinedRespectingOverrides());
                if (MergedDictionaries != null)
                {
                    oAnswer.ApplyDictionaryStylesForUnitSelectionAnswer(MergedDictionaries);
                }
                if (oTag == oSelectedTag)
                {
                    oAnswer.Selected = true;
                    SelectedAnswer = oAnswer;
                }
                LoadImages |= oTag.ProductTreeImage != null || (oTag.Answer != null && !string.IsNullOrEmpty(oTag.Answer.HelpImage));
                lAnswers.Add(oAnswer);
            }
            if (PredictionParameters != null && PredictionParameters.DoCustomerPricingDifferences && ClonedQuote != null && QuoteCloned != null)
            {
                QuoteCloned(null, new QuoteClonedEventArgs { Quote = ClonedQuote });
            }
            return lAnswers;
        }

        /// <summary>
        /// Loads the pictures of the answer tiles (windowset pictures from the catalogue, quick code and answer
        /// pictures from the configurator images folder) off the UI thread, and puts each on its tile.
        /// </summary>
        public static void LoadImageBackground(BackgroundWorker Worker, List<BaseAnswerControlWPF> Answers, int BackgroundSetNumber, ThreadCultureParameters Culture,
            CombinedProductSelectionAndDECConfiguration Configuration, ref System.Windows.Forms.ImageList StaticImages, ref string ImagesFolderPath,
            ref string ImagesLocalizedFolderPath, bool UseLocalizedImages)
        {
            if (Culture != null)
            {
                System.Threading.Thread.CurrentThread.CurrentCulture = Culture.ThreadCulture;
                System.Threading.Thread.CurrentThread.CurrentUICulture = Culture.ThreadUICulture;
            }
            if (StaticImages == null)
            {
                StaticImages = new System.Windows.Forms.ImageList();
            }
            if (string.IsNullOrEmpty(ImagesFolderPath) && Configuration.MainDataAccess != null)
            {
                ImagesFolderPath = Configuration.MainDataAccess.ConfiguratorImagesPath;
            }
            foreach (BaseAnswerControlWPF oControl in Answers)
            {
                if (Worker != null && Worker.CancellationPending)
                {
                    return;
                }
                AnswerControlWPF oAnswer = oControl as AnswerControlWPF;
                AnswerTag oTag = oControl.AnswerTag;
                if (oAnswer == null || oTag == null)
                {
                    continue;
                }
                BitmapImage oImage = LoadAnswerImage(oTag, Configuration, UseLocalizedImages && !string.IsNullOrEmpty(ImagesLocalizedFolderPath) ? ImagesLocalizedFolderPath : ImagesFolderPath);
                if (oImage != null)
                {
                    oAnswer.Dispatcher.BeginInvoke(new Action(() => oAnswer.AnswerImage = oImage));
                }
            }
        }

        private static BitmapImage LoadAnswerImage(AnswerTag Tag, CombinedProductSelectionAndDECConfiguration Configuration, string ImagesFolder)
        {
            WindowSetImages oWindowsetImage = Tag.ProductTreeImage as WindowSetImages;
            if (oWindowsetImage != null)
            {
                IAppDataAccess oDataAccess;
                if (Configuration.AllDataAccess != null && Configuration.AllDataAccess.All.TryGetValue(oWindowsetImage.BrandID, out oDataAccess))
                {
                    byte[] abImage = oDataAccess.GetWindowSetImage(oWindowsetImage.WindowSetID);
                    return abImage == null || abImage.Length == 0 ? null : ToBitmap(new MemoryStream(abImage));
                }
                return null;
            }
            string sPath = null;
            QuickCodeInTree oQuickCode = Tag.ProductTreeImage as QuickCodeInTree;
            if (oQuickCode != null)
            {
                sPath = oQuickCode.QuickCode.ProductTreeImageRelativePath;
            }
            else if (Tag.Answer != null)
            {
                sPath = Tag.Answer.HelpImage;
            }
            return LoadBitmap(sPath, ImagesFolder);
        }

        /// <summary>A picture file, relative to the images folder when not rooted (null when there is no such file).</summary>
        public static BitmapImage LoadBitmap(string ImagePath, string ImagesFolder)
        {
            if (string.IsNullOrEmpty(ImagePath))
            {
                return null;
            }
            string sFullPath = Path.IsPathRooted(ImagePath) || string.IsNullOrEmpty(ImagesFolder) ? ImagePath : Path.Combine(ImagesFolder, ImagePath);
            if (!File.Exists(sFullPath))
            {
                return null;
            }
            using (FileStream oStream = File.OpenRead(sFullPath))
            {
                return ToBitmap(oStream);
            }
        }

        /// <summary>A picture read whole from the stream (frozen, so other threads can show it).</summary>
        public static BitmapImage ToBitmap(Stream ImageStream)
        {
            BitmapImage oImage = new BitmapImage();
            oImage.BeginInit();
            oImage.CacheOption = BitmapCacheOption.OnLoad;
            oImage.StreamSource = ImageStream;
            oImage.EndInit();
            oImage.Freeze();
            return oImage;
        }

        /// <summary>
        /// Stacks a unit side by side with the group's units at the mulling sites: the unit is put into the group,
        /// the custom alignment is offered when the sites allow it, and the group's mulls are worked out again. False
        /// (and the unit taken out again) when the user cancels.
        /// </summary>
        public static bool PerformSideBySideStackingLogic(AWindowset NewWindowset, bool ChangeUnit, int SelectedWindowsetIndex, MullingSiteList MullingSites,
            bool ForAssessment, AWindowset CopiedWindowset, BeforeStackingRulesDisplayedParameters.StackingRulesMode Mode, AddFormBusinessLogic AddFormBusinessLogic,
            AWindowGroup WindowGroup, CombinedProductSelectionAndDECConfiguration Configuration, NumericDisplayParameters NumericDisplayParameters)
        {
            SideBySideStackingParams oParams = new SideBySideStackingParams(WindowGroup, NewWindowset, MullingSites ?? new MullingSiteList(), ChangeUnit);
            if (ChangeUnit && SelectedWindowsetIndex >= 0 && SelectedWindowsetIndex < WindowGroup.WindowSets.Count)
            {
                oParams.ReplacedWindowset = WindowGroup.WindowSets[SelectedWindowsetIndex];
            }
            oParams.CopiedWindowset = CopiedWindowset;
            AddFormBusinessLogic.PerformSideBySideInitialLogic(oParams);
            oParams.BeforeStackingRulesDisplayed.Mode = Mode;
            AddFormBusinessLogic.PerformBeforeSideBySideStackStart(oParams);
            if (oParams.AllowCustomAlignmentAnswer && !ForAssessment)
            {
                if (!DoCustom(Configuration, AddFormBusinessLogic, oParams.BeforeStackingRulesDisplayed, NumericDisplayParameters, true))
                {
                    AddFormBusinessLogic.PerformUserCanceledSideBySideStack(oParams);
                    return false;
                }
                oParams.DidCustomAlignment = true;
            }
            AddFormBusinessLogic.PerformMullValidation(WindowGroup, NewWindowset);
            return true;
        }

        /// <summary>
        /// A custom alignment: the user places the unit himself (in the drawing, after it is added). False when the
        /// user does not want to.
        /// </summary>
        public static bool DoCustom(CombinedProductSelectionAndDECConfiguration Configuration, AddFormBusinessLogic AddFormBusinessLogic,
            BeforeStackingRulesDisplayedParameters Parameters, NumericDisplayParameters NumericDisplayParameters, bool FromSideBySide)
        {
            return System.Windows.Forms.MessageBox.Show(DecGraphicResources.Strings.CustomAlignment, string.Empty,
                System.Windows.Forms.MessageBoxButtons.OKCancel, System.Windows.Forms.MessageBoxIcon.Question) == System.Windows.Forms.DialogResult.OK;
        }

        /// <summary>Saves the rules the PK applied to each window of the group (its NFRC rating history) to a CSV file the user picks.</summary>
        public static void SaveNFRCHistoryToCSV(AWindowGroup WindowGroup)
        {
            using (System.Windows.Forms.SaveFileDialog oDialog = new System.Windows.Forms.SaveFileDialog { Filter = "CSV (*.csv)|*.csv", FileName = "NFRCHistory.csv" })
            {
                if (oDialog.ShowDialog() != System.Windows.Forms.DialogResult.OK)
                {
                    return;
                }
                StringBuilder oCsv = new StringBuilder("Windowset,Window,Rule").AppendLine();
                foreach (AWindowset oWindowset in WindowGroup.WindowSets)
                {
                    foreach (AWindow oWindow in oWindowset.Windows ?? new List<AWindow>())
                    {
                        foreach (string sRule in oWindow.QAHistoryLog)
                        {
                            oCsv.AppendFormat("\"{0}\",\"{1}\",\"{2}\"", oWindowset.DisplayName, oWindow.ID, sRule.Replace("\"", "\"\"")).AppendLine();
                        }
                    }
                }
                File.WriteAllText(oDialog.FileName, oCsv.ToString());
            }
        }
    }
}
