// Missing type of the catalogue data layer (part 014), written from its callers: the generic WindowGroup
// the data layer makes when the PK supplies no class of its own. It adds no behaviour to the base.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus
{
    [Serializable]
    public class WindowGroup : AWindowGroup
    {
        public override void TrackDimensionChange(Dimension Dimension, double Value, AnsweredBy AnsweredBy)
        {
        }

        public override void TrackDimensionChange(Dimension Dimension, Answer Answer, AnsweredBy AnsweredBy)
        {
        }

        /// <summary>The group holds no unit (no windowset, or windowsets without windows).</summary>
        public static bool IsWindowGroupEmpty(AWindowGroup WindowGroup)
        {
            if (WindowGroup == null || WindowGroup.WindowSets == null)
                return true;
            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                if (oWindowset.Windows != null && oWindowset.Windows.Count > 0)
                    return false;
            }
            return true;
        }

        public override void InitDatabaseObjects()
        {
        }

        public override void DrawMe()
        {
        }

        public override void CalculateStartYs()
        {
        }

        public override void CalcMullWindowGroups(bool p0)
        {
        }

        public override void LoadGrillesTruncations(bool p0)
        {
        }

        public override System.Collections.ArrayList CalcAllLimitations(bool ShowLimitations, bool p1, bool p2, bool p3)
        {
            return new System.Collections.ArrayList();
        }
    }
}
