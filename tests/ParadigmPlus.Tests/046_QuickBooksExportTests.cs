/*
 * Tests the QuickBooks export window and its saved options with no live server. ServerWithOneQuote
 * implements IRemoteDataAccess so that the lists of quotes not yet integrated for a user hold one
 * quote, while most other calls report RemoteCallFailed or an empty default. OpenExportWindow puts
 * that server into an application object, wraps an Export panel for that object in an
 * ExportManager and builds FormExportMain from the manager. The tests then read the panel's list,
 * invoke its export handler, or save QuickBookOptions to its config file and read them back.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.ParadigmPlus;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.RemoteDataAccess;
using Xunit;

namespace ParadigmPlus.Tests
{
    public class QuickBooksExportTests
    {
        /// <summary>The server's answer for the export list: one quote not yet integrated.</summary>
        private class ServerWithOneQuote : IRemoteDataAccess
        {
            /// <summary>
            /// Fixed per instance, so the listed row carries one known QuoteID.
            /// </summary>
            public readonly Guid QuoteID = Guid.NewGuid();
            /// <summary>
            /// Always answers true, whichever kind of service is asked about.
            /// </summary>
            public bool HaveServerConnection(bool SecureService) { return true; }
            public ZALDETIA.Versioning.FENMEROApplicationVersions ApplicationVersions { get { return new ZALDETIA.Versioning.FENMEROApplicationVersions(); } }
            /// <summary>
            /// From here on, calls that return ReturnCodes answer RemoteCallFailed, and out
            /// parameters get empty or minimum values, as C# requires before returning.
            /// </summary>
            public ReturnCodes ResetPassword(string UserName, string Email) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetContactLastUpdated(Guid ClientID, out DateTime LastUpdated) { LastUpdated = DateTime.MinValue; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes AddContact(ClientsStruct Contact, Guid UserID) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetContact(Guid ClientID, out ClientsStruct Contact) { Contact = new ClientsStruct(); return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes DeleteContact(Guid ClientID) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes SaveQuotePayment(Guid QuoteID, QuotePayment Payment, out int PaymentID) { PaymentID = 0; return ReturnCodes.RemoteCallFailed; }
            /// <summary>
            /// The client lists answer null; only the user lists carry the quote.
            /// </summary>
            public ArrayList GetQuotesNotIntegratedForClient(Guid ClientID, bool AllQuotes) { return null; }
            public ArrayList GetQuotesNotIntegratedForClientInclCertified(Guid ClientID, bool AllQuotes) { return null; }
            /// <summary>
            /// Returns a new ArrayList with one QuotesDealerIntegrationData on each call, with
            /// IntegrationStatus false and a minimum date, whatever user or AllQuotes flag is
            /// passed.
            /// </summary>
            public ArrayList GetQuotesNotIntegratedForUser(Guid UserID, bool AllQuotes)
            {
                return new ArrayList { new QuotesDealerIntegrationData { QuoteID = QuoteID, QuoteNumber = "1001", ProjectName = "Lake House", QuoteName = "Windows", Status = 0, IntegrationStatus = false, IntegrationDate = DateTime.MinValue } };
            }
            /// <summary>
            /// The certified variant returns the same single quote by delegating.
            /// </summary>
            public ArrayList GetQuotesNotIntegratedForUserInclCertified(Guid UserID, bool AllQuotes) { return GetQuotesNotIntegratedForUser(UserID, AllQuotes); }
            public ReturnCodes GetQuoteFromServer(Guid QuoteID, ref clsQuotation Quote, ref string Error) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes UpdateDealerIntegrationStatus(Guid QuoteID, int Status, string IntegrationDate, string CultureName) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes FindWorkflow(QuoteWFInfo QuoteWorkflow, ref Workflow Result) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetWorkflowUnavailableDates(int ManufacturerLicensesID, ref System.Collections.Generic.List<DateTime> UnavailableDates) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes SaveQuoteWFInfo(QuoteWFInfo Info) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetQuoteWFInfo(Guid QuoteID, ref QuoteWFInfo Info) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes DeleteQuoteWFInfo(Guid QuoteID) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetQuoteWFInfosForUser(Guid UserID, bool Manufacturer, int StartIndex, int PageLength, QuoteWFInfoSortOptions SortOption, ref QuoteWFInfoList Infos) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, bool ShowInactive, bool ShowFinished, int StartIndex, int PageLength, QuoteTaskSortOptions SortOption, ref QuoteTaskList Tasks) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetCustomProcessTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, ref WorkflowTaskList Tasks) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetCustomProcessQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, System.Collections.Generic.List<int> BrandIDs, System.Collections.Generic.List<int> SalesTerritories, ref QuoteTaskList Tasks) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetNotificationsForUser(Guid UserID, bool Manufacturer, ref NotificationList Notifications) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetNotificationsCountForUser(out int Count) { Count = 0; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetLineItemInfo(Guid LineItemID, ref string LineItemNumber, ref string LineItemDescription, ref bool IsChildLine) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetServerTimeStamp(ref DateTime ServerTime) { return ReturnCodes.RemoteCallFailed; }
            public bool QuoteTaskHasAppointments(int Instance) { return false; }
            public ReturnCodes GetAllWorkflows(ref WorkflowList Workflows, bool ActiveOnly) { return ReturnCodes.RemoteCallFailed; }
            /// <summary>
            /// SaveQuote also fills DBError with a readable message alongside the failure code.
            /// </summary>
            public ReturnCodes SaveQuote(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string DBError, LineItemMasterHashCodeList HashCodes, bool Booking) { DBError = "The server cannot be reached."; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes DoGetHashCodesForLineItemMasters(ref LineItemMasterHashCodeList HashCodes, Guid MachineID, Guid UserID, Guid QuoteID) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes DoOrder(clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, Guid OnBehalfOfUserID, bool Manufacturer) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes DoBooking(clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, bool Manufacturer) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes IsQuoteLocked(Guid QuoteID, ref int LockReason) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes SendReportEmail(Guid QuoteID, string Subject, string ToAddress, string FromAddress, string Body, string ReportName, string ReportParameters, Guid UserID, ref string ErrorMessage) { return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetMachineName(Guid MachineID, out string MachineName) { MachineName = string.Empty; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetClientName(Guid ClientID, out string ClientName) { ClientName = string.Empty; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetShippingMethodName(Guid ShippingMethodID, out string Name) { Name = string.Empty; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetShippingZoneName(Guid ShippingZoneID, out string Name) { Name = string.Empty; return ReturnCodes.RemoteCallFailed; }
            public ReturnCodes GetTwoStepCompanyName(Guid CompanyID, out string Name) { Name = string.Empty; return ReturnCodes.RemoteCallFailed; }
        }

        private static FormExportMain OpenExportWindow(out Export panel)
        {
            clsApplicationObject appObject = FormTesting.AppObject();
            // Replaces the application object's RemoteDataAccess with ServerWithOneQuote through
            // reflection, before the panel and window that use it are built.
            typeof(clsApplicationObject).GetProperty("RemoteDataAccess").SetValue(appObject, new ServerWithOneQuote());
            // The DisplayName QuickBooks is what the test expects as the tab's title in the
            // window.
            panel = new Export { AppObject = appObject, DisplayName = "QuickBooks", ObjectType = ExportObjectType.Data };
            var manager = new ExportManager();
            manager.ExportObjects.Add(panel);
            // The panel is handed back through the out parameter so that tests can reach its
            // private controls once the window is built around it.
            return new FormExportMain(System.Drawing.SystemIcons.Application, manager);
        }

        [Fact]
        public void TheExportWindowListsTheQuotesNotYetIntegrated()
        {
            Export panel;
            using (var form = OpenExportWindow(out panel))
            {
                // The single export object in the manager yields exactly one tab, titled with the
                // panel's DisplayName.
                TabPage page = Assert.Single(FormTesting.Field<TabControl>(form, "tabControl1").TabPages.Cast<TabPage>());
                Assert.Equal("QuickBooks", page.Text);
                // The list shows exactly the one quote that ServerWithOneQuote returns, with its
                // QuoteNumber 1001 as the row's main text.
                ListViewItem row = Assert.Single(FormTesting.Field<ListView>(panel, "listView1").Items.Cast<ListViewItem>());
                Assert.Equal("1001", row.Text);
                // Sub-item 5, the sixth column counting the main text, is expected to read False
                // for the quote that is not yet integrated.
                Assert.Equal("False", row.SubItems[5].Text);
            }
        }

        [Fact]
        public void AnExportMeetsQuickBooksNotRunning()
        {
            Export panel;
            using (var form = OpenExportWindow(out panel))
            {
                // Shows the window without blocking, so that dialogs raised by the export have a
                // live owner and can be answered.
                form.Show();
                // The only row is selected before the export is started.
                FormTesting.Field<ListView>(panel, "listView1").Items[0].Selected = true;
                // DialogAnswerer is given a predicate that returns false for every dialog, and it
                // collects the texts of the messages shown while it exists.
                using (var answerer = new DialogAnswerer(f => false, form))
                {
                    // butExport_Click is private and is invoked by name rather than through the
                    // button.
                    FormTesting.Call(panel, "butExport_Click");
                    // With QuickBooks not running, one of the collected messages must say that it
                    // must be running.
                    Assert.Contains(answerer.MessageTexts, t => t.Contains("must be running"));
                }
            }
        }

        [Fact]
        public void OptionsAreSavedAndLoaded()
        {
            // The options are kept in QuickBooksExportOptions.config beside the assembly that
            // defines QuickBookOptions; the test deletes that file afterwards.
            string file = Path.Combine(Path.GetDirectoryName(typeof(QuickBookOptions).Assembly.Location), "QuickBooksExportOptions.config");
            try
            {
                var options = new QuickBookOptions { VendorID = "V-7", ItemName = "Windows", CreateSalesOrder = true, UseLineItemProductCode = true };
                // Save writes the values just set; a new instance then reads them back with no
                // explicit load call.
                options.Save();

                // A fresh instance, so these values can only come from the saved file.
                var loaded = new QuickBookOptions();
                Assert.Equal("V-7", loaded.VendorID);
                Assert.Equal("Windows", loaded.ItemName);
                Assert.True(loaded.CreateSalesOrder);
                Assert.True(loaded.UseLineItemProductCode);
                // CreateInvoice is never set in this test, yet it is expected to be true.
                Assert.True(loaded.CreateInvoice);
            }
            finally
            {
                // Runs even when an assertion fails, so the saved options do not carry over into
                // later runs or other tests.
                File.Delete(file);
            }
        }
    }
}
