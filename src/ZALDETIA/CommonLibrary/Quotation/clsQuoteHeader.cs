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
    

        #region Used by the quote helpers (part 022)
        /// <summary>
        /// The text of a standard header field (an element of the header XML, its name compared
        /// without regard to case); empty when the header has none.
        /// </summary>
        public string GetStandardQuoteHeaderNodeValue(string NodeName)
        {
            if (string.IsNullOrEmpty(QuoteHeaderXML))
                return string.Empty;
            System.Xml.XmlDocument oDoc = new System.Xml.XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(QuoteHeaderXML);
            foreach (System.Xml.XmlNode oNode in oDoc.SelectNodes("//*"))
            {
                if (string.Equals(oNode.Name, NodeName, System.StringComparison.OrdinalIgnoreCase) && oNode.SelectSingleNode("*") == null)
                    return oNode.InnerText;
            }
            return string.Empty;
        }
        #endregion
    }
}
