/*
 * Finds a single quote from one free-text box. Every change to the text reruns the search, which
 * asks the local data access for quotes with empty name criteria and 1000 as the limit, then keeps
 * only the quotes that match here. Open, reached by the Open button, Enter or a double click,
 * stores the selected row's quote in SelectedQuote and ends the dialog with OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// Quick quote search: one box; the quotes whose number, project or quote name matches list
    /// as the text is typed; Open (or Enter) returns OK with the quote picked.
    /// </summary>
    public class FormQuickFind : Form
    {
        private readonly clsApplicationObject m_oAppObject;
        private readonly TextBox txtSearch = new TextBox { Name = "txtSearch" };
        private readonly ListBox lstQuotes = new ListBox { Name = "lstQuotes" };

        public FormQuickFind(clsApplicationObject AppObject, Icon FormIcon)
        {
            m_oAppObject = AppObject;
            this.Text = "Quick Find";
            if (FormIcon != null)
                this.Icon = FormIcon;
            this.StartPosition = FormStartPosition.CenterParent;
            this.FormBorderStyle = FormBorderStyle.SizableToolWindow;
            this.ClientSize = new Size(360, 240);
            txtSearch.SetBounds(10, 10, 340, 20);
            txtSearch.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // Because searching follows TextChanged, setting SearchText before the form is shown
            // fills the list at once.
            txtSearch.TextChanged += (s, e) => Search();
            lstQuotes.SetBounds(10, 36, 340, 160);
            lstQuotes.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            lstQuotes.DoubleClick += (s, e) => Open();
            Button btnOpen = new Button { Name = "btnOpen", Text = "Open", Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnOpen.SetBounds(180, 205, 80, 26);
            btnOpen.Click += (s, e) => Open();
            Button btnCancel = new Button { Text = "Cancel", DialogResult = DialogResult.Cancel, Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            btnCancel.SetBounds(270, 205, 80, 26);
            this.Controls.AddRange(new Control[] { txtSearch, lstQuotes, btnOpen, btnCancel });
            // Enter opens the highlighted quote instead of searching, since searching already
            // follows typing.
            this.AcceptButton = btnOpen;
            this.CancelButton = btnCancel;
        }

        /// <summary>The quote picked (after OK).</summary>
        public QuoteArchiveBase SelectedQuote { get; private set; }

        public string SearchText { get { return txtSearch.Text; } set { txtSearch.Text = value; } }

        private void Search()
        {
            lstQuotes.Items.Clear();
            string sText = txtSearch.Text.Trim();
            // Blank or whitespace-only text leaves the list empty instead of listing every quote.
            if (sText.Length == 0)
                return;
            int iNumber;
            // Text that parses as a whole number can also match a quote number exactly.
            bool bNumber = int.TryParse(sText, out iNumber);
            foreach (QuoteArchiveBase q in m_oAppObject.LocalDataAccess.FindQuotes(string.Empty, string.Empty, 1000))
            {
                // A quote matches on an exact number or when the text appears inside its project
                // or quote name, ignoring case; for example, "12" lists quote 12 and also a
                // project named "Unit 12B".
                if ((bNumber && q.QuoteNumber == iNumber)
                    || q.ProjectName.IndexOf(sText, StringComparison.OrdinalIgnoreCase) >= 0
                    || q.QuotationName.IndexOf(sText, StringComparison.OrdinalIgnoreCase) >= 0)
                {
                    lstQuotes.Items.Add(new QuickFindItem(q));
                }
            }
            // The first match is preselected so that Enter opens it directly.
            if (lstQuotes.Items.Count > 0)
                lstQuotes.SelectedIndex = 0;
        }

        private void Open()
        {
            QuickFindItem oItem = lstQuotes.SelectedItem as QuickFindItem;
            // With nothing selected, the dialog stays open and SelectedQuote keeps its previous
            // value.
            if (oItem == null)
                return;
            this.SelectedQuote = oItem.Quote;
            this.DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Wraps a quote for the list box, which shows each item's ToString text; quote 57 of
        /// project "Main", named "Kitchen", reads "57  Main / Kitchen".
        /// </summary>
        private class QuickFindItem
        {
            public QuickFindItem(QuoteArchiveBase Quote) { this.Quote = Quote; }
            public QuoteArchiveBase Quote { get; private set; }
            public override string ToString() { return Quote.QuoteNumber + "  " + Quote.ProjectName + " / " + Quote.QuotationName; }
        }
    }
}
