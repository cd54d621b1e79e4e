// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A question with its answer.</summary>
    [Serializable]
    public class QAPair
    {
        public QAPair()
        {
        }

        public QAPair(Guid QuestionID, Guid AnswerID)
        {
            this.QuestionID = QuestionID;
            this.AnswerID = AnswerID;
        }

        public Guid GroupID { get; set; }
        public int GroupOrder { get; set; }
        public int QuestionOrder { get; set; }
        public QAPairQuestionLevel QuestionLevel { get; set; }
        public Guid QuestionID { get; set; }
        public Guid AnswerID { get; set; }
        public string AnswerBackendName { get; set; }
        public string GroupBackendName { get; set; }
        public string QuestionBackendName { get; set; }

        /// <summary>Pairs of the same question and answer are equal (the key of the mapping rules per nomenclature answer).</summary>
        public override bool Equals(object obj)
        {
            QAPair oOther = obj as QAPair;
            return oOther != null && oOther.QuestionID == QuestionID && oOther.AnswerID == AnswerID;
        }

        public override int GetHashCode()
        {
            return QuestionID.GetHashCode() ^ AnswerID.GetHashCode();
        }

        /// <summary>Finds this question and answer in the groups; false when the group, question or answer is not there.</summary>
        public bool FindInList(QuestionGroupList QuestionGroups, out QuestionGroup FoundGroup, out Question FoundQuestion, out Answer FoundAnswer)
        {
            FoundGroup = null;
            FoundQuestion = null;
            FoundAnswer = null;
            if (QuestionGroups == null)
            {
                return false;
            }
            foreach (QuestionGroup oGroup in QuestionGroups)
            {
                if (oGroup.Questions == null)
                {
                    continue;
                }
                foreach (Question oQuestion in oGroup.Questions)
                {
                    if (oQuestion.QuestionID != QuestionID && !(QuestionID == Guid.Empty && string.Equals(oQuestion.BackendName, QuestionBackendName, StringComparison.OrdinalIgnoreCase)))
                    {
                        continue;
                    }
                    Answer oAnswer = oQuestion.Answers == null ? null : oQuestion.Answers.Find(a => a.ID == AnswerID || (AnswerID == Guid.Empty && string.Equals(a.BackendName, AnswerBackendName, StringComparison.OrdinalIgnoreCase)));
                    if (oAnswer != null)
                    {
                        FoundGroup = oGroup;
                        FoundQuestion = oQuestion;
                        FoundAnswer = oAnswer;
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>True when the question is in the groups with this answer selected.</summary>
        public bool IsSelectedInList(QuestionGroupList QuestionGroups)
        {
            QuestionGroup oGroup;
            Question oQuestion;
            Answer oAnswer;
            return FindInList(QuestionGroups, out oGroup, out oQuestion, out oAnswer) && oQuestion.CurrentAnswer != null && oQuestion.CurrentAnswer.ID == oAnswer.ID;
        }

        /// <summary>True when the question and the answer are in the groups and both visible.</summary>
        public bool IsVisibleInList(QuestionGroupList QuestionGroups)
        {
            QuestionGroup oGroup;
            Question oQuestion;
            Answer oAnswer;
            return FindInList(QuestionGroups, out oGroup, out oQuestion, out oAnswer) && oQuestion.Visible && oAnswer.Visible;
        }

        /// <summary>True when the question is in the list with this answer, both visible.</summary>
        public bool IsVisibleInList(QuestionList Questions)
        {
            if (Questions == null)
            {
                return false;
            }
            foreach (Question oQuestion in Questions)
            {
                if (oQuestion.QuestionID == QuestionID && oQuestion.Visible && oQuestion.Answers != null)
                {
                    Answer oAnswer = oQuestion.Answers.Find(a => a.ID == AnswerID);
                    return oAnswer != null && oAnswer.Visible;
                }
            }
            return false;
        }
    }
}
