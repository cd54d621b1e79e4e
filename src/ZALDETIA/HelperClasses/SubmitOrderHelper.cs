using ZALDETIA.ApplicationObject;
using ZALDETIA.CommonLibrary;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.HelperClasses
{
    /// <summary>
    /// Checks made before a quote is submitted as an order or to engineering.
    /// </summary>
    public static class SubmitOrderHelper
    {
        /// <summary>
        /// The quote-status certificate sent with an order: its name-value pairs (the quote's expiration date).
        /// </summary>
        public static string GenerateXMLCertificate(clsQuotation oQuote)
        {
            System.Text.StringBuilder sbXML = new System.Text.StringBuilder();
            using (System.Xml.XmlWriter xwXML = System.Xml.XmlWriter.Create(sbXML, XmlSettingHelper.GetSettings()))
            {
                xwXML.WriteStartElement("QuoteStatus");
                xwXML.WriteStartElement("NameValues");
                xwXML.WriteStartElement("NameValue");
                xwXML.WriteElementString("Name", "Quote Expiration Date");
                xwXML.WriteElementString("Value", oQuote.ExpirationDate.ToShortDateString());
                xwXML.WriteEndElement();
                xwXML.WriteEndElement();
                xwXML.WriteEndElement();
            }
            return sbXML.ToString();
        }

        /// <summary>
        /// Whether a canceled line of the quote needs engineering (a special order unit or a line
        /// with engineering below it). Such lines are not engineered again unless the
        /// configuration allows it.
        /// </summary>
        public static bool QuoteHasCanceledEngineeringLines(clsQuotation quote, clsApplicationObject appObject)
        {
            foreach (clsLineItemMaster lim in quote.LineItemMasters)
            {
                foreach (clsLineItem li in lim.LineItems)
                {
                    if (li.Canceled == CanceledStatus.True
                        && (li.SpecialOrderUnit || SubmitEngineeringHelper.HaveEngineerLines(li)))
                    {
                        return true;
                    }
                }
            }
            return false;
        }
    }
}
