using System;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.RemoteDataAccess
{
    /// <summary>
    /// The program's calls to its server: connection check, password reset, contacts.
    /// </summary>
    public interface IRemoteDataAccess
    {
        bool HaveServerConnection(bool SecureService);
        /// <summary>The application versions the server supports (none known when it cannot be reached).</summary>
        ZALDETIA.Versioning.FENMEROApplicationVersions ApplicationVersions { get; }
        ReturnCodes ResetPassword(string UserName, string Email);
        ReturnCodes GetContactLastUpdated(Guid ClientID, out DateTime LastUpdated);
        ReturnCodes AddContact(ClientsStruct Contact, Guid UserID);
        ReturnCodes GetContact(Guid ClientID, out ClientsStruct Contact);
        ReturnCodes DeleteContact(Guid ClientID);
        /// <summary>Saves a payment (cash deposit) of the quote; PaymentID is its stored number.</summary>
        ReturnCodes SaveQuotePayment(Guid QuoteID, QuotePayment Payment, out int PaymentID);
        // Quotes not yet integrated (exported), as QuotesDealerIntegrationData; AllQuotes: integrated ones too.
        System.Collections.ArrayList GetQuotesNotIntegratedForClient(Guid ClientID, bool AllQuotes);
        System.Collections.ArrayList GetQuotesNotIntegratedForClientInclCertified(Guid ClientID, bool AllQuotes);
        System.Collections.ArrayList GetQuotesNotIntegratedForUser(Guid UserID, bool AllQuotes);
        System.Collections.ArrayList GetQuotesNotIntegratedForUserInclCertified(Guid UserID, bool AllQuotes);
        ReturnCodes GetQuoteFromServer(Guid QuoteID, ref ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string Error);
        /// <summary>Marks the quote integrated (Status 1) at the date given as text of the culture named.</summary>
        ReturnCodes UpdateDealerIntegrationStatus(Guid QuoteID, int Status, string IntegrationDate, string CultureName);
        // The quote workflow (part 022's workflow engine) and the quote save.
        /// <summary>Finds the workflow a quote's workflow information runs under.</summary>
        ReturnCodes FindWorkflow(QuoteWFInfo QuoteWorkflow, ref Workflow Result);
        /// <summary>The dates the manufacturer's workflows do not schedule on.</summary>
        ReturnCodes GetWorkflowUnavailableDates(int ManufacturerLicensesID, ref System.Collections.Generic.List<DateTime> UnavailableDates);
        ReturnCodes SaveQuoteWFInfo(QuoteWFInfo Info);
        ReturnCodes GetQuoteWFInfo(Guid QuoteID, ref QuoteWFInfo Info);
        ReturnCodes DeleteQuoteWFInfo(Guid QuoteID);
        /// <summary>A page of the workflow quotes of the user.</summary>
        ReturnCodes GetQuoteWFInfosForUser(Guid UserID, bool Manufacturer, int StartIndex, int PageLength, QuoteWFInfoSortOptions SortOption, ref QuoteWFInfoList Infos);
        /// <summary>A page of the quote tasks of the user's task groups.</summary>
        ReturnCodes GetQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, bool ShowInactive, bool ShowFinished, int StartIndex, int PageLength, QuoteTaskSortOptions SortOption, ref QuoteTaskList Tasks);
        ReturnCodes GetCustomProcessTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, ref WorkflowTaskList Tasks);
        ReturnCodes GetCustomProcessQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, System.Collections.Generic.List<int> BrandIDs, System.Collections.Generic.List<int> SalesTerritories, ref QuoteTaskList Tasks);
        ReturnCodes GetNotificationsForUser(Guid UserID, bool Manufacturer, ref NotificationList Notifications);
        ReturnCodes GetNotificationsCountForUser(out int Count);
        /// <summary>The number and description of a line item, and whether it is a child line.</summary>
        ReturnCodes GetLineItemInfo(Guid LineItemID, ref string LineItemNumber, ref string LineItemDescription, ref bool IsChildLine);
        ReturnCodes GetServerTimeStamp(ref DateTime ServerTime);
        /// <summary>Whether a task of a quote's workflow has appointments scheduled.</summary>
        bool QuoteTaskHasAppointments(int Instance);
        ReturnCodes GetAllWorkflows(ref WorkflowList Workflows, bool ActiveOnly);
        /// <summary>Stores the quote on the server; HashCodes: the lines as last stored, so only changed ones are sent.</summary>
        ReturnCodes SaveQuote(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string DBError, LineItemMasterHashCodeList HashCodes, bool Booking);
        // Ordering a quote (the delayed-release wizard of 038 and the load tests of 031).
        /// <summary>The hash codes the server holds for the quote's line item masters (Complete when read in full).</summary>
        ReturnCodes DoGetHashCodesForLineItemMasters(ref LineItemMasterHashCodeList HashCodes, Guid MachineID, Guid UserID, Guid QuoteID);
        /// <summary>Orders the quote; ResponseXML: the server's answer, whose root's first attribute is the order state (orderpending).</summary>
        ReturnCodes DoOrder(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, Guid OnBehalfOfUserID, bool Manufacturer);
        // Booking, quote locks and report mails (the load tests of 031).
        /// <summary>Books the quote on the server; ResponseXML: the server's answer.</summary>
        ReturnCodes DoBooking(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, bool Manufacturer);
        /// <summary>Why the server holds the quote locked (a LockReason as a number).</summary>
        ReturnCodes IsQuoteLocked(Guid QuoteID, ref int LockReason);
        /// <summary>Puts a mail with the quote's report on the server's mail queue.</summary>
        ReturnCodes SendReportEmail(Guid QuoteID, string Subject, string ToAddress, string FromAddress, string Body, string ReportName, string ReportParameters, Guid UserID, ref string ErrorMessage);
        // The names of a machine, client, shipping method, shipping zone and two-step company (the quote history of 009).
        ReturnCodes GetMachineName(Guid MachineID, out string MachineName);
        ReturnCodes GetClientName(Guid ClientID, out string ClientName);
        ReturnCodes GetShippingMethodName(Guid ShippingMethodID, out string Name);
        ReturnCodes GetShippingZoneName(Guid ShippingZoneID, out string Name);
        ReturnCodes GetTwoStepCompanyName(Guid CompanyID, out string Name);
    }
}
