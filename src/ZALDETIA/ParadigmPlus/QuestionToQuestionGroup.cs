// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Links a question to its group.</summary>
    [Serializable]
    public class QuestionToQuestionGroup
    {
        public QuestionToQuestionGroup()
        {
        }

        public QuestionToQuestionGroup(QuestionGroup Group, Guid QuestionID)
        {
            this.Group = Group;
            this.QuestionID = QuestionID;
        }

        public Guid? QuestionGroupID { get; set; }
        public Guid QuestionID { get; set; }
        public QuestionGroup Group { get; set; }
    }
}
