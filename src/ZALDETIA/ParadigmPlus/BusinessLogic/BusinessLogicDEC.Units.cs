// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): which units are selected, copied, mulled or deleted in DEC mode.
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static partial class BusinessLogicDEC
    {
        /// <summary>The IDs the drawing highlights for a windowset: its windows and the mulls lying within its extent.</summary>
        public static List<Guid> GetWindowsAndMullIDsForWindowset(AWindowset Windowset)
        {
            List<Guid> lIDs = new List<Guid>();
            if (Windowset == null || Windowset.Windows == null || Windowset.Windows.Count == 0)
                return lIDs;
            foreach (AWindow oWindow in Windowset.Windows)
                lIDs.Add(oWindow.ID);
            AWindowGroup oGroup = Windowset.ParentWindowGroup;
            if (oGroup != null && oGroup.mulls != null)
            {
                float fStartX = Windowset.Windows.Min(w => w.StartX), fEndX = Windowset.Windows.Max(w => w.EndX);
                float fStartY = Windowset.Windows.Min(w => w.StartY), fEndY = Windowset.Windows.Max(w => w.EndY);
                foreach (Mull oMull in oGroup.mulls)
                {
                    if (oMull.StartX >= fStartX && oMull.EndX <= fEndX && oMull.StartY >= fStartY && oMull.EndY <= fEndY)
                        lIDs.Add(oMull.MullID);
                }
            }
            return lIDs;
        }

        /// <summary>
        /// What a "mull and copy" copies: the one selected window (with its windowset) when a single window of the
        /// group is selected, otherwise the selected windowset.
        /// </summary>
        public static void GetUnitToCopyFromCurrentSelection(AWindowset SelectedWindowset, List<Guid> SelectedWindowIDs, AWindowGroup WindowGroup,
            out AWindowset WindowsetToCopy, out AWindow WindowToCopy)
        {
            WindowsetToCopy = SelectedWindowset;
            WindowToCopy = null;
            if (SelectedWindowIDs == null || SelectedWindowIDs.Count != 1 || WindowGroup == null || WindowGroup.WindowSets == null)
                return;
            foreach (AWindowset oWindowset in WindowGroup.WindowSets)
            {
                AWindow oWindow = oWindowset.Windows == null ? null : oWindowset.Windows.FirstOrDefault(w => w.ID == SelectedWindowIDs[0]);
                if (oWindow != null)
                {
                    WindowsetToCopy = oWindowset;
                    WindowToCopy = oWindow;
                    return;
                }
            }
        }

        /// <summary>The way units are mulled to the group: the group's own mulling workflow.</summary>
        public static MullingWorkflows GetMullingWorkflow(AWindowGroup WindowGroup, ZALDETIA.User.clsUser User, bool Debug)
        {
            return WindowGroup.MullingWorkflow;
        }

        /// <summary>
        /// The mulling actions the mull button may offer. None for a booked line, for a standard being added (its
        /// configuration is fixed) or for an empty group, and none when the group's mulling workflow is not one the
        /// caller supports. A side-by-side group mulls side by side (with or without stacking rules), an overlap
        /// group overlaps single units, and a copy of a unit can be mulled when copying is allowed.
        /// </summary>
        public static List<MullingActions> DetermineAllowedMullingActions(AWindowGroup WindowGroup, bool WasBooked, bool AddingStandard,
            bool AddingWindowSetStandard, bool ForAssessment, bool AllowCopy, List<MullingWorkflows> SupportedWorkflows, int TokenID)
        {
            List<MullingActions> lActions = new List<MullingActions>();
            if (WasBooked || AddingStandard || AddingWindowSetStandard || WindowGroup == null || WindowGroup.WindowSets == null || WindowGroup.WindowSets.Count == 0)
                return lActions;
            if (SupportedWorkflows != null && !SupportedWorkflows.Contains(WindowGroup.MullingWorkflow))
                return lActions;
            switch (WindowGroup.MullingWorkflow)
            {
                case MullingWorkflows.SideBySide:
                    lActions.Add(MullingActions.SideBySide);
                    lActions.Add(MullingActions.SideBySideNoStackingRules);
                    break;
                case MullingWorkflows.Overlap:
                    lActions.Add(MullingActions.SingleUnitOverlap);
                    break;
            }
            if (AllowCopy && !ForAssessment && lActions.Count > 0)
                lActions.Add(MullingActions.MullCopyWindowset);
            return lActions;
        }

        /// <summary>
        /// Whether the chosen mull can go ahead: a copy needs a unit to copy, and the full check (on accepting the
        /// dialog) needs at least one mulling site.
        /// </summary>
        public static bool CanMullThisUnit(bool LongCheck, bool MullAndCopy, AWindowset WindowsetToCopy, AWindow WindowToCopy, MullingSiteList SelectedMullingSites,
            AWindowGroup WindowGroup, int TokenID)
        {
            if (WindowGroup == null)
                return false;
            if (MullAndCopy && WindowsetToCopy == null && WindowToCopy == null)
                return false;
            if (LongCheck && (SelectedMullingSites == null || SelectedMullingSites.Count == 0))
                return false;
            return true;
        }

        /// <summary>A windowset can be deleted unless it is the group's only one or is not in the group.</summary>
        public static bool CanDeleteWindowset(AWindowGroup WindowGroup, AWindowset Windowset, out string Message)
        {
            Message = null;
            if (WindowGroup == null || WindowGroup.WindowSets == null || Windowset == null || !WindowGroup.WindowSets.Contains(Windowset))
            {
                Message = "The selected unit is not part of this configuration.";
                return false;
            }
            if (WindowGroup.WindowSets.Count < 2)
            {
                Message = "The only unit of a configuration cannot be deleted.";
                return false;
            }
            return true;
        }

        /// <summary>Takes the windowset out of the group and works out the group's mulls again.</summary>
        public static void DeleteUnit(AWindowGroup WindowGroup, AWindowset Windowset)
        {
            WindowGroup.DeletingUnit = true;
            WindowGroup.WindowSets.Remove(Windowset);
            Windowset.ParentWindowGroup = null;
            WindowGroup.CalcMullWindowGroups(false);
        }

        /// <summary>
        /// The windowset the questions are for: with units selected, the windowset holding all selected windows;
        /// otherwise the group's only windowset. False (null, -1) when there is no single such windowset.
        /// </summary>
        public static bool DetermineSelectedWindowset(AWindowGroup WindowGroup, bool DisplayingSelectedUnits, List<Guid> SelectedWindowIDs,
            out AWindowset SelectedWindowset, out int SelectedWindowsetIndex)
        {
            SelectedWindowset = null;
            SelectedWindowsetIndex = -1;
            if (WindowGroup == null || WindowGroup.WindowSets == null || WindowGroup.WindowSets.Count == 0)
                return false;
            if (!DisplayingSelectedUnits || SelectedWindowIDs == null || SelectedWindowIDs.Count == 0)
            {
                if (WindowGroup.WindowSets.Count != 1)
                    return false;
                SelectedWindowset = WindowGroup.WindowSets[0];
                SelectedWindowsetIndex = 0;
                return true;
            }
            for (int i = 0; i < WindowGroup.WindowSets.Count; i++)
            {
                AWindowset oWindowset = WindowGroup.WindowSets[i];
                if (oWindowset.Windows != null && SelectedWindowIDs.All(id => oWindowset.Windows.Exists(w => w.ID == id)))
                {
                    SelectedWindowset = oWindowset;
                    SelectedWindowsetIndex = i;
                    return true;
                }
            }
            return false;
        }
    }
}
