// Missing type of part 016 (the step-by-step configurator), written from its callers and the step sets the
// catalogue holds (AvailableStepSetInformation, read by the data layer from StepSets/Steps/StepMembers).
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>Sorts the configurator's questions into the steps of the catalogue's step set.</summary>
    public static class StepHelper
    {
        /// <summary>The kind of step member a question is (null: no step member stands for it).</summary>
        public static AvailableStepQuestionTypes? GetStepQuestionTypeFromQuestion(QuestionInformation Question)
        {
            switch (Question.QuestionClass)
            {
                case QuestionClass.WindowQuestion:
                case QuestionClass.CommonQuestion:
                    return Question.Dimension != null ? AvailableStepQuestionTypes.WindowDimension : AvailableStepQuestionTypes.Question;
                case QuestionClass.WrappingQuestion:
                    return AvailableStepQuestionTypes.Wrapping;
                case QuestionClass.WindowGroupSizing:
                    return AvailableStepQuestionTypes.WindowGroupDimension;
                case QuestionClass.WindowSetSizing:
                case QuestionClass.WindowSetDimension:
                    return AvailableStepQuestionTypes.WindowSetDimension;
                case QuestionClass.WindowGrilleType:
                case QuestionClass.CommonGrilleType:
                    return AvailableStepQuestionTypes.GrilleApp;
                case QuestionClass.WindowGrillePattern:
                case QuestionClass.CommonGrillePattern:
                    return AvailableStepQuestionTypes.GrillePat;
                case QuestionClass.WindowGrilleTypeQuestion:
                case QuestionClass.CommonGrilleTypeQuestion:
                    return AvailableStepQuestionTypes.Grille;
                case QuestionClass.MullExtensibleQuestion:
                    return AvailableStepQuestionTypes.ExtensibleMull;
                default:
                    return null;
            }
        }

        /// <summary>
        /// The steps of the step set that hold at least one of the questions, in the set's display order, each
        /// with its questions in the members' display order. A question goes to the first step naming it. With
        /// includeAllQuestions, the questions no step names follow in one step per section (named after it).
        /// RestrictTo (when given) keeps only those questions; a step it empties stays.
        /// The steps are numbered from 0 in the order shown.
        /// </summary>
        public static StepSetInformation GetActiveStepsFromQandA(List<QuestionSectionInformation> Sections, AvailableStepSetInformation PossibleSteps,
            bool includeAllQuestions, HashSet<QuestionInformation> RestrictTo = null)
        {
            var lsStepQuestions = new List<KeyValuePair<string, List<QuestionInformation>>>();
            var hsPlaced = new HashSet<QuestionInformation>();
            List<QuestionInformation> lsAll = QuestionSectionInformation.EnumerateQuestions(Sections).ToList();

            if (PossibleSteps != null)
            {
                foreach (AvailableStepInformation oStep in PossibleSteps.Steps.Values.OrderBy(s => s.DisplayOrder).ThenBy(s => s.StepID))
                {
                    var lsQuestions = new List<QuestionInformation>();
                    foreach (AvailableStepQuestion oMember in oStep.Questions.OrderBy(m => m.DisplayOrder))
                    {
                        foreach (QuestionInformation oQuestion in lsAll)
                        {
                            if (!hsPlaced.Contains(oQuestion) && IsStepMember(oQuestion, oMember))
                            {
                                hsPlaced.Add(oQuestion);
                                lsQuestions.Add(oQuestion);
                            }
                        }
                    }
                    if (lsQuestions.Count > 0)
                        lsStepQuestions.Add(new KeyValuePair<string, List<QuestionInformation>>(oStep.DisplayName, lsQuestions));
                }
            }

            if (includeAllQuestions && Sections != null)
            {
                foreach (QuestionSectionInformation oSection in Sections)
                {
                    List<QuestionInformation> lsRest = oSection.EnumerateQuestions().Where(q => !hsPlaced.Contains(q)).ToList();
                    if (lsRest.Count > 0)
                        lsStepQuestions.Add(new KeyValuePair<string, List<QuestionInformation>>(oSection.SectionName, lsRest));
                }
            }

            var oResult = new StepSetInformation();
            foreach (KeyValuePair<string, List<QuestionInformation>> oPair in lsStepQuestions)
            {
                var oStep = new StepInformation(oResult.Steps.Count, oPair.Key);
                oStep.Questions.AddRange(RestrictTo == null ? oPair.Value : oPair.Value.Where(RestrictTo.Contains));
                oResult.Steps.Add(oStep);
            }
            return oResult;
        }

        /// <summary>The member names the question: same kind and same catalogue record (IDs compared without case).</summary>
        private static bool IsStepMember(QuestionInformation Question, AvailableStepQuestion Member)
        {
            return GetStepQuestionTypeFromQuestion(Question) == Member.QuestionType && Member.Question != null
                && string.Equals(Question.GetQuestionRecordID(), Member.Question.ToString(), StringComparison.OrdinalIgnoreCase);
        }
    }
}
