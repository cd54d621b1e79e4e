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
    }
}
