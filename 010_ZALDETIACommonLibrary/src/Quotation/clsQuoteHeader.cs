namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A quote's header (addresses, shipping and the like) as its XML document.
    /// </summary>
    public class clsQuoteHeader
    {
        public clsQuoteHeader()
        {
            QuoteHeaderXML = "";
        }

        public string QuoteHeaderXML { get; set; }
    }
}
