/*
 * Holds a whole quote (identifiers, customer, shipping, dates, status and totals) together with
 * its extra fields, custom fields, payments and line item masters, and converts it to and from a
 * single XML string. GetSerialization creates a writer over a StringBuilder through
 * CommonFunctions.CreateWriter and writes the scalar values inside a StandardQuote element. It
 * then passes the same writer to each non-empty child list in a fixed order and returns the
 * finished text. LoadSerialization reads the same element names from a node: it parses GUIDs,
 * fixed-pattern dates and invariant-culture numbers, and appends the child sections into the lists
 * the constructor created. One flag, passed down to every master, decides whether the compressed
 * line item data is included.
 */
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;
using System.Globalization;

namespace ZALDETIA.DealerIntegration.Framework
{

    public class StandardQuote
    {
        
        /// <summary>
        /// Default text passed to WriteElement with the tax, freight, grand total and ProjectID
        /// fields. It matches how 0 formats.
        /// </summary>
        private const string ZERO = "0";

        private AdditionalFieldList m_lstAdditionalFields;
        private StandardLineItemMasterList m_lstLineItemMasters;
        private StandardQuotePaymentList m_lstQuotePayments;
        /// <summary>
        /// Date strings handed to WriteElement with ShipDate and RequestDate only. "0001-01-01" is
        /// how an unset DateTime (DateTime.MinValue) formats under the yyyy-MM-dd pattern used
        /// below.
        /// </summary>
        private List<string> m_lstMinDates;

        public StandardQuote()
        {
            m_lstAdditionalFields = new AdditionalFieldList();
            m_lstLineItemMasters = new StandardLineItemMasterList();
            m_lstQuotePayments = new StandardQuotePaymentList();
            // QuoteCustomFields is an auto-property, so it is set here next to the three backing
            // fields. Every list starts empty rather than null, so loading can append without
            // checks.
            this.QuoteCustomFields = new AdditionalFieldList();

            m_lstMinDates = new List<string>();
            m_lstMinDates.Add("0001-01-01");
            m_lstMinDates.Add("1753-01-01");
        }

        public Guid QuoteID { get; set; }
        public Guid ClientID { get; set; }
        public Guid UserID { get; set; }
        public string QuoteNumber { get; set; }
        public string QuoteHeaderXML { get; set; }
        public string ContactXML { get; set; }
        public string ProjectOwnerXML { get; set; }
        public string ClientIntegrationID { get; set; }
        public string ClientName { get; set; }
        public string CurrencyName { get; set; }
        public string UserName { get; set; }
        public string TaxCode { get; set; }
        public string IntegrationID { get; set; }
        public string PayTermsCode { get; set; }
        public string PONumber { get; set; }
        public string DealerPONumber { get; set; }
        public string ProjectName { get; set; }
        public string QuoteName { get; set; }
        public string SalesRepCode { get; set; }
        public string ShippingBranch { get; set; }
        public string ShippingMethod { get; set; }
        public string ShippingZone { get; set; }
        public DateTime CreationDate { get; set; }
        public DateTime OrderDate { get; set; }
        public DateTime ShipDate { get; set; }
        public DateTime RequestDate { get; set; }
        public DateTime LastServerUpdate { get; set; }
        public int Status { get; set; }
        public double TotalSalesTax { get; set; }
        public double TotalFreightCharges { get; set; }
        public AdditionalFieldList AdditionalFields { get { return m_lstAdditionalFields; } set { m_lstAdditionalFields = value; } }
        public AdditionalFieldList QuoteCustomFields { get; set; }
        public StandardQuotePaymentList QuotePayments { get { return m_lstQuotePayments; } set { m_lstQuotePayments = value;}}
        public StandardLineItemMasterList LineItemMasters { get {return m_lstLineItemMasters;} set { m_lstLineItemMasters = value;}}
        public string ApplicationName { get; set; }
        public double DealerGrandTotal { get; set; }
        public double CustomerGrandTotal { get; set; }
        public double TotalListPrice { get; set; }
        public int ProjectID { get; set; }
        

        public string GetSerialization()
        {
            // The parameterless form always includes the compressed line item data.
            return GetSerialization(true);
        }

