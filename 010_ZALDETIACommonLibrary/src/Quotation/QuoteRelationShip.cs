namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote made from this one (return, service order, contract adjustment ...).
    /// </summary>
    public class QuoteRelationShip
    {
        public ChildQuoteTypes ChildType { get; set; }
    }
}
