// Missing type of part 016 (the step-by-step configurator), written from its callers.
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.DECGraphic.Steps
{
    /// <summary>The steps shown for the questions of the current configuration, in order.</summary>
    public class StepSetInformation
    {
        public List<StepInformation> Steps { get; } = new List<StepInformation>();

        /// <summary>The step with the ID (null: none).</summary>
        public StepInformation GetStepByID(int StepID)
        {
            return Steps.Find(s => s.ID == StepID);
        }

        /// <summary>The step after the one with the ID (null: it is the last or there is no such step).</summary>
        public StepInformation GetNextStep(int StepID)
        {
            int iIndex = Steps.FindIndex(s => s.ID == StepID);
            return iIndex >= 0 && iIndex + 1 < Steps.Count ? Steps[iIndex + 1] : null;
        }
    }
}