        public string GetSerialization(bool includeCompressedData)
        {
            XmlWriter oWriter;
            // The whole document is built in memory in this StringBuilder and returned as one
            // string.
            StringBuilder oStringBuilder = new StringBuilder();
            System.IFormatProvider format = CultureInfo.InvariantCulture;
            bool suppressCData = false;

            oWriter = CommonFunctions.CreateWriter(oStringBuilder);

            oWriter.WriteStartElement("StandardQuote");
            // Guid.ToString() gives the hyphenated 32-digit form, which new Guid parses back in
            // LoadSerialization.
            CommonFunctions.WriteElement(oWriter,"QuoteID", this.QuoteID.ToString(),suppressCData);
            CommonFunctions.WriteElement(oWriter,"ClientID", this.ClientID.ToString(),suppressCData);
            CommonFunctions.WriteElement(oWriter,"UserID", this.UserID.ToString(),suppressCData);
            CommonFunctions.WriteElement(oWriter,"QuoteNumber", this.QuoteNumber,suppressCData);
            // QuoteHeaderXML, ContactXML and ProjectOwnerXML are held as strings and read back
            // through InnerText, so they return as text rather than as parsed XML nodes.
            CommonFunctions.WriteElement(oWriter,"QuoteHeaderXML", this.QuoteHeaderXML,suppressCData);
            CommonFunctions.WriteElement(oWriter, "ContactXML", this.ContactXML, suppressCData);
            CommonFunctions.WriteElement(oWriter, "ProjectOwnerXML", this.ProjectOwnerXML, suppressCData);
            CommonFunctions.WriteElement(oWriter,"ClientName", this.ClientName,suppressCData);
            CommonFunctions.WriteElement(oWriter,"CurrencyName", this.CurrencyName,suppressCData);
            CommonFunctions.WriteElement(oWriter,"UserName", this.UserName,suppressCData);
            CommonFunctions.WriteElement(oWriter,"TaxCode", this.TaxCode,suppressCData);
            CommonFunctions.WriteElement(oWriter,"IntegrationID", this.IntegrationID,suppressCData);
            CommonFunctions.WriteElement(oWriter, "ClientIntegrationID", this.ClientIntegrationID, suppressCData);
            CommonFunctions.WriteElement(oWriter,"PayTermsCode", this.PayTermsCode,suppressCData);
            CommonFunctions.WriteElement(oWriter,"PONumber", this.PONumber, suppressCData);
            CommonFunctions.WriteElement(oWriter,"DealerPONumber", this.DealerPONumber, suppressCData);
            CommonFunctions.WriteElement(oWriter,"ProjectName", this.ProjectName, suppressCData);
            CommonFunctions.WriteElement(oWriter, "QuoteName", this.QuoteName, suppressCData);
            CommonFunctions.WriteElement(oWriter,"SalesRepCode", this.SalesRepCode,suppressCData);
            CommonFunctions.WriteElement(oWriter,"ShippingBranch", this.ShippingBranch, suppressCData);
            CommonFunctions.WriteElement(oWriter,"ShippingMethod", this.ShippingMethod,suppressCData);
            CommonFunctions.WriteElement(oWriter,"ShippingZone", this.ShippingZone,suppressCData);
            // These dates keep only year, month and day, so any time of day is lost and reads back
            // as midnight.
            CommonFunctions.WriteElement(oWriter,"CreationDate", this.CreationDate.ToString("yyyy-MM-dd", format),suppressCData);
            CommonFunctions.WriteElement(oWriter,"OrderDate", this.OrderDate.ToString("yyyy-MM-dd", format),suppressCData);
            CommonFunctions.WriteElement(oWriter,"ShipDate", this.ShipDate.ToString("yyyy-MM-dd", format),suppressCData, m_lstMinDates);
            CommonFunctions.WriteElement(oWriter,"RequestDate", this.RequestDate.ToString("yyyy-MM-dd", format),suppressCData, m_lstMinDates);
            // The 24-hour HH pattern stores a time such as 15:30:00 without ambiguity. Fractions
            // of a second and DateTime.Kind are not written, so they do not survive a round trip.
            CommonFunctions.WriteElement(oWriter,"LastServerUpdate", this.LastServerUpdate.ToString("yyyy-MM-dd HH:mm:ss", format),suppressCData);
            CommonFunctions.WriteElement(oWriter,"Status", this.Status.ToString(),suppressCData);
            // Doubles are formatted in the invariant culture so that the invariant Currency parse
            // in LoadSerialization reads them back. For example, 1234.5 becomes "1234.5".
            CommonFunctions.WriteElement(oWriter,"TotalSalesTax", this.TotalSalesTax.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter,"TotalFreightCharges", this.TotalFreightCharges.ToString(format),suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "ApplicationName", this.ApplicationName, suppressCData);
            CommonFunctions.WriteElement(oWriter, "DealerGrandTotal", this.DealerGrandTotal.ToString(format), suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "CustomerGrandTotal", this.CustomerGrandTotal.ToString(format), suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "TotalListPrice", this.TotalListPrice.ToString(format), suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "ProjectID", this.ProjectID.ToString(), suppressCData, ZERO);

            // The child sections follow the scalars in a fixed order. Each is written only when
            // its list is non-null and has entries.
            if (this.AdditionalFields != null && this.AdditionalFields.Count > 0)
            {
                this.AdditionalFields.GetSerialization(oWriter, AdditionalFieldType.AdditionalFields);
            }

            if (this.QuoteCustomFields != null && this.QuoteCustomFields.Count > 0)
            {
                // AdditionalFieldType.CustomFields.ToString() gives the member name
                // "CustomFields". That is the element LoadSerialization looks up for
                // QuoteCustomFields, and it keeps them apart from AdditionalFields.
                this.QuoteCustomFields.GetSerialization(oWriter, AdditionalFieldType.CustomFields);
            }

            if (this.QuotePayments != null && this.QuotePayments.Count > 0)
            {
                this.QuotePayments.GetSerialization(oWriter);
            }

            if (this.LineItemMasters != null && this.LineItemMasters.Count > 0)
            {
                // The flag reaches every master and, through StandardLineItemList, its line items,
                // and decides whether base64 compressed bytes are written there.
                this.LineItemMasters.GetSerialization(oWriter,includeCompressedData);
            }

            // Closing the writer flushes its buffered output into the StringBuilder. Reading the
            // builder before this could miss the end of the document.
            oWriter.WriteEndElement();
            oWriter.Flush();
            oWriter.Close();

            return oStringBuilder.ToString();

        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            // Clearing XmlResolver stops LoadXml from resolving external resources while it
            // parses.
            oDoc.XmlResolver = null;
            oDoc.LoadXml(serialization);
            LoadSerialization(oDoc.DocumentElement);
        }

