// Plain stand-in for the program's server (sign-in, update and contact web services), which cannot
// be had here: every call answers that the server is unreachable, so the program's own offline
// paths run (local login, local contacts).
using System;
using ZALDETIA.Authenticate;
using ZALDETIA.CommonLibrary;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.RemoteDataAccess
{
    /// <summary>
    /// Every member is a fixed answer that keeps no state and uses none of its arguments except
    /// SaveQuotePayment, which reads the payment. Callers learn of failure from
    /// ReturnCodes.RemoteCallFailed, false or null, never from an exception raised here, so each
    /// caller's check of that result is what sends it down its offline branch.
    /// </summary>
    public class RemoteDataAccess : IRemoteDataAccess
    {
        /// <summary>
        /// Neither the configuration nor the user is stored or read, so they have no effect on any
        /// answer, and null for either is accepted here.
        /// </summary>
        public RemoteDataAccess(ILoginConfiguration Config, ZALDETIA.User.clsUser User)
        {
        }

        /// <summary>
        /// SecureService is ignored. Both secure and plain checks report no connection, so a caller
        /// that tests this before a remote call never goes on to make it.
        /// </summary>
        public bool HaveServerConnection(bool SecureService)
        {
            return false;
        }

        /// <summary>
        /// Built with its default constructor on every read, so no instance is shared: two reads
        /// give two separate objects, and a change made to one does not show in the next.
        /// </summary>
        public ZALDETIA.Versioning.FENMEROApplicationVersions ApplicationVersions
        {
            get { return new ZALDETIA.Versioning.FENMEROApplicationVersions(); }
        }

        /// <summary>
        /// Both arguments are ignored, and no reset is requested anywhere.
        /// </summary>
        public ReturnCodes ResetPassword(string UserName, string Email)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// MinValue is earlier than any real date, so a caller comparing it with a local
        /// last-updated time always finds the local copy the newer one.
        /// </summary>
        public ReturnCodes GetContactLastUpdated(Guid ClientID, out DateTime LastUpdated)
        {
            LastUpdated = DateTime.MinValue;
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// The contact is not stored anywhere; the caller's local copy remains the only one.
        /// </summary>
        public ReturnCodes AddContact(ClientsStruct Contact, Guid UserID)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// The out parameter must be assigned, so Contact gets a freshly constructed ClientsStruct
        /// with default fields. Callers should check the return code before using it.
        /// </summary>
        public ReturnCodes GetContact(Guid ClientID, out ClientsStruct Contact)
        {
            Contact = new ClientsStruct();
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes DeleteContact(Guid ClientID)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// PaymentID is set to the number the payment already carries, so the caller's stored
        /// number does not change.
        /// </summary>
        public ReturnCodes SaveQuotePayment(Guid QuoteID, QuotePayment Payment, out int PaymentID)
        {
            PaymentID = Payment.PaymentID;
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Null, not an empty list, as in the three methods below, so a caller must test for null
        /// before it iterates or counts the result.
        /// </summary>
        public System.Collections.ArrayList GetQuotesNotIntegratedForClient(Guid ClientID, bool AllQuotes)
        {
            return null;
        }

        public System.Collections.ArrayList GetQuotesNotIntegratedForClientInclCertified(Guid ClientID, bool AllQuotes)
        {
            return null;
        }

        public System.Collections.ArrayList GetQuotesNotIntegratedForUser(Guid UserID, bool AllQuotes)
        {
            return null;
        }

        public System.Collections.ArrayList GetQuotesNotIntegratedForUserInclCertified(Guid UserID, bool AllQuotes)
        {
            return null;
        }

        /// <summary>
        /// Only Error is written. Quote keeps whatever the caller passed in, so a caller that
        /// ignores the return code still holds its earlier quote.
        /// </summary>
        public ReturnCodes GetQuoteFromServer(Guid QuoteID, ref ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string Error)
        {
            Error = "The server cannot be reached.";
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Status, date text and culture are all ignored, and no integration state is recorded.
        /// </summary>
        public ReturnCodes UpdateDealerIntegrationStatus(Guid QuoteID, int Status, string IntegrationDate, string CultureName)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Like the ref-parameter methods after it, this leaves Result as the caller passed it, so
        /// a caller's variable keeps its earlier value rather than being reset.
        /// </summary>
        public ReturnCodes FindWorkflow(QuoteWFInfo QuoteWorkflow, ref Workflow Result)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// The caller's list is neither cleared nor filled, so any dates already in it remain.
        /// </summary>
        public ReturnCodes GetWorkflowUnavailableDates(int ManufacturerLicensesID, ref System.Collections.Generic.List<DateTime> UnavailableDates)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes SaveQuoteWFInfo(QuoteWFInfo Info)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetQuoteWFInfo(Guid QuoteID, ref QuoteWFInfo Info)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes DeleteQuoteWFInfo(Guid QuoteID)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Paging and sort arguments are ignored, and Infos is left untouched.
        /// </summary>
        public ReturnCodes GetQuoteWFInfosForUser(Guid UserID, bool Manufacturer, int StartIndex, int PageLength, QuoteWFInfoSortOptions SortOption, ref QuoteWFInfoList Infos)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, bool ShowInactive, bool ShowFinished, int StartIndex, int PageLength, QuoteTaskSortOptions SortOption, ref QuoteTaskList Tasks)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetCustomProcessTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, ref WorkflowTaskList Tasks)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetCustomProcessQuoteTasksForUser(Guid UserID, bool Manufacturer, System.Collections.Generic.List<int> GroupIDs, System.Collections.Generic.List<int> BrandIDs, System.Collections.Generic.List<int> SalesTerritories, ref QuoteTaskList Tasks)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetNotificationsForUser(Guid UserID, bool Manufacturer, ref NotificationList Notifications)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Count is zero, so a caller that shows it without checking the return code shows no
        /// notifications.
        /// </summary>
        public ReturnCodes GetNotificationsCountForUser(out int Count)
        {
            Count = 0;
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetLineItemInfo(Guid LineItemID, ref string LineItemNumber, ref string LineItemDescription, ref bool IsChildLine)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// ServerTime keeps the caller's value, so it reflects the server's clock only when the
        /// return code reports success, never here.
        /// </summary>
        public ReturnCodes GetServerTimeStamp(ref DateTime ServerTime)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// False, so a caller treats the task as having no appointments scheduled.
        /// </summary>
        public bool QuoteTaskHasAppointments(int Instance)
        {
            return false;
        }

        public ReturnCodes GetAllWorkflows(ref WorkflowList Workflows, bool ActiveOnly)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// Only DBError is written. HashCodes and Booking are ignored, and the quote is not stored.
        /// </summary>
        public ReturnCodes SaveQuote(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string DBError, LineItemMasterHashCodeList HashCodes, bool Booking)
        {
            DBError = "The server cannot be reached.";
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// The hash-code list is neither read nor filled, so it keeps what the caller passed in.
        /// </summary>
        public ReturnCodes DoGetHashCodesForLineItemMasters(ref LineItemMasterHashCodeList HashCodes, Guid MachineID, Guid UserID, Guid QuoteID)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// ResponseXML is empty, so there is no order state to read from it. Callers must check the
        /// return code before they parse the response.
        /// </summary>
        public ReturnCodes DoOrder(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, Guid OnBehalfOfUserID, bool Manufacturer)
        {
            ResponseXML = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// As with DoOrder, the response is empty and nothing is booked.
        /// </summary>
        public ReturnCodes DoBooking(ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote, ref string ResponseXML, LineItemMasterHashCodeList HashCodes, bool Manufacturer)
        {
            ResponseXML = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// LockReason keeps the caller's value, so it says nothing about a lock when the call
        /// fails.
        /// </summary>
        public ReturnCodes IsQuoteLocked(Guid QuoteID, ref int LockReason)
        {
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// ErrorMessage gets a readable reason; no mail is queued.
        /// </summary>
        public ReturnCodes SendReportEmail(Guid QuoteID, string Subject, string ToAddress, string FromAddress, string Body, string ReportName, string ReportParameters, Guid UserID, ref string ErrorMessage)
        {
            ErrorMessage = "The server cannot be reached.";
            return ReturnCodes.RemoteCallFailed;
        }

        /// <summary>
        /// This and the four name lookups below give an empty name with the failure code, so a
        /// history view that shows them without checking the code shows blank names.
        /// </summary>
        public ReturnCodes GetMachineName(Guid MachineID, out string MachineName)
        {
            MachineName = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetClientName(Guid ClientID, out string ClientName)
        {
            ClientName = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetShippingMethodName(Guid ShippingMethodID, out string Name)
        {
            Name = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetShippingZoneName(Guid ShippingZoneID, out string Name)
        {
            Name = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }

        public ReturnCodes GetTwoStepCompanyName(Guid CompanyID, out string Name)
        {
            Name = string.Empty;
            return ReturnCodes.RemoteCallFailed;
        }
    }
}
