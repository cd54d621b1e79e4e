/*
 * Keeps a template's numeric ID and its quote's Guid, and turns them into and out of a small XML
 * text. GetSerialization writes a Template root with TemplateID and QuoteID children, and
 * LoadSerialization reads the same shape back into an existing object. Loading sets only the
 * fields it can parse, so a missing or malformed child keeps the earlier value.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A quote template, found by its ID or by the quote it is attached to. Its XML travels inside
    /// the remote-data request and response classes (SaveTemplateInputParams, GetTemplateBy...).
    /// </summary>
    public class clsTemplate
    {
        public int TemplateID { get; set; }
        public Guid QuoteID { get; set; }

        #region XML Serialization
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            using (XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings()))
            {
                xml.WriteStartElement("Template");

                xml.WriteStartElement("TemplateID");
                // Invariant formatting keeps the digits free of local group separators, so the
                // invariant parse in LoadSerialization reads them back.
                xml.WriteString(this.TemplateID.ToString(ifp));
                xml.WriteEndElement();

                xml.WriteStartElement("QuoteID");
                xml.WriteString(this.QuoteID.ToString());
                xml.WriteEndElement();

                xml.WriteEndElement();
                xml.Flush();
            }
            return sb.ToString();
        }

        public void LoadSerialization(string serialization)
        {
            if (string.IsNullOrEmpty(serialization))
            {
                return;
            }
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(serialization);

            // SelectSingleNode with a bare name looks only at direct children of the root; for
            // example, <Template><TemplateID>12</TemplateID></Template> sets TemplateID to 12.
            XmlNode n = doc.DocumentElement.SelectSingleNode("TemplateID");
            int templateID;
            if (n != null && int.TryParse(n.InnerText, NumberStyles.Integer, CultureInfo.InvariantCulture, out templateID))
            {
                this.TemplateID = templateID;
            }
            n = doc.DocumentElement.SelectSingleNode("QuoteID");
            Guid quoteID;
            if (n != null && Guid.TryParse(n.InnerText, out quoteID))
            {
                this.QuoteID = quoteID;
            }
        }
        #endregion
    }
}
