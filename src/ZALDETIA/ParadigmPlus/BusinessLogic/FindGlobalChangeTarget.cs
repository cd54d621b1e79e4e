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
    /// <summary>A question a global change applies to.</summary>
    public class FindGlobalChangeTarget
    {
        public FindGlobalChangeTarget(Guid ID, GlobalChange Change, QuestionGroup QuestionGroup, Question Question, GlobalChangeQuestionStages Stage)
        {
            this.ID = ID;
            this.Change = Change;
            this.Group = QuestionGroup;
            this.Question = Question;
            this.Stage = Stage;
        }
        public Guid ID { get; set; }
        public GlobalChange Change { get; set; }
        public Question Question { get; set; }
        public GlobalChangeQuestionStages Stage { get; set; }
        public QuestionGroup Group { get; set; }
    }
}
