// Missing dialog of the configurator (part 011), written from its caller (WindowAndDoorConfigurator.NewQuickProject):
// Build More asks the sizes and quantity of each further unit in a grid and builds one quote line per row.
using System;
using System.Windows.Forms;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.BusinessLogic;
using ZALDETIA.WindowAndDoorConfiguratorInterface;
using Strings = ZALDETIA.ParadigmPlus.I18N.Strings;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// The Build More grid: one column per question and one for the quantity, one row per unit,
    /// the first row holding the unit as configured. OK builds a line for each row.
    /// </summary>
    public class BuildMoreWindow : Form
    {
        private readonly BuildMoreParameters m_oParameters;
        private readonly ConfigurationSession m_oSession;
        private readonly DataGridView m_grdUnits = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = true };

        public BuildMoreWindow(BuildMoreParameters Parameters, ZALDETIA.ApplicationObject.clsApplicationObject AppObject, ConfiguratorLineItemMasterParams MultiParams, ConfigurationSession Session)
        {
            m_oParameters = Parameters;
            m_oSession = Session;
            Text = Strings.BuildMore;
            Width = 640;
            Height = 400;

            object[] aoFirstRow = new object[Parameters.Questions.Count + 1];
            for (int i = 0; i < Parameters.Questions.Count; i++)
            {
                Dimension oQuestion = Parameters.Questions[i];
                m_grdUnits.Columns.Add("Q" + i, oQuestion.DisplayName ?? oQuestion.BackendName);
                aoFirstRow[i] = oQuestion.Value;
            }
            m_grdUnits.Columns.Add("Quantity", "Quantity");
            aoFirstRow[Parameters.Questions.Count] = Session.WindowGroup.Quantity > 0 ? Session.WindowGroup.Quantity : 1f;
            m_grdUnits.Rows.Add(aoFirstRow);

            var pnlButtons = new FlowLayoutPanel { Dock = DockStyle.Bottom, FlowDirection = FlowDirection.RightToLeft, Height = 36 };
            var btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel };
            var btnOK = new Button { Text = "OK" };
            btnOK.Click += OnOK;
            pnlButtons.Controls.Add(btnCancel);
            pnlButtons.Controls.Add(btnOK);
            Controls.Add(m_grdUnits);
            Controls.Add(pnlButtons);
            CancelButton = btnCancel;
        }

        /// <summary>True when the lines were built, false when the dialog was cancelled.</summary>
        public new bool? ShowDialog()
        {
            return base.ShowDialog() == DialogResult.OK;
        }

        /// <summary>
        /// Every row with a quantity above zero becomes a line: its sizes are given to the
        /// group and the group is written out. A cell that is not a number stops the build.
        /// </summary>
        private void OnOK(object sender, EventArgs e)
        {
            int iQuestions = m_oParameters.Questions.Count;
            var lRows = new System.Collections.Generic.List<float[]>();
            foreach (DataGridViewRow oRow in m_grdUnits.Rows)
            {
                if (oRow.IsNewRow)
                    continue;
                float[] afValues = new float[iQuestions + 1];
                for (int i = 0; i <= iQuestions; i++)
                {
                    if (!float.TryParse(Convert.ToString(oRow.Cells[i].Value), out afValues[i]))
                    {
                        MessageBox.Show(m_grdUnits.Columns[i].HeaderText + ": " + Convert.ToString(oRow.Cells[i].Value), Strings.BuildMore);
                        return;
                    }
                }
                lRows.Add(afValues);
            }

            foreach (float[] afValues in lRows)
            {
                if (afValues[iQuestions] <= 0)
                    continue;
                for (int i = 0; i < iQuestions; i++)
                    m_oParameters.Questions[i].Value = afValues[i];
                m_oSession.WindowGroup.Quantity = afValues[iQuestions];
                m_oSession.AddOutputLine();
            }
            DialogResult = DialogResult.OK;
        }
    }
}
