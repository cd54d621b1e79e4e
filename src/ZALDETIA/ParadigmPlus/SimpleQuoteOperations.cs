// Missing type of the program, written from its callers (038 PriroTor's delayed-release wizard, 031's load
// testing wrapper): loads and saves whole quotes through the application object's data access, without the
// quote screens, keeping the last error for the caller.
using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    public class SimpleQuoteOperations
    {
        private readonly clsApplicationObject m_oAppObject;

        public SimpleQuoteOperations(clsApplicationObject AppObject)
        {
            m_oAppObject = AppObject;
        }

        /// <summary>No message boxes; errors are kept in LastErrorMessage only.</summary>
        public bool DisablePopUps { get; set; }

        public string LastErrorMessage { get; private set; } = string.Empty;

        /// <summary>Loads the quote with the given ID into Quote; false (LastErrorMessage set) when it cannot be read.</summary>
        public bool LoadQuote(Guid QuoteID, ref clsQuotation Quote, bool LoadLineItems, bool LockQuote, string ApplicationName, bool ReadOnly)
        {
            LastErrorMessage = string.Empty;
            try
            {
                if (Quote == null)
                    Quote = new clsQuotation();
                Quote.QuotationID = QuoteID;
                if (!m_oAppObject.DataAccess.LoadQuote(ref Quote))
                {
                    LastErrorMessage = "Quote " + QuoteID + " could not be loaded.";
                    return false;
                }
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>Saves the quote; false (LastErrorMessage set) when the save fails.</summary>
        public bool SaveQuote(clsQuotation Quote, bool Recalculate, bool UpdateLineItems, bool UnlockQuote)
        {
            LastErrorMessage = string.Empty;
            try
            {
                m_oAppObject.DataAccess.SaveQuote(Quote);
                return true;
            }
            catch (Exception ex)
            {
                LastErrorMessage = ex.Message;
                return false;
            }
        }

        /// <summary>Brings the margins of the quote's lines up to date from the quote's settings, when the quote is not stored here (the load-test wrapper, 031).</summary>
        public static void UpdatePricesBeforeSave(clsQuotation Quote, clsApplicationObject AppObject)
        {
            bool bUseCustomerListPriceCodes = AppObject.UseCustomerListPriceCodes(Quote.ClientID);
            foreach (clsLineItemMaster oLIM in Quote.LineItemMasters)
            {
                AppObject.UpdateMarginFromQuote(oLIM, Quote, true, bUseCustomerListPriceCodes);
            }
        }

        /// <summary>Stores the parent quote again, so the child quotes recorded on it are kept.</summary>
        public void UpdateChildQuoteFlag(clsQuotation ParentQuote)
        {
            SaveQuote(ParentQuote, false, false, false);
        }
    }
}
