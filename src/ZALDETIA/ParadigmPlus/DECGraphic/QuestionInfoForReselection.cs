// Missing type of part 016 (the WPF configurator controls), written from its callers.
using System;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.ParadigmPlus.UI;

namespace ZALDETIA.ParadigmPlus.DECGraphic
{
    /// <summary>What finds a question again after the questions were rebuilt (the controls are new then).</summary>
    public class QuestionInfoForReselection
    {
        public QuestionInfoForReselection(QuestionControlWPF Question)
        {
            if (Question != null && Question.QuestionInfo != null)
            {
                UniqueIdentifier = Question.QuestionInfo.UniqueIdentifier;
                QuestionClass = Question.QuestionInfo.QuestionClass;
                QuestionText = Question.QuestionInfo.QuestionText;
                BrandID = Question.QuestionInfo.BrandID;
            }
        }

        public Guid UniqueIdentifier { get; private set; }
        public QuestionClass QuestionClass { get; private set; }
        public string QuestionText { get; private set; }
        public int BrandID { get; private set; }

        /// <summary>The question is the one this was taken from (same identifier, or same class, brand and text).</summary>
        public bool Matches(QuestionInformation Question)
        {
            if (Question == null)
                return false;
            if (UniqueIdentifier != Guid.Empty)
                return Question.UniqueIdentifier == UniqueIdentifier;
            return Question.QuestionClass == QuestionClass && Question.BrandID == BrandID && Question.QuestionText == QuestionText;
        }
    }
}
