// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A detached answer.</summary>
    [Serializable]
    public class DetachedAnswer
    {
        public DetachedAnswer()
        {
        }

        public DetachedAnswer(Answer Answer, Guid QuestionID, Guid QuestionGroupID)
        {
            this.Answer = Answer;
            this.QuestionID = QuestionID;
            this.QuestionGroupID = QuestionGroupID;
        }

        public Answer Answer { get; set; }
        public Guid QuestionID { get; set; }
        public Guid QuestionGroupID { get; set; }
    }
}
