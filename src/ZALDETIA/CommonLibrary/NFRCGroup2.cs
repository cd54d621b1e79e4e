// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.Data;
using ZALDETIA.ParadigmPlus;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>An NFRC group.</summary>
    [Serializable]
    public class NFRCGroup2
    {

        public int GroupID { get; set; }
        public NFRCQAList QandAs { get; set; } = new NFRCQAList();

        /// <summary>
        /// Whether every question/answer pair of the group is answered that way in the window's
        /// question groups (matched by backend names).
        /// </summary>
        public bool MatchesWindowsCurrentAnswers(QuestionGroupList QuestionGroups)
        {
            foreach (NFRCQandA2 qa in QandAs)
            {
                bool bMatch = false;
                foreach (QuestionGroup group in QuestionGroups ?? new QuestionGroupList())
                {
                    if (!string.Equals(group.BackendName, qa.QuestionGroupBackendName, StringComparison.OrdinalIgnoreCase) || group.Questions == null)
                    {
                        continue;
                    }
                    foreach (Question question in group.Questions)
                    {
                        if (string.Equals(question.BackendName, qa.QuestionBackendName, StringComparison.OrdinalIgnoreCase)
                            && question.CurrentAnswer != null
                            && string.Equals(question.CurrentAnswer.BackendName, qa.AnswerBackendName, StringComparison.OrdinalIgnoreCase))
                        {
                            bMatch = true;
                        }
                    }
                }
                if (!bMatch)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
