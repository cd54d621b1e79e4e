// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): stacking a unit onto another (with its mull), and changing the product of one unit of the group.
using System;
using System.Collections.Generic;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class AddFormBusinessLogic
    {
        /// <summary>The mull between the unit being stacked and the one below it; the stacking rules start in their normal mode.</summary>
        public void PerformStackingSetup(AWindowGroup WindowGroup, AWindowset ChosenWindowset, AWindowset LowerWindowset, out Mull ChosenMull,
            out BeforeStackingRulesDisplayedParameters Parameters)
        {
            ChosenWindowset.ParentWindowGroup = WindowGroup;
            ChosenMull = new Mull(MullOrientations.Horizontal) { MullID = Guid.NewGuid(), WSID = LowerWindowset == null ? 0 : LowerWindowset.WSID };
            Parameters = new BeforeStackingRulesDisplayedParameters { Mode = BeforeStackingRulesDisplayedParameters.StackingRulesMode.Normal };
        }

        /// <summary>
        /// How the unit is stacked for the width type the user chose: a unit-wide stack of a multi-wide windowset
        /// runs vertically (VWide), of a single one horizontally (HWide); the other types are taken as chosen.
        /// </summary>
        public StackingTypes GetStackingLogicFlow(AWindowset Windowset, StackingTypes WideType)
        {
            if (WideType == StackingTypes.XWide || WideType == StackingTypes.WideUnit)
            {
                return Windowset != null && Windowset.NumberWide > 1 ? StackingTypes.VWide : StackingTypes.HWide;
            }
            return WideType;
        }

        /// <summary>
        /// Stacks the unit onto the lower windowset as many units wide as asked, joined by the mull, and works the
        /// group's mulls out again.
        /// </summary>
        public void DoMullXWide(AWindowGroup WindowGroup, AWindowset LowerWindowset, int NumberWide, AWindowset StackedWindowset, Mull Mull,
            BeforeStackingRulesDisplayedParameters Parameters, bool RecalculateMulls, AnsweredBy AnsweredBy)
        {
            StackedWindowset.NumberWide = Math.Max(1, NumberWide);
            StackedWindowset.ParentWindowGroup = WindowGroup;
            if (!WindowGroup.WindowSets.Contains(StackedWindowset))
            {
                WindowGroup.WindowSets.Add(StackedWindowset);
            }
            if (Mull != null)
            {
                Mull.AnsweredBy = AnsweredBy;
                if (!WindowGroup.mulls.Contains(Mull))
                {
                    WindowGroup.mulls.Add(Mull);
                }
            }
            if (RecalculateMulls)
            {
                WindowGroup.CalcMullWindowGroups(false);
            }
        }

        /// <summary>After a stack: the unit's windows are built and the group's mulls worked out again.</summary>
        public void RunPostStackingLogic(AWindowGroup WindowGroup, AWindowset StackedWindowset)
        {
            StackedWindowset.FillWindowsWrap();
            PerformMullValidation(WindowGroup, StackedWindowset);
        }

        /// <summary>Starts changing the product of the group's unit at the index: the current unit and the new one, whose answers are copied over.</summary>
        public void PerformChangeUnitStart(AWindowGroup WindowGroup, int SelectedWindowsetIndex, AWindowset NewWindowset,
            out AWindowset WindowsetCopyFromCurrent, out AWindowset WindowsetCopyFromNew)
        {
            WindowGroup.ChangingUnit = true;
            WindowsetCopyFromCurrent = SelectedWindowsetIndex >= 0 && SelectedWindowsetIndex < WindowGroup.WindowSets.Count ? WindowGroup.WindowSets[SelectedWindowsetIndex] : null;
            WindowsetCopyFromNew = WindowsetCopyFromCurrent;
            NewWindowset.ParentWindowGroup = WindowGroup;
        }

        /// <summary>A changed unit above another is stacked on it again: the mull between them and the stacking rules' start.</summary>
        public void PerformChangeUnitStackingStart(AWindowGroup WindowGroup, int SelectedWindowsetIndex, AWindowset NewWindowset, AWindowset PreviousWindowset,
            AWindowset CurrentWindowset, out Mull MullToCreate, out BeforeStackingRulesDisplayedParameters Parameters)
        {
            PerformStackingSetup(WindowGroup, NewWindowset, PreviousWindowset, out MullToCreate, out Parameters);
            if (CurrentWindowset != null)
            {
                NewWindowset.NumberWide = CurrentWindowset.NumberWide;
            }
        }

        /// <summary>A changed unit that is not stacked keeps its own width.</summary>
        public void PerformChangeUnitNotStacking(AWindowset NewWindowset)
        {
            NewWindowset.FillWindowsWrap();
        }

        /// <summary>The change was cancelled: the unit from before is put back.</summary>
        public void PerformChangeUnitCancel(AWindowGroup WindowGroup, int SelectedWindowsetIndex, AWindowset OriginalWindowset)
        {
            if (OriginalWindowset != null && SelectedWindowsetIndex >= 0 && SelectedWindowsetIndex < WindowGroup.WindowSets.Count)
            {
                WindowGroup.WindowSets[SelectedWindowsetIndex] = OriginalWindowset;
                OriginalWindowset.ParentWindowGroup = WindowGroup;
            }
            WindowGroup.ChangingUnit = false;
            WindowGroup.CalcMullWindowGroups(false);
        }

        /// <summary>The new unit takes the place of the changed one and the group's mulls are worked out again.</summary>
        public void PerformChangeUnitFinish(AWindowGroup WindowGroup, AWindowset NewWindowset, int SelectedWindowsetIndex)
        {
            if (SelectedWindowsetIndex >= 0 && SelectedWindowsetIndex < WindowGroup.WindowSets.Count)
            {
                WindowGroup.WindowSets[SelectedWindowsetIndex] = NewWindowset;
            }
            else if (!WindowGroup.WindowSets.Contains(NewWindowset))
            {
                WindowGroup.WindowSets.Add(NewWindowset);
            }
            NewWindowset.ParentWindowGroup = WindowGroup;
            NewWindowset.FillWindowsWrap();
            PerformMullValidation(WindowGroup, NewWindowset);
            WindowGroup.ChangingUnit = false;
        }
    }
}
