using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus.ClientApplication.UserControls
{
    /// <summary>
    /// The quote tabs of the main window. A new quote is stored when its tab is added; each tab
    /// shows the quote's header (names, number, contact).
    /// </summary>
    public class QuoteControl : UserControl
    {
        private readonly TabControl tabQuotes = new TabControl { Dock = DockStyle.Fill, Name = "tabQuotes" };

        public QuoteControl()
        {
            this.Controls.Add(tabQuotes);
        }

        /// <summary>The quotes with a tab, in tab order.</summary>
        public List<clsQuotation> Quotes
        {
            get { return tabQuotes.TabPages.Cast<TabPage>().Select(p => (clsQuotation)p.Tag).ToList(); }
        }

        /// <summary>The quote of the tab in front; null without tabs.</summary>
        public clsQuotation SelectedQuote
        {
            get { return tabQuotes.SelectedTab == null ? null : (clsQuotation)tabQuotes.SelectedTab.Tag; }
        }

        /// <summary>
        /// Adds a tab for the quote and brings it to front; a new quote (IsNewQuote) is stored
        /// first. The quote-open progress dialog, when one runs, is closed at the end.
        /// </summary>
        public void AddQuoteTab(clsQuotation Quote, clsApplicationObject AppObject, bool CreatedFromTemplate, string UserClientSecurity, bool NewQuote, ZALDETIA.ParadigmPlus.StatusThreadHelper StatusThread)
        {
            try
            {
                if (Quote.IsNewQuote)
                {
                    AppObject.DataAccess.SaveQuote(Quote);
                }
                TabPage oPage = new TabPage(Quote.QuotationName) { Tag = Quote, Name = Quote.QuotationID.ToString() };
                oPage.Controls.Add(CreateHeader(Quote, AppObject));
                tabQuotes.TabPages.Add(oPage);
                tabQuotes.SelectedTab = oPage;
            }
            finally
            {
                if (StatusThread != null)
                {
                    StatusThread.TerminateByDelegateOnly();
                }
            }
        }

        /// <summary>Shows or hides the quote's Create Contact box.</summary>
        public void SetCreateContactCheckVisible(Guid QuoteID, bool Visible)
        {
            TabPage oPage = tabQuotes.TabPages[QuoteID.ToString()];
            if (oPage != null)
            {
                Control[] aFound = oPage.Controls.Find("chkCreateContact", true);
                if (aFound.Length > 0)
                    aFound[0].Visible = Visible;
            }
        }

        public void SelectQuoteTab(Guid QuoteID)
        {
            TabPage oPage = tabQuotes.TabPages[QuoteID.ToString()];
            if (oPage != null)
                tabQuotes.SelectedTab = oPage;
        }

        private static Control CreateHeader(clsQuotation Quote, clsApplicationObject AppObject)
        {
            TableLayoutPanel pnl = new TableLayoutPanel { Dock = DockStyle.Top, AutoSize = true, ColumnCount = 2, Padding = new Padding(8) };
            Action<string, string> row = (caption, value) =>
            {
                pnl.Controls.Add(new Label { Text = caption, AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) });
                pnl.Controls.Add(new Label { Text = value ?? string.Empty, AutoSize = true });
            };
            ClientsStruct oContact = Quote.clientinfo;
            row("Project:", Quote.ProjectName);
            row(AppObject.AppConfig.SystemNameRetailQuoteSingularCaps + ":", Quote.QuotationName);
            row(AppObject.AppConfig.SystemNameContactSingular + ":", oContact.Name ?? oContact.ShipName);
            row("Address:", string.Join(" ", new[] { oContact.Addr1 ?? oContact.ShipAddr1, oContact.City ?? oContact.ShipCity, oContact.State ?? oContact.ShipState, oContact.Zip ?? oContact.ShipZip }.Where(v => !string.IsNullOrEmpty(v))));
            pnl.Controls.Add(new CheckBox { Name = "chkCreateContact", Text = "Create " + AppObject.AppConfig.SystemNameContactSingular, AutoSize = true, Visible = false });
            return pnl;
        }
    }
}
