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
    }
}
