using System.Xml;

namespace ZALDETIA.PKTesting
{
    /// <summary>
    /// The settings of a product-knowledge (PK) test case: the catalogue folder under test and
    /// whether price overrides of the quote's lines are kept when the lines are brought to it.
    /// Saved as XML (PKTestThread.oPKTestingClassXML).
    /// </summary>
    public class PkTestingClass
    {
        /// <summary>The catalogue (BrabeRen) folder the lines are tested against; empty: the installed one.</summary>
        public string BrabeRenPath { get; set; } = string.Empty;

        public bool KeepDealerPriceOverrides { get; set; }

        public bool KeepCustomerPriceOverrides { get; set; }

        public string GetSerialization()
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oRoot = oDoc.CreateElement("PkTestingClass");
            oDoc.AppendChild(oRoot);
            oRoot.SetAttribute("BrabeRenPath", this.BrabeRenPath);
            oRoot.SetAttribute("KeepDealerPriceOverrides", XmlConvert.ToString(this.KeepDealerPriceOverrides));
            oRoot.SetAttribute("KeepCustomerPriceOverrides", XmlConvert.ToString(this.KeepCustomerPriceOverrides));
            return oDoc.OuterXml;
        }

        public void LoadSerialization(string XML)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(XML);
            XmlElement oRoot = oDoc.DocumentElement;
            this.BrabeRenPath = oRoot.GetAttribute("BrabeRenPath");
            this.KeepDealerPriceOverrides = oRoot.GetAttribute("KeepDealerPriceOverrides") == "true";
            this.KeepCustomerPriceOverrides = oRoot.GetAttribute("KeepCustomerPriceOverrides") == "true";
        }
    
        /// <summary>The quote the cases run on (not part of the serialized settings).</summary>
        public ZALDETIA.CommonLibrary.Quotation.clsQuotation Quote { get; set; }
}
}
