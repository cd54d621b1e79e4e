// Missing piece of the configurator business logic (part 012), written from its callers in the WPF configurator
// controls (016): applying a typed quick code to the window group being configured.
using System;
using ZALDETIA.ParadigmPlus.Data;

namespace ZALDETIA.ParadigmPlus.BusinessLogic
{
    public partial class AddFormBusinessLogic
    {
        /// <summary>
        /// Starts applying a quick code. A code of another brand than the group's starts a new group of that brand
        /// (IsChangingUnit, WindowGroup replaced). A plain quick code, or one that stops at its layout, waits for the
        /// layout (ChoosingLayout); a standard or fully configured one is put into the group at once (Success).
        /// </summary>
        public PerformQuickCodeResult PerformQuickCode(QuickCode Code, ref AWindowGroup WindowGroup, out bool IsChangingUnit)
        {
            IsChangingUnit = false;
            IAppDataAccess oDataAccess;
            if (Code == null || AllDataAccess == null || AllDataAccess.All == null || !AllDataAccess.All.TryGetValue(Code.BrandID, out oDataAccess))
            {
                return PerformQuickCodeResult.Cancel;
            }
            if (oDataAccess.GetWindowSet(Code.WSID) == null)
            {
                return PerformQuickCodeResult.Cancel;
            }

            if (WindowGroup == null || WindowGroup.DataAccess == null || WindowGroup.DataAccess.CurrentBrandID != Code.BrandID)
            {
                AWindowGroup oNewGroup = (AWindowGroup)oDataAccess.GetWindowGroup();
                oNewGroup.DataAccess = oDataAccess;
                if (WindowGroup != null)
                {
                    oNewGroup.CopyLineItemInfoOnBrandChange(WindowGroup);
                }
                WindowGroup = oNewGroup;
                IsChangingUnit = true;
            }

            if (Code.StopAtLayout || Code.QuickCodeType == QuickCodeTypes.QuickCode)
            {
                return PerformQuickCodeResult.ChoosingLayout;
            }

            AWindowset oWindowset = ApplyLayoutQuestionsForNormalQuickCode(Code, out StandardList oWindowTypes);
            if (oWindowset == null)
            {
                return PerformQuickCodeResult.Cancel;
            }
            bool bAnswersChanged;
            ApplyQuickCode(Code, ref WindowGroup, oWindowset, out bAnswersChanged);
            return PerformQuickCodeResult.Success;
        }

        /// <summary>The code's windowset, sized and as many units wide as the code says (null for an unknown windowset).</summary>
        public AWindowset ApplyLayoutQuestionsForNormalQuickCode(QuickCode Code, out StandardList WindowTypes)
        {
            WindowTypes = new StandardList();
            AWindowset oWindowset = RetrieveChosenWindowsetObject(Code.WSID, Code.BrandID, null, false, false);
            if (oWindowset == null)
            {
                return null;
            }
            if (Code.NumberWide > 0)
            {
                oWindowset.NumberWide = Code.NumberWide;
            }
            if (Code.Width > 0)
            {
                oWindowset.Width = Code.Width;
            }
            if (Code.Height > 0)
            {
                oWindowset.Height = Code.Height;
            }
            return oWindowset;
        }

        /// <summary>Puts the code's windowset into the group as a window unit.</summary>
        public void ApplyQuickCode(QuickCode Code, ref AWindowGroup WindowGroup, AWindowset Windowset, out bool IsAnswersChanged)
        {
            ApplyQuickCode(Code, Windowset, ref WindowGroup, EUnitType.Window, 0, out IsAnswersChanged);
        }

        /// <summary>Puts the code's windowset into the group as the unit type the user chose.</summary>
        public void ApplyQuickCode(QuickCode Code, AWindowset Windowset, ref AWindowGroup WindowGroup, EUnitType UnitType, int StandardID, out bool IsAnswersChanged)
        {
            bool bLimitationFound;
            RunLogicForWindowSetAdd(out bLimitationFound, ref WindowGroup, Windowset, UnitType, null, Guid.Empty, null);
            IsAnswersChanged = true;
        }
    }
}
