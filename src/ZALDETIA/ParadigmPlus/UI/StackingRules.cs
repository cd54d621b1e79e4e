// Missing type of part 016 (the WPF configurator controls), written from its callers: the stacking rules dialog,
// where the user says how a unit is stacked onto the one below it (across the full width, unit by unit, custom).
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ZALDETIA.ParadigmPlus.BusinessLogic;

namespace ZALDETIA.ParadigmPlus.UI
{
    public class StackingRules : Form
    {
        private readonly List<StackingTypes> m_lChoices = new List<StackingTypes>();
        private readonly FlowLayoutPanel m_oChoicePanel = new FlowLayoutPanel { Dock = DockStyle.Fill, FlowDirection = FlowDirection.TopDown };

        public StackingRules(AWindowset Windowset, Mull Mull, ParadigmPlusAppConfig AppConfig, NumericDisplayParameters NumericDisplayParameters,
            BeforeStackingRulesDisplayedParameters Parameters)
        {
            Text = Windowset == null ? string.Empty : Windowset.ToString();
            StartPosition = FormStartPosition.CenterParent;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MinimizeBox = false;
            MaximizeBox = false;
            Size = new Size(320, 240);

            // A copy is put next to or on top of the unit as it is; a new unit may also span the lower unit's width
            // unit by unit, or be aligned by the user.
            m_lChoices.Add(StackingTypes.Stack);
            m_lChoices.Add(StackingTypes.NextTo);
            if (Parameters == null || Parameters.Mode != BeforeStackingRulesDisplayedParameters.StackingRulesMode.Copying)
            {
                m_lChoices.Add(StackingTypes.XWide);
                m_lChoices.Add(StackingTypes.Custom);
            }
            foreach (StackingTypes eChoice in m_lChoices)
            {
                RadioButton oChoice = new RadioButton { Text = eChoice.ToString(), Tag = eChoice, AutoSize = true, Checked = m_oChoicePanel.Controls.Count == 0 };
                oChoice.CheckedChanged += (sender, e) => { if (((RadioButton)sender).Checked) eWideType = (StackingTypes)((RadioButton)sender).Tag; };
                m_oChoicePanel.Controls.Add(oChoice);
            }
            eWideType = m_lChoices[0];

            Controls.Add(m_oChoicePanel);
            DialogButtons.AddOKCancel(this);
        }

        /// <summary>How the unit is stacked (the first choice until the user picks another).</summary>
        public StackingTypes eWideType { get; private set; }

        /// <summary>The dialog is worth showing only when there is more than one way to stack.</summary>
        public bool UserHasChoices()
        {
            return m_lChoices.Count > 1;
        }
    }
}
