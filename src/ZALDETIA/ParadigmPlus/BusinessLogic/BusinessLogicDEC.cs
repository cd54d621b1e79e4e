// Missing type of the configurator business logic (part 012), written from its callers: the steps
// between product selection and the DEC (design, edit, configure) mode, and the change of a unit's product.
using System;
using System.Collections;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public static partial class BusinessLogicDEC
    {
        /// <summary>Copies what the user set on the unit being changed to its new window set.</summary>
        public delegate void ChangeWorkflowDelegate(ref AWindowset NewWindowset, AWindowset SourceWindowset);

        /// <summary>
        /// Puts the new window set in the place of the group's first window set: the change workflow copies the
        /// old unit's data to it first, then the group's units and mulls are built again.
        /// </summary>
        public static void ChangeUnit(AWindowGroup WindowGroup, ref AWindowset NewWindowset, AddFormBusinessLogic AddFormLogic, ChangeWorkflowDelegate ChangeWorkflow)
        {
            AWindowset oSource = WindowGroup.WindowSets.Count > 0 ? WindowGroup.WindowSets[0] : null;
            WindowGroup.ChangingUnit = true;
            NewWindowset.ParentWindowGroup = WindowGroup;
            if (ChangeWorkflow != null && oSource != null)
            {
                ChangeWorkflow(ref NewWindowset, oSource);
            }
            int iIndex = oSource == null ? -1 : WindowGroup.WindowSets.IndexOf(oSource);
            if (iIndex < 0)
            {
                WindowGroup.WindowSets.Add(NewWindowset);
            }
            else
            {
                WindowGroup.WindowSets[iIndex] = NewWindowset;
            }
            NewWindowset.FillWindowsWrap();
            if (AddFormLogic != null)
            {
                AddFormLogic.PerformMullValidation(WindowGroup, NewWindowset);
            }
            else
            {
                WindowGroup.CalcMullWindowGroups(false);
            }
        }

        public static void BetweenInitialProductSelectionAndDEC(AWindowGroup WindowGroup, AWindowGroup ScreenReadyWindowGroup, out LimitationList HardLimitations,
            bool SpecialOrderUnitByDefault, ref int WindowPreferencesUsed, ref int GrillePreferencesUsed, NomenclatureRoles NomenclatureRole)
        {
            BetweenInitialProductSelectionAndDEC(WindowGroup, ScreenReadyWindowGroup, out HardLimitations, SpecialOrderUnitByDefault, ref WindowPreferencesUsed,
                ref GrillePreferencesUsed, NomenclatureRole, null, null, false);
        }

        /// <summary>
        /// After the product is chosen: the saved window and grille preferences are applied (not to a group the
        /// nomenclature answers were applied to, nor when a favourite is applied), the group's units are worked
        /// out and the hard limitations it then breaks are returned.
        /// </summary>
        public static void BetweenInitialProductSelectionAndDEC(AWindowGroup WindowGroup, AWindowGroup ScreenReadyWindowGroup, out LimitationList HardLimitations,
            bool SpecialOrderUnitByDefault, ref int WindowPreferencesUsed, ref int GrillePreferencesUsed, NomenclatureRoles NomenclatureRole,
            object GlobalChanges, object Favorite, bool ApplyingFavorite)
        {
            if (NomenclatureRole != NomenclatureRoles.Applied && !ApplyingFavorite && WindowGroup.DataAccess != null)
            {
                WindowGroup.DataAccess.ApplyWindowAndGrillePreference(WindowGroup, ref WindowPreferencesUsed, ref GrillePreferencesUsed, false);
            }
            WindowGroup.CalcMullWindowGroups(false);
            HardLimitations = new LimitationList();
            ArrayList lLimitations = WindowGroup.CalcAllLimitations(false, false);
            if (lLimitations != null)
            {
                foreach (object oLimitation in lLimitations)
                {
                    if (oLimitation is Limitations)
                    {
                        HardLimitations.Add((Limitations)oLimitation);
                    }
                }
            }
        }
    }
}
