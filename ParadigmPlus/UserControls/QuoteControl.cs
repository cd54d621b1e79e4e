using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

using ZALDETIA.ApplicationObject;
using ZALDETIA.BaseQuoteHeaderCustomControl;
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
        private const string WPF_HOST_TYPE = "System.Windows.Forms.Integration.ElementHost, WindowsFormsIntegration, Version=4.0.0.0, Culture=neutral, PublicKeyToken=31bf3856ad364e35";

        /// <summary>The programming points the quote screens of the tabs call.</summary>
        public ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints ProgrammingPoints { get; set; }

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

        /// <summary>The tab in front changed: another quote (or none) shows.</summary>
        public event EventHandler SelectedQuoteChanged
        {
            add { tabQuotes.SelectedIndexChanged += value; }
            remove { tabQuotes.SelectedIndexChanged -= value; }
        }

        /// <summary>
        /// Adds a tab for the quote and brings it to front; a new quote (IsNewQuote) is stored
        /// first, between the programming points' BeforeQuoteSave and AfterQuoteSave, and gets no tab
        /// when BeforeQuoteSave refuses the save (false returned); AfterDisplayQuote follows the shown tab.
        /// The quote-open progress dialog, when one runs, is closed at the end.
        /// </summary>
        public bool AddQuoteTab(clsQuotation Quote, clsApplicationObject AppObject, bool CreatedFromTemplate, string UserClientSecurity, bool NewQuote, ZALDETIA.ParadigmPlus.StatusThreadHelper StatusThread)
        {
            try
            {
                // the customer's checks run before the save and may refuse it, which cancels the new quote
                if (Quote.IsNewQuote)
                {
                    if (ProgrammingPoints != null && !ProgrammingPoints.BeforeQuoteSave(new ZALDETIA.ParadigmPlus.ProgrammingPoints.BeforeQuoteSaveParameter(AppObject, Quote)))
                        return false;
                    AppObject.DataAccess.SaveQuote(Quote);
                    if (ProgrammingPoints != null)
                        ProgrammingPoints.AfterQuoteSave(Quote, AppObject);
                }
                TabPage oPage = new TabPage(Quote.QuotationName) { Tag = Quote, Name = Quote.QuotationID.ToString() };
                oPage.Controls.Add(CreateHeader(Quote, AppObject));
                // The quote's lines show in the quote screen (009), whose line-item list is WPF; where
                // WPF's Windows Forms host is not there (Mono) the tab shows the header only.
                if (Type.GetType(WPF_HOST_TYPE) != null)
                {
                    AddQuoteScreen(oPage, Quote, AppObject);
                }
                tabQuotes.TabPages.Add(oPage);
                tabQuotes.SelectedTab = oPage;
                if (ProgrammingPoints != null)
                    ProgrammingPoints.AfterDisplayQuote(new ZALDETIA.ParadigmPlus.ProgrammingPoints.DisplayQuoteInfo(AppObject, Quote));
                return true;
            }
            finally
            {
                if (StatusThread != null)
                {
                    StatusThread.TerminateByDelegateOnly();
                }
            }
        }

        /// <summary>Opens the quote in a quote screen (its line items and PO grid) under the header.</summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private void AddQuoteScreen(TabPage Page, clsQuotation Quote, clsApplicationObject AppObject)
        {
            ZALDETIA.ParadigmPlus.MasterControlQoute oScreen = new ZALDETIA.ParadigmPlus.MasterControlQoute { Dock = DockStyle.Fill, Name = "masterControlQoute" };
            Page.Controls.Add(oScreen);
            oScreen.BringToFront();
            oScreen.Initialize(AppObject, ProgrammingPoints, Quote, null);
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
            // The customer's panel of extra header fields that the settings name, after the standard fields.
            ABaseQuoteHeaderCustomControl oCustom = ABaseQuoteHeaderCustomControl.Create(AppObject.AppConfig.QuoteHeaderCustomControl, AppObject.AppPath);
            if (oCustom != null)
            {
                oCustom.appObject = AppObject;
                oCustom.Quote = Quote;
                oCustom.ParentQuoteHeader = pnl;
                oCustom.QuoteSetDirty += (s, e) => Quote.OnSetQuoteDirty(true, Quote);
                // its fields are docked to its top, which gives it no preferred width of its own: it
                // keeps the width it is designed with, and its height follows the fields shown
                oCustom.MinimumSize = new Size(oCustom.Width, 0);
                pnl.Controls.Add(oCustom);
            }
            return pnl;
        }
    }
}
