// Missing type of the configurator business logic, written from its callers in the WPF configurator controls (016):
// the session-wide rules those screens share (product tree, nomenclature brands, change tracking, limitations).
// It reads 016's session configuration, so it is built with 016's controls.
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus.DECGraphic;
using ZALDETIA.ParadigmPlus.DECGraphic.Steps.Questions;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static class ConfigurationSessionHelper
    {
        /// <summary>On load, a product-selection question with one possible answer is answered without the user.</summary>
        public static bool ShouldSelectOnlyAnswerOnLoad(QuestionInformation Question, CurrentConfiguratorState State, Dictionary<int, HashSet<int>> RestrictToWindowsets)
        {
            if (Question == null || Question.IsLocked || !Question.IsUnanswered())
                return false;
            if (State != CurrentConfiguratorState.ProductSelection && State != CurrentConfiguratorState.ProductSelectionForNewLine)
                return false;
            return Question.TreeNodeAnswers != null && Question.TreeNodeAnswers.Count == 1;
        }

        /// <summary>The product tree of every brand of the session (built once; kept in FullProductTree).</summary>
        public static void MakeFullProductTree(CombinedProductSelectionAndDECConfiguration Configuration, ItemBusinessLogic ItemBusinessLogic, ConfigurationSessionContexts Context,
            int SelectedGuidedProductSelectionNodeID, ref TreeNodeList FullProductTree, ref Dictionary<int, HashSet<int>> RestrictToWindowsets, ref int PreviousQuoteAssociatedProductGroupCount)
        {
            if (FullProductTree != null)
                return;
            bool bEnableMyFavorites = Configuration.BraberenApplicationObject != null && Context == ConfigurationSessionContexts.Normal;
            FullProductTree = ItemBusinessLogic.GetProductTree(Configuration.Token, true, true, false, RestrictToWindowsets, bEnableMyFavorites,
                RestrictToWindowsets != null, SelectedGuidedProductSelectionNodeID);
        }

        /// <summary>The brand's catalogue is a nomenclature (product search) catalogue.</summary>
        public static bool IsNomenclatureBrand(CombinedProductSelectionAndDECConfiguration Configuration, int BrandID)
        {
            IAppDataAccess oDataAccess;
            return Configuration != null && Configuration.AllDataAccess != null && Configuration.AllDataAccess.All != null
                && Configuration.AllDataAccess.All.TryGetValue(BrandID, out oDataAccess) && oDataAccess.IsNomenclatureBrand;
        }

        /// <summary>
        /// Records an answer the user picked as a configuration change (for global changes of the other lines). A
        /// subconfigurator's changes, a clear and an unchanged answer are not recorded.
        /// </summary>
        public static void TrackEditsForGlobalChanges(UserConfigurationChangeManager Changes, MultiBrandDataAccess AllDataAccess, QuestionInformation Question,
            bool ClearingAnswers, object PreviousAnswer, bool WasSelectedBeforeChange, AnswerTag Answer, AWindowGroup WindowGroup, bool IsSubconfigurator, bool FromPreference)
        {
            if (Changes == null || Question == null || Answer == null || ClearingAnswers || WasSelectedBeforeChange || IsSubconfigurator || FromPreference)
                return;
            int iBrandID = WindowGroup != null && WindowGroup.DataAccess != null ? WindowGroup.DataAccess.CurrentBrandID : Question.BrandID;
            Changes.TrackChange(new UserConfigurationChange
            {
                BrandID = iBrandID,
                Question = Question.Question != null ? Question.Question.BackendName ?? Question.QuestionText : Question.QuestionText,
                Answer = Answer.Answer != null ? Answer.Answer.BackendName ?? Answer.AnswerText : Answer.AnswerText
            });
        }

        /// <summary>Forgets the answers' script history of the group's windows (after a clear, the history no longer applies).</summary>
        public static void ClearAllQAHistoryLogs(AWindowGroup WindowGroup)
        {
            if (WindowGroup == null || WindowGroup.WindowSets == null)
                return;
            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                if (oWindowset.Windows == null)
                    continue;
                foreach (AWindow oWindow in oWindowset.Windows)
                {
                    if (oWindow.QAHistoryLog != null)
                        oWindow.QAHistoryLog.Clear();
                }
            }
        }

        /// <summary>
        /// Lets the PK library act on a picked answer (its own rules for the answer); when it changes the unit the
        /// questions are asked again.
        /// </summary>
        public static void PerformCustomLogicForAnswerSelection(AnswerTag Answer, AWindowGroup WindowGroup, QuestionInformation Question,
            CombinedProductSelectionAndDECConfiguration Configuration, ref bool RequestionBeforeRebreakouts)
        {
            if (WindowGroup == null || WindowGroup.LibraryObject == null || Answer == null || Question == null)
                return;
            AnswerSelectedParameters oParameters = new AnswerSelectedParameters { WindowGroup = WindowGroup, Question = Question.Question, Answer = Answer.Answer };
            WindowGroup.LibraryObject.AnswerSelected(oParameters);
            if (oParameters.RequestionRequired)
                RequestionBeforeRebreakouts = true;
        }

        /// <summary>
        /// Ties each limitation to the questions it comes from (by the limitation's source questions), for the steps to
        /// show beside them; the question last answered is the one a new conflict is blamed on.
        /// </summary>
        public static void BuildQuestionLimitationList(List<Tuple<QuestionInformation, Limitations>> QuestionLimitations, out QuestionInformation QuestionThatTriggeredConflictNotifications,
            StepsQuestionWrapper QuestionBeingAnswered, AWindowGroup WindowGroup, List<QuestionSectionInformation> Sections, List<Limitations> AllMessages, List<Limitations> ConflictNotificationMessages)
        {
            QuestionLimitations.Clear();
            QuestionThatTriggeredConflictNotifications = ConflictNotificationMessages != null && ConflictNotificationMessages.Count > 0 && QuestionBeingAnswered != null
                ? QuestionBeingAnswered.SelectedQuestion : null;
            if (AllMessages == null || Sections == null)
                return;
            foreach (Limitations oLimitation in AllMessages)
            {
                if (ConflictNotificationMessages != null && ConflictNotificationMessages.Contains(oLimitation))
                {
                    if (QuestionThatTriggeredConflictNotifications != null)
                        QuestionLimitations.Add(Tuple.Create(QuestionThatTriggeredConflictNotifications, oLimitation));
                    continue;
                }
                foreach (QuestionInformation oQuestion in BusinessLogicDEC.FindLimitationSourceQuestions(oLimitation, WindowGroup, Sections))
                {
                    QuestionLimitations.Add(Tuple.Create(oQuestion, oLimitation));
                }
            }
        }
    }
}
