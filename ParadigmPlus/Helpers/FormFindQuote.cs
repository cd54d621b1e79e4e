/*
 * Lets the user search the local quote store by project and quote name fragments and pick one or
 * more results. The constructor places the controls at fixed positions and wires Search to the
 * Search button, to Enter and to form Load, so the list fills from whatever criteria are set
 * before the dialog is shown. Open, reached by the Open button or a double click, copies the
 * selected rows' quote records into SelectedQuotes and ends the dialog with OK. Cancel or Escape
 * ends it with Cancel.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// Full quote search: project and quote name (parts of them), lists the stored quotes; Open
    /// returns OK with the quotes picked.
    /// </summary>
    public class FormFindQuote : Form
    {
        private readonly clsApplicationObject m_oAppObject;
        private readonly TextBox txtProjectName = new TextBox { Name = "txtProjectName" };
        private readonly TextBox txtQuoteName = new TextBox { Name = "txtQuoteName" };
        /// <summary>
        /// Multi-row selection stays on, and HideSelection false keeps the picked rows highlighted
        /// when focus moves to the Open button.
        /// </summary>
        private readonly ListView lvQuotes = new ListView { Name = "lvQuotes", View = System.Windows.Forms.View.Details, FullRowSelect = true, HideSelection = false };

        public FormFindQuote(clsApplicationObject AppObject, Icon FormIcon)
        {
            m_oAppObject = AppObject;
            this.Text = "Find " + AppObject.AppConfig.SystemNameRetailQuoteSingularCaps;
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.ClientSize = new Size(560, 360);
            this.MinimizeBox = false;
            this.Controls.Add(new Label { Text = "Project name:", Location = new Point(10, 13), AutoSize = true });
            txtProjectName.SetBounds(110, 10, 150, 20);
            this.Controls.Add(new Label { Text = AppObject.AppConfig.SystemNameRetailQuoteSingularCaps + " name:", Location = new Point(270, 13), AutoSize = true });
            txtQuoteName.SetBounds(360, 10, 100, 20);
            Button btnSearch = new Button { Name = "btnSearch", Text = "Search" };
            btnSearch.SetBounds(470, 8, 80, 25);
            btnSearch.Click += (s, e) => Search();
            lvQuotes.SetBounds(10, 40, 540, 270);
            lvQuotes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lvQuotes.Columns.Add("Number", 70);
            lvQuotes.Columns.Add("Project", 180);
            lvQuotes.Columns.Add(AppObject.AppConfig.SystemNameRetailQuoteSingularCaps, 150);
            lvQuotes.Columns.Add("Modified", 120);
            lvQuotes.DoubleClick += (s, e) => Open();
            Button btnOpen = new Button { Name = "btnOpen", Text = "Open", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnOpen.SetBounds(380, 320, 80, 28);
            btnOpen.Click += (s, e) => Open();
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(470, 320, 80, 28);
            this.Controls.AddRange(new Control[] { txtProjectName, txtQuoteName, btnSearch, lvQuotes, btnOpen, btnCancel });
            // Enter runs a search rather than Open; only the Open button or a double click returns
            // quotes.
            this.AcceptButton = btnSearch;
            this.CancelButton = btnCancel;
            this.SelectedQuotes = new QuoteArchiveBaseList();
            // Searching on Load lets a caller preset ProjectNameCriteria or QuoteNameCriteria and
            // have the matching quotes listed as soon as the form appears.
            this.Load += (s, e) => Search();
        }

        /// <summary>The quotes picked (after OK).</summary>
        public QuoteArchiveBaseList SelectedQuotes { get; private set; }

        public string ProjectNameCriteria { get { return txtProjectName.Text; } set { txtProjectName.Text = value; } }
        public string QuoteNameCriteria { get { return txtQuoteName.Text; } set { txtQuoteName.Text = value; } }

        /// <summary>Lists the stored quotes matching the criteria (at most 500, newest first).</summary>
        public void Search()
        {
            lvQuotes.Items.Clear();
            // Both criteria are trimmed, so spaces around them do not change the search.
            foreach (QuoteArchiveBase q in m_oAppObject.LocalDataAccess.FindQuotes(txtProjectName.Text.Trim(), txtQuoteName.Text.Trim(), 500))
            {
                // The row keeps its quote record in Tag, which Open reads back; the date uses the
                // short general date and time format.
                ListViewItem item = new ListViewItem(new[] { q.QuoteNumber.ToString(), q.ProjectName, q.QuotationName, q.LastModified.ToString("g") }) { Tag = q };
                lvQuotes.Items.Add(item);
            }
            // Preselecting the first row lets Open work without the user clicking a row first.
            if (lvQuotes.Items.Count > 0)
                lvQuotes.Items[0].Selected = true;
        }

        private void Open()
        {
            // Cleared first so that repeated Open attempts never pile up earlier picks.
            this.SelectedQuotes.Clear();
            foreach (ListViewItem item in lvQuotes.SelectedItems)
                this.SelectedQuotes.Add((QuoteArchiveBase)item.Tag);
            // With no row selected, the dialog stays open and SelectedQuotes stays empty.
            if (this.SelectedQuotes.Count > 0)
                this.DialogResult = DialogResult.OK;
        }
    }
}
