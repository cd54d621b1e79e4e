// Missing type of part 016 (the step-by-step configurator), written from its callers.
using System.Collections.Generic;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>A step the user goes through: its place among the active steps, its name and its questions.</summary>
    public class StepInformation
    {
        public StepInformation(int ID, string DisplayName)
        {
            this.ID = ID;
            this.DisplayName = DisplayName;
        }

        /// <summary>The step's place among the active steps (0 is the first).</summary>
        public int ID { get; private set; }
        public string DisplayName { get; private set; }
        public List<QuestionInformation> Questions { get; } = new List<QuestionInformation>();
    }
}
