// Missing type of the configurator business logic (part 012), written from its callers
// (WindowAndDoorConfigurator.NewQuickProject and BuildMoreWindow): the questions Build More varies.
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>The questions (sizes) Build More asks again for each further unit.</summary>
    public class BuildMoreParameters
    {
        public BuildMoreParameters(List<Dimension> Questions)
        {
            this.Questions = Questions ?? new List<Dimension>();
        }

        public List<Dimension> Questions { get; private set; }

        /// <summary>Build More needs at least one question to vary.</summary>
        public bool AllowBuildMore
        {
            get { return Questions.Count > 0; }
        }

        /// <summary>
        /// True when every question is answered (a size above zero); else false, with one line
        /// for each unanswered question.
        /// </summary>
        public bool ValidateQuestions(out string ValidationMessages)
        {
            var sb = new System.Text.StringBuilder();
            foreach (Dimension oQuestion in Questions)
            {
                if (oQuestion.Value <= 0)
                    sb.AppendLine((oQuestion.DisplayName ?? oQuestion.BackendName) + " is not answered.");
            }
            ValidationMessages = sb.ToString();
            return ValidationMessages.Length == 0;
        }
    }
}
