namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote made from this one (return, service order, contract adjustment ...).
    /// </summary>
    public class QuoteRelationShip
    {
        public ChildQuoteTypes ChildType { get; set; }
        /// <summary>The quote it was made from.</summary>
        public System.Guid ParentID { get; set; }
        /// <summary>The quote made.</summary>
        public System.Guid ChildID { get; set; }
        public string Comment { get; set; }
    }
}
