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
            TargetWindow = TrackChangesObject;
            TargetQuestion = Question;
            TargetQuestionGroup = QuestionGroup;
            OldAnsweredBy = Question.AnsweredBy;
        }

        /// <summary>The window or wrapping whose question changed.</summary>
        public ITrackQuestionChanges2 TargetWindow { get; set; }
        public Question TargetQuestion { get; set; }
        public QuestionGroup TargetQuestionGroup { get; set; }
        public string QuestionMessage { get; set; }
        public string Unit { get; set; }
        public GlobalChangeResult ResultCode { get; set; }
        public AnswerTypes AnswerType { get; set; }
        public object OldAnswer { get; set; }
        public object NewAnswer { get; set; }
        public AnsweredBy OldAnsweredBy { get; set; }

        /// <summary>Keeps the answer before and after the change (a float, a string or an Answer, as AnswerType says).</summary>
        public void SetAnswer(AnswerTypes AnswerType, object OldAnswer, object NewAnswer)
        {
            this.AnswerType = AnswerType;
            this.OldAnswer = OldAnswer;
            this.NewAnswer = NewAnswer;
        }
    }
}
