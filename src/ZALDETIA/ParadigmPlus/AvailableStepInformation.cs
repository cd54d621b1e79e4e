// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using System.Drawing;
using System.Collections;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>A step's information.</summary>
    [Serializable]
    public class AvailableStepInformation
    {
        public AvailableStepInformation()
        {
        }

        /// <summary>
        /// Sets only the ID and name; DisplayOrder stays 0 until it is set.
        /// </summary>
        public AvailableStepInformation(int StepID, string DisplayName)
        {
            this.StepID = StepID;
            this.DisplayName = DisplayName;
        }

        public int DisplayOrder { get; set; }
        public int StepID { get; set; }
        public string DisplayName { get; set; }

        /// <summary>
        /// Starts as an empty list in every instance, including one made by the parameterless
        /// constructor, so AddQuestionToStep can add to it without a null check.
        /// </summary>
        public List<AvailableStepQuestion> Questions { get; set; } = new List<AvailableStepQuestion>();
    }
}
