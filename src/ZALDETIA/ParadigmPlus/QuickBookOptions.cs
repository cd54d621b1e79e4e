/*
 * Holds the QuickBooks export settings and stores them as an XML file next to the assembly that
 * contains this class. The constructor sets defaults and then calls Load, so values found in the
 * file replace those defaults. Load requires four elements and treats three as optional. Save
 * writes all seven, so a file written by Save can be read back by Load.
 */
using System;
using System.Text;
using System.Xml;
using System.IO;
using System.Windows.Forms;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// Summary description for QuickBooksOptions.
    /// </summary>
    public class QuickBookOptions
    {
        private string sVendorID;
        private bool bCreatePO;
        private bool bCreateInvoice;
        private bool bCreateSalesOrder;
        /// <summary>
        /// The constructor does not set this field, so it stays null unless Load reads an itemname
        /// element.
        /// </summary>
        private string sItemName;
        private bool bUseLineItemProductCode;
        private bool bUseLineItemProductCodeForNonConfig;

        public QuickBookOptions()
        {
            sVendorID = "";
            bCreatePO = false;
            // Invoice creation is the only option switched on by default.
            bCreateInvoice = true;
            bCreateSalesOrder = false;
            bUseLineItemProductCode = false;
            bUseLineItemProductCodeForNonConfig = false;
            
            // Load runs after the defaults so file values win; with no file the defaults above
            // remain. Malformed XML or bad boolean text makes Load throw out of the constructor.
            Load();
        }

        public string VendorID
        {
            get { return sVendorID; }
            set { sVendorID = value;  }
        }

        public bool CreatePO
        {
            get { return bCreatePO; }
            set { bCreatePO = value; }
        }

        public bool CreateInvoice
        {
            get { return bCreateInvoice; }
            set { bCreateInvoice = value; }
        }

        public bool CreateSalesOrder
        {
            get { return bCreateSalesOrder; }
            set { bCreateSalesOrder = value; }
        }

        public string ItemName
        {
            get { return sItemName; }
            set { sItemName = value; }
        }

        public bool UseLineItemProductCode
        {
            get { return bUseLineItemProductCode; }
            set { bUseLineItemProductCode = value; }
        }

        public bool UseLineItemProductCodeForNonConfig
        {
            get { return bUseLineItemProductCodeForNonConfig; }
            set { bUseLineItemProductCodeForNonConfig = value; }
        }
  
        public void Load()
        {
            // The path comes from the assembly's directory, not the working directory. Save builds
            // the same path, and the two must match.
            string sFile = typeof(QuickBookOptions).Assembly.Location;
            sFile = Path.Combine(Path.GetDirectoryName(sFile), "QuickBooksExportOptions.config");

            if (File.Exists(sFile) == true)
            {
                using (XmlTextReader oReader = new XmlTextReader(sFile))
                {
                    // With no resolver, the reader does not fetch external resources such as DTDs
                    // named in the file.
                    oReader.XmlResolver = null;

                    XmlDocument oXMLDoc = new XmlDocument();
                    oXMLDoc.Load(oReader);

                    XmlNode oFields = oXMLDoc.DocumentElement;

                    // These four lowercase elements are required: if one is missing,
                    // SelectSingleNode returns null and reading InnerText throws a
                    // NullReferenceException.
                    VendorID = oFields.SelectSingleNode("vendorid").InnerText;
                    ItemName = oFields.SelectSingleNode("itemname").InnerText;

                    // bool.Parse ignores case and surrounding whitespace, so "true" and " False "
                    // both parse; any other text throws a FormatException.
                    bCreateInvoice = bool.Parse(oFields.SelectSingleNode("createinvoice").InnerText);
                    bCreatePO = bool.Parse(oFields.SelectSingleNode("createpo").InnerText);

                    // The last three elements are optional and matched case-sensitively in
                    // PascalCase, as Save writes them. When one is absent, the constructor's
                    // default stays.
                    XmlNode oTemp = oFields.SelectSingleNode("CreateSalesOrder");
                    if (oTemp != null) { bCreateSalesOrder = bool.Parse(oTemp.InnerText); }

                    oTemp = oFields.SelectSingleNode("UseLineItemProductCode");
                    if (oTemp != null) { bUseLineItemProductCode = bool.Parse(oTemp.InnerText); }

                    oTemp = oFields.SelectSingleNode("UseLineItemProductCodeForNonConfig");
                    if (oTemp != null) { bUseLineItemProductCodeForNonConfig = bool.Parse(oTemp.InnerText); }
                }
            }
        }

        public void Save()
        {
            string sFile = typeof(QuickBookOptions).Assembly.Location;
            sFile = Path.Combine(Path.GetDirectoryName(sFile), "QuickBooksExportOptions.config");

            if (File.Exists(sFile) == false)
            {
                using (File.Create(sFile))
                { }
            }

            // Opening the writer on a file name overwrites any earlier content, so each Save
            // replaces the whole file.
            using (XmlTextWriter oWriter = new XmlTextWriter(sFile, Encoding.ASCII))
            {
                oWriter.Formatting = System.Xml.Formatting.Indented;

                oWriter.WriteStartDocument();
                // Load does not check this root name; it reads children of whatever document
                // element it finds.
                oWriter.WriteStartElement("QuickBooksExportOptions");

                oWriter.WriteStartElement("vendorid");
                oWriter.WriteString(VendorID);
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("createpo");
                // bool.ToString writes "True" or "False", which bool.Parse in Load reads back.
                oWriter.WriteString(bCreatePO.ToString());
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("createinvoice");
                oWriter.WriteString(bCreateInvoice.ToString());
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("CreateSalesOrder");
                oWriter.WriteString(bCreateSalesOrder.ToString());
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("itemname");
                oWriter.WriteString(ItemName);
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("UseLineItemProductCode");
                oWriter.WriteString(UseLineItemProductCode.ToString());
                oWriter.WriteEndElement();

                oWriter.WriteStartElement("UseLineItemProductCodeForNonConfig");
                oWriter.WriteString(UseLineItemProductCodeForNonConfig.ToString());
                oWriter.WriteEndElement();

                oWriter.WriteEndElement();
                oWriter.WriteEndDocument();
                oWriter.Flush();
            }
        }
    }
}
