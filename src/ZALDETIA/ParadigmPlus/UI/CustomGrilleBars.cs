// Missing type of part 016 (the WPF configurator controls), written from its callers: the "combine grille bars"
// dialog. The user picks the window whose grilles the others take, so the bars of the mulled units line up.
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class CustomGrilleBars : Form
    {
        private readonly ComboBox cboSource = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private readonly CheckedListBox lstTargets = new CheckedListBox { Dock = DockStyle.Fill, CheckOnClick = true };
        private AWindowGroup m_oWindowGroup;

        public CustomGrilleBars()
        {
            Size = new Size(360, 320);
            StartPosition = FormStartPosition.CenterParent;
            Controls.Add(lstTargets);
            Controls.Add(cboSource);
            Button butOK = DialogButtons.AddOKCancel(this);
            butOK.Click += (sender, e) => CombineBars();
        }

        /// <summary>Offers the group's windows that show grilles.</summary>
        public void Initialize(AWindowGroup WindowGroup)
        {
            m_oWindowGroup = WindowGroup;
            List<AWindow> lWindows = WindowGroup.WindowSets.Cast<AWindowset>().Where(ws => ws.Windows != null)
                .SelectMany(ws => ws.Windows).Where(BusinessLogicQandA.AreGrillesVisible).ToList();
            foreach (AWindow oWindow in lWindows)
            {
                cboSource.Items.Add(oWindow);
                lstTargets.Items.Add(oWindow, true);
            }
            if (cboSource.Items.Count > 0)
                cboSource.SelectedIndex = 0;
        }

        /// <summary>The checked windows take the grille type and pattern of the chosen one.</summary>
        private void CombineBars()
        {
            AWindow oSource = cboSource.SelectedItem as AWindow;
            if (oSource == null || m_oWindowGroup.GrilleEngine == null)
                return;
            foreach (AWindow oTarget in lstTargets.CheckedItems.OfType<AWindow>().Where(w => w != oSource))
            {
                if (oSource.Grilleapp != null)
                    m_oWindowGroup.GrilleEngine.ApplyGrilleAppToWindow(oTarget, oSource.Grilleapp);
                if (oSource.Grillepattern != null)
                    m_oWindowGroup.GrilleEngine.ApplyGrillePatternToWindow(oTarget, oSource.Grillepattern);
            }
            m_oWindowGroup.GrilleEngine.ApplyGrilles();
        }
    }
}
