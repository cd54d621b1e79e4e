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
    public class GenericQuestionToAnswer
    {
        public GenericQuestionToAnswer()
        {
        }

        public GenericQuestionToAnswer(Guid QuestionID, Guid AnswerID)
        {
            this.QuestionID = QuestionID;
            this.AnswerID = AnswerID;
        }

        public Guid QuestionID { get; set; }
        public Guid AnswerID { get; set; }
        public Guid? QuestionGroupID { get; set; }
    }
}
