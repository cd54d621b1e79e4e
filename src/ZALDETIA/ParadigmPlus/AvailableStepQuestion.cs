// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A step's question.</summary>
    [Serializable]
    public class AvailableStepQuestion
    {
        public AvailableStepQuestion()
        {
        }

        /// <summary>
        /// Fills all four properties. The parameterless constructor leaves Question and Tag null,
        /// QuestionType at its first member (Question) and DisplayOrder at 0.
        /// </summary>
        public AvailableStepQuestion(object Question, AvailableStepQuestionTypes QuestionType, object Tag, int DisplayOrder)
        {
            this.Question = Question;
            this.QuestionType = QuestionType;
            this.Tag = Tag;
            this.DisplayOrder = DisplayOrder;
        }

        /// <summary>
        /// Held as object: any value or null is accepted, and nothing here checks it against
        /// QuestionType.
        /// </summary>
        public object Question { get; set; }
        public AvailableStepQuestionTypes QuestionType { get; set; }
        public object Tag { get; set; }
        public int DisplayOrder { get; set; }
    }
}
