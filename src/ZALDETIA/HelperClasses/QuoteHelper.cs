using System;
using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>Links between quotes.</summary>
    public static class QuoteHelper
    {
        /// <summary>
        /// Records the child quote (an alternate, a service order ...) among the parent's child quotes, of the
        /// child's type, with the comment.
        /// </summary>
        public static QuoteRelationShip CreateQuoteRelationship(clsQuotation ParentQuote, clsQuotation ChildQuote, string Comment)
        {
            QuoteRelationShip oRelationship = new QuoteRelationShip
            {
                ParentID = ParentQuote.QuotationID,
                ChildID = ChildQuote.QuotationID,
                ChildType = ChildQuote.IsAlternateQuote ? ChildQuoteTypes.Alternative : ChildQuote.ChildType,
                Comment = Comment ?? string.Empty
            };
            ParentQuote.ChildQuotes.Add(oRelationship);
            return oRelationship;
        }

        /// <summary>
        /// Saves a child quote made from ParentQuote (e.g. a service order): records it among the parent's child
        /// quotes (once) and saves the child. Throws when the save fails.
        /// </summary>
        public static void SaveChildQuote(clsQuotation ParentQuote, clsQuotation ChildQuote, clsApplicationObject AppObject, ZALDETIA.ParadigmPlus.SimpleQuoteOperations SimpleQuoteOperations, ZALDETIA.ParadigmPlus.ProgrammingPoints.AProgrammingPoints ProgrammingPoints)
        {
            if (!ParentQuote.ChildQuotes.Exists(r => r.ChildID == ChildQuote.QuotationID))
                CreateQuoteRelationship(ParentQuote, ChildQuote, null);
            if (!SimpleQuoteOperations.SaveQuote(ChildQuote, true, true, true))
                throw new Exception(SimpleQuoteOperations.LastErrorMessage);
        }

        /// <summary>
        /// Gives a new quote of a two-step user the user's two-step company for the quote's client (the
        /// user's default one when none is tied to the client). Quotes of other users keep none.
        /// </summary>
        public static void UpdateTwoStepDataForNewQuote(clsQuotation Quote, clsApplicationObject AppObject)
        {
            if (Quote == null)
                return;
            bool bTwoStep = AppObject.User.ValidateSecurity("TwoStepUser") || AppObject.User.ValidateSecurity("TwoStep");
            if (!bTwoStep)
                return;
            Quote.TwoStepCompanyID = AppObject.DataAccess.GetDefaultTwoStepCompanyID(AppObject.User.UserID, true, Quote.ClientID);
        }
    }
}
