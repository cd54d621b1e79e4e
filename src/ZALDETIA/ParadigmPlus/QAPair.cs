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
    }
}
