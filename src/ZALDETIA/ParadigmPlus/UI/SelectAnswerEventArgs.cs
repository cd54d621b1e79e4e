// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    /// <summary>An answer was picked.</summary>
    public class SelectAnswerEventArgs : EventArgs
    {
        public SelectAnswerEventArgs(ISelectedAnswerWPF answer, QuestionInformation question)
        {
            Answer = answer;
            Question = question;
        }

        /// <summary>The tile (or button) picked.</summary>
        public ISelectedAnswerWPF Answer { get; private set; }
        /// <summary>The question it answers.</summary>
        public QuestionInformation Question { get; private set; }
    }
}
