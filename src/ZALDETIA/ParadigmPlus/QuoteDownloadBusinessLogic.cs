using System;
using ZALDETIA.ApplicationConfiguration;
using ZALDETIA.CommonLibrary.Quotation;
using ZALDETIA.LocalDataAccess;
using ZALDETIA.ParadigmPlus.WebCommon;
using ZALDETIA.User;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Downloads a quote from the server into the local database (Find Quote's import, the load tests of 031).</summary>
    public class QuoteDownloadBusinessLogic
    {
        private readonly clsApplicationConfiguration m_oAppConfig;
        private readonly clsUser m_oUser;
        private readonly clsDataAccess m_oLocalDataAccess;
        private readonly Guid m_gUserID;

        public QuoteDownloadBusinessLogic(clsApplicationConfiguration AppConfig, clsUser User, clsDataAccess LocalDataAccess, Guid UserID)
        {
            m_oAppConfig = AppConfig;
            m_oUser = User;
            m_oLocalDataAccess = LocalDataAccess;
            m_gUserID = UserID;
        }

        /// <summary>
        /// Gets the quote from the server and, unless SkipLocalSave, stores it locally for the
        /// user. Answers the server's code (DataAccessError when the quote came); Error gets the
        /// server's reason otherwise.
        /// </summary>
        public ReturnCodes LoadTestDownloadQuote(Guid QuoteID, bool SkipLocalSave, out clsQuotation Quote, out string Error)
        {
            Quote = new clsQuotation { QuotationID = QuoteID };
            Error = string.Empty;
            ReturnCodes eResult = new RemoteDataAccess.RemoteDataAccess(m_oAppConfig, m_oUser).GetQuoteFromServer(QuoteID, ref Quote, ref Error);
            if (eResult == ReturnCodes.DataAccessError && !SkipLocalSave)
            {
                PersonalInfoTag oPIT = Quote.PIT;
                oPIT.gUserID = m_gUserID;
                Quote.PIT = oPIT;
                m_oLocalDataAccess.SaveQuote(Quote);
            }
            return eResult;
        }
    }
}
