/*
 * Converts payment records to XML and back. Each StandardQuotePayment writes a Payment element
 * with an amount, description, integration id, a date kept to the day and three integer codes, and
 * it reads them back from a node by element name. StandardQuotePaymentList writes its payments
 * inside a QuotePayments element and rebuilds one payment per child node, appending to any it
 * already holds. The amount and date use the invariant culture both when written and when read.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Globalization;

namespace ZALDETIA.DealerIntegration.Framework
{
    public class StandardQuotePayment
    {
        private const string ZERO = "0";

        public float Amount { get; set; }
        public string Description { get; set; }
        public string IntegrationID { get; set; }
        public DateTime Date { get; set; }
        public Int32 PaymentType { get; set; }
        public Int32 PaymentStatus { get; set; }
        public Int32 VoidStatus { get; set; }

        public void GetSerialization(XmlWriter oWriter)
        {
            System.IFormatProvider format = CultureInfo.InvariantCulture;
            bool suppressCData = false;

            oWriter.WriteStartElement("Payment");
            CommonFunctions.WriteElement(oWriter, "Amount", this.Amount.ToString(format), suppressCData, ZERO);
            CommonFunctions.WriteElement(oWriter, "Description",this.Description,suppressCData);
            CommonFunctions.WriteElement(oWriter, "IntegrationID", this.IntegrationID, suppressCData);
            // Only the calendar day is written, so any time of day is dropped and reads back as
            // midnight.
            CommonFunctions.WriteElement(oWriter, "Date", this.Date.ToString("yyyy-MM-dd", format), suppressCData);
            // The integer codes are written with ToString() and read with Int32.TryParse, neither
            // with a provider, so both sides follow the current culture.
            CommonFunctions.WriteElement(oWriter, "PaymentType", this.PaymentType.ToString(), suppressCData,ZERO);
            CommonFunctions.WriteElement(oWriter, "PaymentStatus", this.PaymentStatus.ToString(), suppressCData,ZERO);
            CommonFunctions.WriteElement(oWriter, "VoidStatus", this.VoidStatus.ToString(), suppressCData,ZERO);
            oWriter.WriteEndElement();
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

        public void LoadSerialization(XmlNode node)
        {
            XmlNode oNode;
            Int32 iTemp;
            
            System.IFormatProvider format = CultureInfo.InvariantCulture;
           

            oNode = node.SelectSingleNode("Amount");
            float flTemp;
            // The amount is parsed under NumberStyles.Currency with the invariant culture, so
            // "1,250.75" gives 1250.75. A failed parse keeps the old amount.
            if (oNode != null && float.TryParse (oNode.InnerText,NumberStyles.Currency,format, out flTemp))
            {
                this.Amount = flTemp;
            }
            oNode = node.SelectSingleNode("Description");
            if (oNode != null)
            {
                this.Description = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("IntegrationID");
            if (oNode != null)
            {
                this.IntegrationID = oNode.InnerText;
            }
            oNode = node.SelectSingleNode("Date");
            if (oNode != null)
            {
                // ParseExact throws FormatException unless the text is exactly in yyyy-MM-dd form.
                // An empty Date element therefore stops the load, and fields read earlier stay
                // set.
                this.Date = DateTime.ParseExact(oNode.InnerText, "yyyy-MM-dd",format) ;
            }
            oNode = node.SelectSingleNode("PaymentType");
            if (oNode != null && Int32.TryParse (oNode.InnerText,out iTemp))
            {
                this.PaymentType = iTemp;
            }
            oNode = node.SelectSingleNode("PaymentStatus");
            if (oNode != null && Int32.TryParse(oNode.InnerText, out iTemp))
            {
                this.PaymentStatus = iTemp;
            }
            oNode = node.SelectSingleNode("VoidStatus");
            if (oNode != null && Int32.TryParse(oNode.InnerText, out iTemp))
            {
                this.VoidStatus = iTemp;
            }
        }
    }

    public class StandardQuotePaymentList : List<StandardQuotePayment>
    {
        public void GetSerialization(XmlWriter oWriter)
        {
            oWriter.WriteStartElement("QuotePayments");

            foreach (StandardQuotePayment oItem in this)
            {
                oItem.GetSerialization(oWriter);
            }

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.XmlResolver = null;
            oDoc.LoadXml(serialization);
            LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            if (node != null)
            {
                // Each child node becomes one payment, appended after any existing entries. A null
                // node leaves the list unchanged.
                foreach (XmlNode oNode in node.ChildNodes)
                {
                    StandardQuotePayment oItem = new StandardQuotePayment();
                    oItem.LoadSerialization(oNode);
                    this.Add(oItem);
                }
            }
        }
    }
}
