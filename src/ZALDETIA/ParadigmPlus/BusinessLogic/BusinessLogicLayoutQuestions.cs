// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Collections;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>Business logic of a window set's layout questions.</summary>
    public class BusinessLogicLayoutQuestions
    {
        public BusinessLogicLayoutQuestions(ConfiguratorAppObject AppObject, bool p1)
        {
            this.ConfiguratorAppObject = AppObject;
        }
        public ConfiguratorAppObject ConfiguratorAppObject { get; set; }

        /// <summary>
        /// Answers the window set's layout questions as the source group's first window set has them
        /// (matched by backend name) and returns, per question ID, the answer IDs the result is held to.
        /// </summary>
        public void ApplyRequiredAnswersForSearchResult(AWindowGroup SourceWindowGroup, AWindowset WindowSet, ref Dictionary<Guid, HashSet<Guid>> RequiredAnswers, NomenclatureRoles Role)
        {
            if (RequiredAnswers == null)
            {
                RequiredAnswers = new Dictionary<Guid, HashSet<Guid>>();
            }
            if (SourceWindowGroup == null || SourceWindowGroup.WindowSets == null || SourceWindowGroup.WindowSets.Count == 0 || WindowSet.LayoutQuestions == null)
            {
                return;
            }
            QuestionList lSourceQuestions = SourceWindowGroup.WindowSets[0].LayoutQuestions;
            if (lSourceQuestions == null)
            {
                return;
            }
            foreach (Question oQuestion in WindowSet.LayoutQuestions)
            {
                foreach (Question oSource in lSourceQuestions)
                {
                    if (oSource.CurrentAnswer == null || !string.Equals(oSource.BackendName, oQuestion.BackendName, StringComparison.OrdinalIgnoreCase))
                    {
                        continue;
                    }
                    Answer oAnswer = oQuestion.Answers == null ? null : oQuestion.Answers.Find(a => string.Equals(a.BackendName, oSource.CurrentAnswer.BackendName, StringComparison.OrdinalIgnoreCase));
                    if (oAnswer != null)
                    {
                        SetAnswer(oQuestion, oAnswer.ID, WindowSet, AnsweredBy.NomenclatureMatch);
                        RequiredAnswers[oQuestion.QuestionID] = new HashSet<Guid> { oAnswer.ID };
                    }
                }
            }
        }

        /// <summary>
        /// The first visible layout question that still needs the user: unanswered, or answered outside
        /// the answers allowed for it; null when none does.
        /// </summary>
        public static void LayoutQuestionsNeedInput(AWindowset WindowSet, out Question QuestionNeedingInput, Dictionary<Guid, HashSet<Guid>> AllowedAnswers)
        {
            QuestionNeedingInput = null;
            if (WindowSet.LayoutQuestions == null)
            {
                return;
            }
            foreach (Question oQuestion in WindowSet.LayoutQuestions)
            {
                if (!oQuestion.Visible)
                {
                    continue;
                }
                HashSet<Guid> hsAllowed;
                if (oQuestion.IsNotAnswered()
                    || (AllowedAnswers != null && oQuestion.CurrentAnswer != null && AllowedAnswers.TryGetValue(oQuestion.QuestionID, out hsAllowed) && !hsAllowed.Contains(oQuestion.CurrentAnswer.ID)))
                {
                    QuestionNeedingInput = oQuestion;
                    return;
                }
            }
        }

        /// <summary>Answers a layout question of the window set with the answer of the ID.</summary>
        public void SetAnswer(Question Question, Guid AnswerID, AWindowset WindowSet, AnsweredBy AnsweredBy)
        {
            Answer oAnswer = Question.Answers == null ? null : Question.Answers.Find(a => a.ID == AnswerID);
            if (oAnswer != null)
            {
                Question.SetCurrentAnswerAndAnsweredBy(oAnswer, AnsweredBy);
                WindowSet.TrackLayoutQuestionChange(Question, oAnswer, AnsweredBy);
            }
        }

        /// <summary>Answers a layout question of the window set from text: an answer's backend or display name, else the value itself.</summary>
        public void SetAnswer(Question Question, string Value, AWindowset WindowSet, AnsweredBy AnsweredBy)
        {
            if (Question.IsMultiChoice())
            {
                Answer oAnswer = Question.Answers.Find(a => string.Equals(a.BackendName, Value, StringComparison.OrdinalIgnoreCase) || string.Equals(a.DisplayName, Value, StringComparison.OrdinalIgnoreCase));
                if (oAnswer != null)
                {
                    Question.SetCurrentAnswerAndAnsweredBy(oAnswer, AnsweredBy);
                    WindowSet.TrackLayoutQuestionChange(Question, oAnswer, AnsweredBy);
                }
                return;
            }
            float fValue;
            if (float.TryParse(Value, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out fValue)
                || float.TryParse(Value, out fValue))
            {
                Question.CurrentFloatValue = fValue;
                Question.AnsweredBy = AnsweredBy;
                WindowSet.TrackLayoutQuestionChange(Question, fValue, AnsweredBy);
            }
            else
            {
                Question.CurrentStringValue = Value;
                Question.AnsweredBy = AnsweredBy;
                WindowSet.TrackLayoutQuestionChange(Question, Value, AnsweredBy);
            }
        }

        /// <summary>
        /// Gives the window set's layout questions the answers of the list (matched by question ID);
        /// a question fixed to other answers keeps its own.
        /// </summary>
        public void SetAnswersForUpdatedLayout(AWindowset WindowSet, UpdateLayoutQuestionList Layout, AWindowset PreviousWindowSet, bool p3, Dictionary<Guid, HashSet<Guid>> FixedQuestions)
        {
            if (Layout == null || WindowSet.LayoutQuestions == null)
            {
                return;
            }
            foreach (Question oLayoutQuestion in Layout)
            {
                Question oQuestion = WindowSet.LayoutQuestions[oLayoutQuestion.QuestionID];
                if (oQuestion == null || oLayoutQuestion.CurrentAnswer == null)
                {
                    continue;
                }
                HashSet<Guid> hsFixed;
                if (FixedQuestions != null && FixedQuestions.TryGetValue(oQuestion.QuestionID, out hsFixed) && !hsFixed.Contains(oLayoutQuestion.CurrentAnswer.ID))
                {
                    continue;
                }
                SetAnswer(oQuestion, oLayoutQuestion.CurrentAnswer.ID, WindowSet, AnsweredBy.NomenclatureMatch);
            }
        }

        /// <summary>
        /// The next layout to try: the first visible multiple-choice layout question that is not fixed,
        /// with its next visible answer not tried before (ImpliedQuestions keeps the tried ones).
        /// An empty list when every layout has been tried.
        /// </summary>
        public UpdateLayoutQuestionList DetermineNextLayout(AWindowset WindowSet, Dictionary<Guid, HashSet<Guid>> FixedQuestions, Dictionary<Guid, HashSet<Guid>> ImpliedQuestions)
        {
            UpdateLayoutQuestionList lNext = new UpdateLayoutQuestionList();
            if (WindowSet.LayoutQuestions == null)
            {
                return lNext;
            }
            foreach (Question oQuestion in WindowSet.LayoutQuestions)
            {
                if (!oQuestion.Visible || !oQuestion.IsMultiChoice() || (FixedQuestions != null && FixedQuestions.ContainsKey(oQuestion.QuestionID)))
                {
                    continue;
                }
                HashSet<Guid> hsTried;
                if (!ImpliedQuestions.TryGetValue(oQuestion.QuestionID, out hsTried))
                {
                    hsTried = new HashSet<Guid>();
                    ImpliedQuestions[oQuestion.QuestionID] = hsTried;
                }
                if (oQuestion.CurrentAnswer != null)
                {
                    hsTried.Add(oQuestion.CurrentAnswer.ID);
                }
                Answer oNext = oQuestion.Answers.Find(a => a.Visible && !hsTried.Contains(a.ID));
                if (oNext != null)
                {
                    hsTried.Add(oNext.ID);
                    Question oCopy = (Question)oQuestion.Clone();
                    oCopy.CurrentAnswer = oNext;
                    lNext.Add(oCopy);
                    return lNext;
                }
            }
            return lNext;
        }
    }
}
