// Missing type of part 016 (the WPF configurator controls), written from its callers: copies the grilles of the
// window selected in the drawing to the group's other windows that show grilles.
using System;
using System.Collections.Generic;
using System.Linq;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.DEC
{
    public static class GrilleCopyMirrorForm
    {
        /// <summary>
        /// Copies the selected window's grille type and pattern to the other grilled windows (after asking when
        /// AskUser). ErrorMessage tells why nothing was copied; null when the copy was made or declined.
        /// </summary>
        public static bool ShowCopyMirrorGrilleForm(AWindowGroup WindowGroup, ParadigmPlusAppConfig AppConfig, Guid SelectedImageID, bool AskUser, out string ErrorMessage)
        {
            ErrorMessage = null;
            List<AWindow> lWindows = WindowGroup.WindowSets.Cast<AWindowset>().Where(ws => ws.Windows != null)
                .SelectMany(ws => ws.Windows).Where(BusinessLogicQandA.AreGrillesVisible).ToList();
            AWindow oSource = lWindows.FirstOrDefault(w => w.ID == SelectedImageID);
            if (oSource == null || (oSource.Grilleapp == null && oSource.Grillepattern == null))
            {
                ErrorMessage = "Select a window with grilles to copy them from.";
                return false;
            }
            if (WindowGroup.GrilleEngine == null || lWindows.Count < 2)
            {
                ErrorMessage = "There is no other window with grilles to copy them to.";
                return false;
            }
            if (AskUser && System.Windows.Forms.MessageBox.Show("Copy the grilles of the selected window to the other windows?", string.Empty,
                System.Windows.Forms.MessageBoxButtons.OKCancel) != System.Windows.Forms.DialogResult.OK)
            {
                return false;
            }
            foreach (AWindow oTarget in lWindows.Where(w => w != oSource))
            {
                if (oSource.Grilleapp != null)
                    WindowGroup.GrilleEngine.ApplyGrilleAppToWindow(oTarget, oSource.Grilleapp);
                if (oSource.Grillepattern != null)
                    WindowGroup.GrilleEngine.ApplyGrillePatternToWindow(oTarget, oSource.Grillepattern);
            }
            WindowGroup.GrilleEngine.ApplyGrilles();
            return true;
        }
    }
}
