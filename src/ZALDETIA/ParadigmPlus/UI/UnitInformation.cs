// Missing type of part 016 (the WPF configurator controls), written from its callers: the unit information dialog,
// where the user says what kind of unit a windowset is added as and how many units wide it is.
using System;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class UnitInformation : Form
    {
        private AWindowset m_oWindowset;
        private ComboBox cboUnitType = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private ComboBox cboStandard = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList, Dock = DockStyle.Top };
        private NumericUpDown numNumberWide = new NumericUpDown { Minimum = 1, Maximum = 20, Dock = DockStyle.Top };

        /// <summary>For a quick code that stops at its layout: the unit type and standard to add it as.</summary>
        public UnitInformation(AWindowset Windowset, StandardList WindowTypes, bool AddingStandard, bool AllowUnitTypeChange, Icon FormIcon, ConfiguratorAppObject AppObject)
        {
            Setup(Windowset, WindowTypes, false, false, FormIcon, Windowset == null ? 1 : Windowset.NumberWide);
            cboUnitType.Enabled = AllowUnitTypeChange && !AddingStandard;
        }

        /// <summary>For a windowset with layout questions: how many units wide it is (fixed for a size-change-only windowset).</summary>
        /// <summary>The number wide starts at the assessment's answer for it, when the unit comes from an assessment.</summary>
        public UnitInformation(AWindowset Windowset, StandardList LayoutFields, bool ShipSetOnly, bool SizeChangeOnly, Icon FormIcon, ConfiguratorAppObject AppObject, Answer NumberWideFromAssessment)
        {
            int iNumberWide = NumberWideFromAssessment != null && NumberWideFromAssessment.FloatValue >= 1 ? (int)NumberWideFromAssessment.FloatValue
                : Windowset == null ? 1 : Windowset.NumberWide;
            Setup(Windowset, LayoutFields, ShipSetOnly, SizeChangeOnly, FormIcon, iNumberWide);
        }

        private void Setup(AWindowset Windowset, StandardList LayoutFields, bool ShipSetOnly, bool SizeChangeOnly, Icon FormIcon, int NumberWide)
        {
            m_oWindowset = Windowset;
            Icon = FormIcon;
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Size = new Size(320, 200);
            foreach (EUnitType eType in Enum.GetValues(typeof(EUnitType)))
                cboUnitType.Items.Add(eType);
            cboUnitType.SelectedItem = EUnitType.Window;
            if (LayoutFields != null)
            {
                foreach (object oStandard in LayoutFields)
                    cboStandard.Items.Add(oStandard);
            }
            cboStandard.Visible = cboStandard.Items.Count > 0;
            numNumberWide.Value = Math.Max(1, Math.Min(20, NumberWide));
            numNumberWide.Enabled = !SizeChangeOnly && !ShipSetOnly;

            Controls.Add(numNumberWide);
            Controls.Add(cboStandard);
            Controls.Add(cboUnitType);
            Button butOK = DialogButtons.AddOKCancel(this);
            butOK.Click += (sender, e) => { if (m_oWindowset != null) m_oWindowset.NumberWide = (int)numNumberWide.Value; };
        }

        public EUnitType UnitType
        {
            get { return cboUnitType.SelectedItem is EUnitType ? (EUnitType)cboUnitType.SelectedItem : EUnitType.Window; }
        }

        /// <summary>The chosen standard's position in the list offered (0 when none was offered).</summary>
        public int StandardID
        {
            get { return Math.Max(0, cboStandard.SelectedIndex); }
        }
    }
}
