/*
 * Builds a fixed dialog that offers a new series and the quote's lines, then turns the user's
 * choices into a GlobalSeriesChangeOptions. The constructor fills the series box from the
 * configurator's newline-separated series text. It fills the checked list from the quote's lines
 * and records each line's ID in a list kept in step with the rows. GetChosenOptions reads the box
 * text and maps the checked rows back to IDs through that list, once the dialog has closed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.ProgrammingPoints;

namespace ZALDETIA.GlobalChanges
{
    /// <summary>
    /// Chooser of a global series change: the new series (the configurator's GlobalChangesSeries, one a line)
    /// and which of the offered lines it changes.
    /// </summary>
    public class GlobalChangesSeries : Form
    {
        private readonly clsQuotation m_oQuote;
        /// <summary>
        /// Row i of clbLines belongs to m_lLines[i]. Both are filled in the same loop, so rows must
        /// not be added or removed anywhere else.
        /// </summary>
        private readonly List<Guid> m_lLines = new List<Guid>();
        private readonly ComboBox cboSeries = new ComboBox();
        private readonly CheckedListBox clbLines = new CheckedListBox();
        private readonly Button butOK = new Button();
        private readonly Button butCancel = new Button();

        /// <param name="LinesToShow">Lines offered; null offers every line of the quote.</param>
        public GlobalChangesSeries(clsQuotation Quote, bool ModalFromStatus, clsApplicationObject AppObject, ConfiguratorStruct ConfiguratorStruct, GlobalChangesContext GlobalChangesContext, List<Guid> LinesToShow, Dictionary<int, IConfigurator> ConfiguratorsByBrand, AProgrammingPoints ProgrammingPoints)
        {
            m_oQuote = Quote;
            this.Text = PrefsGlobalChangesResources.Strings.GlobalChangeSeries;
            this.FormBorderStyle = FormBorderStyle.FixedDialog;
            this.StartPosition = ModalFromStatus ? FormStartPosition.CenterParent : FormStartPosition.CenterScreen;
            this.ClientSize = new System.Drawing.Size(420, 320);

            cboSeries.SetBounds(12, 12, 396, 24);
            // DropDown style also accepts typed text, and NewSeries reads Text, so a series that
            // is not in the list can be returned.
            cboSeries.DropDownStyle = ComboBoxStyle.DropDown;
            string sSeries = ConfiguratorStruct != null ? ConfiguratorStruct.GlobalChangesSeries : null;
            // Example: "A\r\n  B \r\n\r\n" gives the items "A" and "B"; blank and whitespace-only
            // lines are dropped.
            if (!string.IsNullOrEmpty(sSeries))
                cboSeries.Items.AddRange(sSeries.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries).Select(s => s.Trim()).Where(s => s.Length > 0).ToArray<object>());
            // With an empty series text nothing is selected and the box starts blank.
            if (cboSeries.Items.Count > 0)
                cboSeries.SelectedIndex = 0;

            clbLines.SetBounds(12, 44, 396, 230);
            clbLines.CheckOnClick = true;
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                if (LinesToShow != null && !LinesToShow.Contains(oLIM.LineItemMasterID))
                    continue;
                m_lLines.Add(oLIM.LineItemMasterID);
                string sText = "Line Number " + oLIM.NumberForDisplay;
                if (oLIM.LineItems.Count > 0)
                    sText += " - " + oLIM.LineItems[0].Description;
                // Every offered line starts checked, so OK without touching the list changes them
                // all.
                clbLines.Items.Add(sText, true);
            }

            butOK.Text = "OK";
            butOK.SetBounds(252, 284, 75, 25);
            butOK.DialogResult = DialogResult.OK;
            butCancel.Text = "Cancel";
            butCancel.SetBounds(333, 284, 75, 25);
            butCancel.DialogResult = DialogResult.Cancel;
            this.AcceptButton = butOK;
            this.CancelButton = butCancel;
            this.Controls.AddRange(new Control[] { cboSeries, clbLines, butOK, butCancel });
        }

        /// <summary>The change chosen: the series and the checked lines.</summary>
        public GlobalSeriesChangeOptions GetChosenOptions()
        {
            // NewWindowSetID keeps its default of -1, and an empty box gives an empty NewSeries.
            return new GlobalSeriesChangeOptions
            {
                NewSeries = cboSeries.Text,
                LineItemMastersToChange = clbLines.CheckedIndices.Cast<int>().Select(i => m_lLines[i]).ToArray()
            };
        }
    }
}
