// Missing type of the configurator business logic (part 012), written from its callers
// (WindowAndDoorConfigurator.NewQuickProject / StartEditSession and BuildMoreWindow): one unit being configured.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    /// <summary>
    /// One unit being configured: its window group, and the way the configurator that opened it
    /// turns the group into a new quote line.
    /// </summary>
    public class ConfigurationSession
    {
        private readonly Func<AWindowGroup, clsLineItemMaster> m_fnNewLine;

        public ConfigurationSession(AWindowGroup WindowGroup, Func<AWindowGroup, clsLineItemMaster> NewLine)
        {
            this.WindowGroup = WindowGroup;
            m_fnNewLine = NewLine;
        }

        public AWindowGroup WindowGroup { get; private set; }
        public ConfigurationSessionParameters Parameters { get; } = new ConfigurationSessionParameters();

        /// <summary>
        /// Null when the unit can be finished; else the message why not. A unit with no window
        /// in any of its window sets cannot be finished.
        /// </summary>
        public string PassesFinishValidationChecks(FinishTypes FinishType)
        {
            if (WindowGroup == null || WindowGroup.WindowCount() == 0)
                return "The unit has no windows, so it cannot be finished.";
            return null;
        }

        /// <summary>The Build More questions of the unit: the visible sizes of its window sets.</summary>
        public BuildMoreParameters GetBuildMoreInfo()
        {
            var lQuestions = new List<Dimension>();
            foreach (AWindowset oSet in WindowGroup.WindowSets ?? new WindowSetList())
            {
                foreach (Dimension oDimension in oSet.Dimensions ?? new DimensionList())
                {
                    if (oDimension.Visible)
                        lQuestions.Add(oDimension);
                }
            }
            return new BuildMoreParameters(lQuestions);
        }

        /// <summary>A new quote line from the group as it is now, added to the session's output.</summary>
        public clsLineItemMaster AddOutputLine()
        {
            clsLineItemMaster oLine = m_fnNewLine(WindowGroup);
            Parameters.OutputLineItemMasters.Add(oLine);
            return oLine;
        }
    }
}
