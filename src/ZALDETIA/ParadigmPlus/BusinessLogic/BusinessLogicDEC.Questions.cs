// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): limitations traced to their questions, the steps of a configuration and the initial question metrics.
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.PerformanceData;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.CommonLibrary.NameValue;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static partial class BusinessLogicDEC
    {
        /// <summary>
        /// The questions a limitation comes from: those asking one of its source questions, or else the dimension
        /// questions of the windowset it refers to.
        /// </summary>
        public static List<QuestionInformation> FindLimitationSourceQuestions(Limitations Limitation, AWindowGroup WindowGroup, List<QuestionSectionInformation> Sections)
        {
            List<QuestionInformation> lQuestions = new List<QuestionInformation>();
            if (Limitation == null || Sections == null)
                return lQuestions;
            HashSet<Guid> hsSourceQuestionIDs = new HashSet<Guid>(Limitation.SourceWindowQuestions == null
                ? Enumerable.Empty<Guid>() : Limitation.SourceWindowQuestions.Select(q => q.QuestionID));
            foreach (QuestionInformation oQuestion in QuestionSectionInformation.EnumerateQuestions(Sections))
            {
                if (oQuestion.Question != null && hsSourceQuestionIDs.Contains(oQuestion.Question.QuestionID))
                    lQuestions.Add(oQuestion);
            }
            if (lQuestions.Count == 0 && Limitation.ReferenceToSource != null)
            {
                lQuestions.AddRange(QuestionSectionInformation.EnumerateQuestions(Sections)
                    .Where(q => q.Dimension != null && q.Windowset == Limitation.ReferenceToSource));
            }
            return lQuestions;
        }

        /// <summary>
        /// The steps the step-by-step configurator offers for the group's brand: the brand's first step set (the set
        /// already loaded is kept while the brand stays the same). Null when the brand's catalogue has none.
        /// </summary>
        public static AvailableStepSetInformation GetStepsForConfiguration(AWindowGroup WindowGroup, AvailableStepSetInformation CurrentStepSet)
        {
            if (WindowGroup == null || WindowGroup.DataAccess == null)
                return CurrentStepSet;
            if (CurrentStepSet != null && CurrentStepSet.BrandID == WindowGroup.DataAccess.CurrentBrandID)
                return CurrentStepSet;
            ZALDETIA.ParadigmPlus.Data.LocalDataAccess oLocal = WindowGroup.DataAccess as ZALDETIA.ParadigmPlus.Data.LocalDataAccess;
            if (oLocal == null)
                return null;
            NameIDList lStepSets = oLocal.GetStepSetNames();
            if (lStepSets == null || lStepSets.Count == 0)
                return null;
            return oLocal.GetStepSetInformation(lStepSets[0].ID);
        }

        /// <summary>
        /// Turns what the assessment's nomenclature could not carry over (dimensions, answers) into error limitations
        /// of the assessment's windowset, added to the list.
        /// </summary>
        public static void ConstructFailedNomenclatureLimitations(AWindowGroup AssessmentWindowGroup, DimensionList FailedDimensions, QAPairList FailedAnswers, ref LimitationList Limitations)
        {
            if (Limitations == null)
                Limitations = new LimitationList();
            AWindowset oSource = AssessmentWindowGroup != null && AssessmentWindowGroup.WindowSets != null && AssessmentWindowGroup.WindowSets.Count > 0
                ? AssessmentWindowGroup.WindowSets[0] : null;
            if (FailedDimensions != null)
            {
                foreach (Dimension oDimension in FailedDimensions)
                {
                    Limitations.Add(new Limitations { LimitationLevel = LimitationLevels.Error, LimitationType = LimitationTypes.Invalid, ReferenceToSource = oSource,
                        Message = oDimension.DisplayName + ": " + oDimension.Value });
                }
            }
            if (FailedAnswers != null)
            {
                foreach (QAPair oPair in FailedAnswers)
                {
                    Limitations.Add(new Limitations { LimitationLevel = LimitationLevels.Error, LimitationType = LimitationTypes.Invalid, ReferenceToSource = oSource,
                        Message = oPair.QuestionBackendName + ": " + oPair.AnswerBackendName });
                }
            }
        }

        /// <summary>
        /// Records how many questions the configuration starts with: the product selection questions, and the visible
        /// unlocked and unanswered DEC questions (for the performance data, when it is recorded).
        /// </summary>
        public static void CalculateInitalQuestionMetrics(int BrandID, int? ProductSelectionQuestionCount, List<QuestionSectionInformation> Sections, bool HasPreferences)
        {
            IAddPerformanceData oPerformance = AddPerformanceDataStatic.AddPerformanceDataObject;
            if (oPerformance == null)
                return;
            if (ProductSelectionQuestionCount.HasValue)
                oPerformance.InsertPerformanceOperationAverage(ProductSelectionQuestionCount.Value, OperationAverageType.ProductSelectionQuestionCount, false, ConfiguratorTypes.WindowAndDoor, true, BrandID);
            if (Sections == null)
                return;
            List<QuestionInformation> lQuestions = QuestionSectionInformation.EnumerateQuestions(Sections).ToList();
            oPerformance.InsertPerformanceOperationAverage(lQuestions.Count, OperationAverageType.VisibleQuestionCount, false, ConfiguratorTypes.WindowAndDoor, true, BrandID);
            oPerformance.InsertPerformanceOperationAverage(lQuestions.Count(q => !q.IsLocked), OperationAverageType.VisibleUnlockedQuestionCount, false, ConfiguratorTypes.WindowAndDoor, true, BrandID);
            oPerformance.InsertPerformanceOperationAverage(lQuestions.Count(q => q.IsUnanswered()), OperationAverageType.QuestionsUnanswered, false, ConfiguratorTypes.WindowAndDoor, true, BrandID);
        }
    }
}
