// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Steps available for a window set.</summary>
    [Serializable]
    public class AvailableStepSetInformation
    {
        public int ID { get; set; }
        public int BrandID { get; set; }
        public string DisplayName { get; set; }

        public Dictionary<int, AvailableStepInformation> Steps { get; set; } = new Dictionary<int, AvailableStepInformation>();

        /// <summary>Adds the question to the step with the ID (ignored when the set has no such step).</summary>
        public void AddQuestionToStep(AvailableStepQuestion Question, int StepID)
        {
            AvailableStepInformation oStep;
            if (Steps.TryGetValue(StepID, out oStep))
            {
                oStep.Questions.Add(Question);
            }
        }
    }
}
