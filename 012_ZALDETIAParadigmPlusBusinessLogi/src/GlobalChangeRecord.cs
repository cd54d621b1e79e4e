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
    /// <summary>What a global change did to one question.</summary>
    public class GlobalChangeRecord
    {
        public GlobalChangeRecord(ITrackQuestionChanges2 TrackChangesObject, Question Question, QuestionGroup QuestionGroup)
        {
            this.TrackChangesObject = TrackChangesObject;
            this.Question = Question;
            this.QuestionGroup = QuestionGroup;
        }
        public ITrackQuestionChanges2 TrackChangesObject { get; set; }
        public Question Question { get; set; }
        public QuestionGroup QuestionGroup { get; set; }
        public string QuestionMessage { get; set; }
        public object Unit { get; set; }
        public string ResultCode { get; set; }
        public object TargetWindow { get; set; }
        public object AnswerType { get; set; }
        public object NewAnswer { get; set; }
        public Answer TargetQuestion { get; set; }
        public object TargetQuestionGroup { get; set; }
        public object OldAnswer { get; set; }
        public object OldAnsweredBy { get; set; }
    }
}