        /// <summary>
        /// Only elements that are present are applied, so missing ones keep the current values.
        /// Malformed GUIDs and dates throw FormatException part way through the load, while numbers
        /// that fail to parse are skipped.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode oNode;
            Int32 iTemp;
            double dbTemp;

            System.IFormatProvider format = CultureInfo.InvariantCulture;

            oNode = node.SelectSingleNode("QuoteID");
            if (oNode != null)
            {
                this.QuoteID = new Guid(oNode.InnerText);
            }
            oNode = node.SelectSingleNode("ClientID");
            if (oNode != null)
            {
                this.ClientID = new Guid(oNode.InnerText);
            }
            oNode = node.SelectSingleNode("UserID");
            if (oNode != null)
            {
                this.UserID = new Guid(oNode.InnerText);
            }

            oNode = node.SelectSingleNode("QuoteNumber");
            if (oNode != null)
            {
                this.QuoteNumber = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("QuoteHeaderXML");
            if (oNode != null)
            {
                this.QuoteHeaderXML = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ContactXML");
            if (oNode != null)
            {
                this.ContactXML = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ProjectOwnerXML");
            if (oNode != null)
            {
                this.ProjectOwnerXML = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ClientName");
            if (oNode != null)
            {
                this.ClientName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("CurrencyName");
            if (oNode != null)
            {
                this.CurrencyName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("UserName");
            if (oNode != null)
            {
                this.UserName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("TaxCode");
            if (oNode != null)
            {
                this.TaxCode = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("IntegrationID");
            if (oNode != null)
            {
                this.IntegrationID = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ClientIntegrationID");
            if (oNode != null)
            {
                this.ClientIntegrationID = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("PayTermsCode");
            if (oNode != null)
            {
                this.PayTermsCode = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("PONumber");
            if (oNode != null)
            {
                this.PONumber = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("DealerPONumber");
            if (oNode != null)
            {
                this.DealerPONumber = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ProjectName");
            if (oNode != null)
            {
                this.ProjectName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("QuoteName");
            if (oNode != null)
            {
                this.QuoteName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("SalesRepCode");
            if (oNode != null)
            {
                this.SalesRepCode = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ShippingBranch");
            if (oNode != null)
            {
                this.ShippingBranch = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ShippingMethod");
            if (oNode != null)
            {
                this.ShippingMethod = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("ShippingZone");
            if (oNode != null)
            {
                this.ShippingZone = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("CreationDate");
            if (oNode != null)
            {
                // ParseExact needs a four-digit year and two-digit month and day. An empty element
                // throws FormatException rather than leaving the default.
                this.CreationDate = DateTime.ParseExact(oNode.InnerText,"yyyy-MM-dd",format);
            }
            oNode = node.SelectSingleNode("OrderDate");
            if (oNode != null)
            {
                this.OrderDate = DateTime.ParseExact(oNode.InnerText, "yyyy-MM-dd", format);
            }
            oNode = node.SelectSingleNode("ShipDate");
            if (oNode != null)
            {
                this.ShipDate = DateTime.ParseExact(oNode.InnerText, "yyyy-MM-dd", format);
            }
            oNode = node.SelectSingleNode("RequestDate");
            if (oNode != null)
            {
                this.RequestDate = DateTime.ParseExact(oNode.InnerText, "yyyy-MM-dd", format);
            }
            oNode = node.SelectSingleNode("LastServerUpdate");
            if (oNode != null)
            {
                // The text must match the writer's "yyyy-MM-dd HH:mm:ss" exactly, and the parsed
                // value has DateTimeKind.Unspecified.
                this.LastServerUpdate = DateTime.ParseExact(oNode.InnerText, "yyyy-MM-dd HH:mm:ss", format);
            }
            oNode = node.SelectSingleNode("Status");
            // Int32.TryParse without a provider follows the current culture. A failed parse keeps
            // the earlier Status.
            if (oNode != null && Int32.TryParse(oNode.InnerText, out iTemp))
            {
                this.Status = iTemp;
            }
            oNode = node.SelectSingleNode("TotalSalesTax");
            // NumberStyles.Currency with the invariant culture accepts a sign, thousands
            // separators and parentheses for negatives, so "(12.5)" parses to -12.5. Text that
            // fails to parse keeps the old total.
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dbTemp))
            {
                this.TotalSalesTax = dbTemp;
            }
            oNode = node.SelectSingleNode("TotalFreightCharges");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dbTemp))
            {
                this.TotalFreightCharges = dbTemp;
            }
            oNode = node.SelectSingleNode("ApplicationName");
            if (oNode != null)
            {
                this.ApplicationName = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("DealerGrandTotal");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dbTemp))
            {
                this.DealerGrandTotal = dbTemp;
            }
            oNode = node.SelectSingleNode("CustomerGrandTotal");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dbTemp))
            {
                this.CustomerGrandTotal = dbTemp;
            }
            oNode = node.SelectSingleNode("TotalListPrice");
            if (oNode != null && Double.TryParse(oNode.InnerText, NumberStyles.Currency, format, out dbTemp))
            {
                this.TotalListPrice = dbTemp;
            }
            oNode = node.SelectSingleNode("ProjectID");
            if (oNode != null && Int32.TryParse(oNode.InnerText, out iTemp))
            {
                this.ProjectID = iTemp;
            }

            // These lists are appended to, not replaced, so calling LoadSerialization twice on the
            // same object doubles their entries.
            oNode = node.SelectSingleNode("AdditionalFields");
            if (oNode != null)
            {
                this.AdditionalFields.LoadSerialization(oNode);
            }
            oNode = node.SelectSingleNode("CustomFields");
            if (oNode != null)
            {
                this.QuoteCustomFields.LoadSerialization(oNode);
            }
            oNode = node.SelectSingleNode("QuotePayments");
            if (oNode != null)
            {
                this.QuotePayments.LoadSerialization(oNode);
            }
            // Each child of LineItemMasters becomes a StandardLineItemMaster, read by that class's
            // own node loader.
            oNode = node.SelectSingleNode("LineItemMasters");
            if (oNode != null)
            {
                this.LineItemMasters.LoadSerialization(oNode);
            }
        }
    }
}
