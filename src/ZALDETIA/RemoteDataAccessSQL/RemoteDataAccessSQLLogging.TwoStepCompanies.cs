/*
 * Wraps a set of data-access operations (credit-limit checks, quote hash versions,
 * user-to-two-step-company links, SKU filtering, and quote order and lock flags) so that each call
 * is bracketed by a LogMethod. Every override builds a LogMethod from the inner object's
 * MachineID, UserID and ConnectionString plus the method's own name. It then forwards its
 * arguments unchanged to the same method on m_oRemoteDataAccessSQL and returns that result. The
 * LogMethod sits in a using block, so it is disposed after the inner call finishes, whether that
 * call returns or throws, and exceptions still reach the caller.
 */
using System;
using System.Data.SqlClient;

using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.IDataAccess;
using ZALDETIA.User;

namespace ZALDETIA.RemoteDataAccessSQL
{
    internal partial class RemoteDataAccessSQLLogging : ARemoteDataAccessSQL
    {
        /// <summary>
        /// All ten arguments go through in the same order; several neighbouring parameters are
        /// bools, so a reordering here would still compile yet silently swap flags such as
        /// DeductCashDeposits and DeductCreditMemos.
        /// </summary>
        public override bool WillQuoteExceedClientCreditLimit(Guid ClientID, Guid QuoteID, double QuotePrice, decimal CashDeposits, bool CalculateQuoteInfoOnServer, bool CheckOutstandingQuotes, bool DeductCashDeposits, bool DeductCreditMemos, bool PackingChargeInHandling, bool PackingChargeUseQuantity)
        {
            // The method name handed to LogMethod is a string literal, so renaming the method
            // leaves this name unchanged unless the literal is edited too.
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "WillQuoteExceedClientCreditLimit"))
                return m_oRemoteDataAccessSQL.WillQuoteExceedClientCreditLimit(ClientID, QuoteID, QuotePrice, CashDeposits, CalculateQuoteInfoOnServer, CheckOutstandingQuotes, DeductCashDeposits, DeductCreditMemos, PackingChargeInHandling, PackingChargeUseQuantity);
        }

        public override bool WorkOrderPricingAdjusted(Guid LineItemID, double price)
        {
            // With a return inside using, the inner result is evaluated first and the LogMethod is
            // disposed only afterwards, so disposal always follows completion of the inner call.
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "WorkOrderPricingAdjusted"))
                return m_oRemoteDataAccessSQL.WorkOrderPricingAdjusted(LineItemID, price);
        }

        /// <summary>
        /// The return type is written fully qualified because none of this file's using directives
        /// import its namespace.
        /// </summary>
        public override ZALDETIA.ParadigmPlus.WebCommon.QuoteHashCodeTypeVersion GetQuoteHashCodeTypeVersion(Guid quoteID)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetQuoteHashCodeTypeVersion"))
                return m_oRemoteDataAccessSQL.GetQuoteHashCodeTypeVersion(quoteID);

        }

        /// <summary>
        /// clientList is handed over as the same reference; the wrapper neither checks it for null
        /// nor reads it.
        /// </summary>
        public override UserToTwoStepCompanyList GetUsersToTwoStepCompanies(System.Guid userId, ClientsList clientList)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetUsersToTwoStepCompanies"))
                return m_oRemoteDataAccessSQL.GetUsersToTwoStepCompanies(userId, clientList);
        }

        /// <summary>
        /// An omitted clientId takes its default from whichever declaration the caller's static
        /// type sees, so callers holding the base type get the base declaration's default; whatever
        /// value arrives, including null, is passed on as is.
        /// </summary>
        public override UserToTwoStepCompanyList GetTwoStepCompaniesForUser(System.Guid userId, System.Guid? clientId = null)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetTwoStepCompaniesForUser"))
                return m_oRemoteDataAccessSQL.GetTwoStepCompaniesForUser(userId, clientId);
        }

        public override Guid GetDefaultTwoStepCompanyID(Guid userId, Guid clientId)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetDefaultTwoStepCompanyID"))
                return m_oRemoteDataAccessSQL.GetDefaultTwoStepCompanyID(userId, clientId);
        }

        /// <summary>
        /// Both GetDefaultTwoStepCompanyID overloads give LogMethod the same name, so its entries
        /// cannot distinguish this form, which also takes forceDefault, from the two-argument one.
        /// </summary>
        public override Guid GetDefaultTwoStepCompanyID(Guid userId, bool forceDefault, Guid clientId)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "GetDefaultTwoStepCompanyID"))
                return m_oRemoteDataAccessSQL.GetDefaultTwoStepCompanyID(userId, forceDefault, clientId);
        }

        public override bool SaveUserTwoStepCompany(Guid userId, Guid twoStepCompanyId, bool setDefault)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveUserTwoStepCompany"))
                return m_oRemoteDataAccessSQL.SaveUserTwoStepCompany(userId, twoStepCompanyId, setDefault);
        }

        public override bool RemoveTwoStepCompanyForUser(Guid userId, Guid twoStepCompanyId)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "RemoveTwoStepCompanyForUser"))
                return m_oRemoteDataAccessSQL.RemoveTwoStepCompanyForUser(userId, twoStepCompanyId);
        }

        public override bool RemoveTwoStepCompanyAssociationsForCompany(Guid twoStepCompanyId)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "RemoveTwoStepCompanyAssociationsForCompany"))
                return m_oRemoteDataAccessSQL.RemoveTwoStepCompanyAssociationsForCompany(twoStepCompanyId);
        }

        public override bool SaveSKUFilteringInformation(clsQuotation quote, string FilterOption1, string FilterOption2, string FilterOption3, string FilterOption4)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "SaveSKUFilteringInformation"))
                return m_oRemoteDataAccessSQL.SaveSKUFilteringInformation(quote, FilterOption1, FilterOption2, FilterOption3, FilterOption4);
        }

        public override ProductBuilderRecordList FindProductBuilderSKURecords(Guid ClientID, Guid CompanyID, string SKUIdentifier, string FilterOption1, string FilterOption2, string FilterOption3, string FilterOption4, string Description)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "FindProductBuilderSKURecords"))
                return m_oRemoteDataAccessSQL.FindProductBuilderSKURecords(ClientID, CompanyID, SKUIdentifier, FilterOption1, FilterOption2, FilterOption3, FilterOption4, Description);
        }

        /// <summary>
        /// The void overrides follow the same pattern without a result, so the caller learns the
        /// outcome only through normal completion or an exception.
        /// </summary>
        public override void UpdateHasLinesThatHaveNotBeenOrdered(Guid QuoteID)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "UpdateHasLinesThatHaveNotBeenOrdered"))
                m_oRemoteDataAccessSQL.UpdateHasLinesThatHaveNotBeenOrdered(QuoteID);
        }

        public override void ClearOrderHoldForOrder(Guid QuoteID, Guid UserID, bool UseOrderHoldQueue)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearOrderHoldForOrder"))
                m_oRemoteDataAccessSQL.ClearOrderHoldForOrder(QuoteID, UserID, UseOrderHoldQueue);
        }

        public override void ClearUpdatePKFlag(Guid QuoteID)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "ClearUpdatePKFlag"))
                m_oRemoteDataAccessSQL.ClearUpdatePKFlag(QuoteID);
        }

        /// <summary>
        /// The wrapper adds no synchronization or sequencing of its own; calls for the same QuoteID
        /// reach the inner object exactly as they are issued.
        /// </summary>
        public override void TransitionUserQuoteLockToServerProcessingLock(Guid QuoteID)
        {
            using (new LogMethod(m_oRemoteDataAccessSQL.MachineID, m_oRemoteDataAccessSQL.UserID, m_oRemoteDataAccessSQL.ConnectionString, "TransitionUserQuoteLockToServerProcessingLock"))
                m_oRemoteDataAccessSQL.TransitionUserQuoteLockToServerProcessingLock(QuoteID);
        }

    }
}
