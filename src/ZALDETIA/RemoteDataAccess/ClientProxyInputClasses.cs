using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.RemoteDataAccess
{
    /// <summary>
    /// Request to save a template; the template is carried as escaped XML text inside a Template
    /// element.
    /// </summary>
    public class SaveTemplateInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "SaveTemplateInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public clsTemplate Template { get; set; }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SaveTemplateInputParams()
        {
            Template = new clsTemplate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template"></param>
        public SaveTemplateInputParams(clsTemplate template)
        {
            this.Template = template;
        }
        #endregion Constructor

        #region Serialization
        // ==================================
        // Serialization and Deserialization
        // ==================================

        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using( XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(SaveTemplateInputParams.SerializationName);
                objXmlWriter.WriteAttributeString("version", SerializationVersion.ToString());

                objXmlWriter.WriteStartElement("Template");
                // The template's own serialization is embedded as text, not as child elements, so
                // the receiver must parse it in a second pass.
                objXmlWriter.WriteString(Template.GetSerialization());
                objXmlWriter.WriteEndElement();
                
                objXmlWriter.WriteEndElement();

                objXmlWriter.Flush();
            }

            strReturn = objBuilder.ToString();

            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "Template":
                            // A null Template, possible through the second constructor, makes this
                            // throw a NullReferenceException.
                            Template.LoadSerialization(objNode.InnerText);
                            break;
                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Request for the template attached to a quote, keyed by quote ID.
    /// </summary>
    public class GetTemplateByQuoteIDInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetTemplateByQuoteIDInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public Guid QuoteID { get; set; }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GetTemplateByQuoteIDInputParams()
        {}

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="gQuoteID"></param>
        public GetTemplateByQuoteIDInputParams(Guid gQuoteID)
        {
            this.QuoteID = gQuoteID;
        }
        #endregion Constructor

        #region Serialization
        // ==================================
        // Serialization and Deserialization
        // ==================================

        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using( XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetTemplateByQuoteIDInputParams.SerializationName);
                objXmlWriter.WriteAttributeString("version", SerializationVersion.ToString());

                objXmlWriter.WriteStartElement("QuoteID");
                // Guid.ToString writes the default 36-character hyphenated form, which the Guid
                // constructor below reads back.
                objXmlWriter.WriteString(QuoteID.ToString());
                objXmlWriter.WriteEndElement();

                objXmlWriter.WriteEndElement();

                objXmlWriter.Flush();
            }

            strReturn = objBuilder.ToString();

            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization( string xml )
        {
            if( string.IsNullOrEmpty( xml ) == true )
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml( xml );

            // Load it into memory
            this.LoadSerialization( objXmlDoc.DocumentElement );
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization( XmlNode rootNode )
        {
            if( rootNode == null )
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach( XmlNode objNode in rootNode.ChildNodes )
            {
                if( objNode.NodeType == XmlNodeType.Element )
                {
                    switch( objNode.Name )
                    {
                        case "QuoteID":
                            // The Guid constructor throws FormatException on empty or malformed
                            // text, unlike the TryParse used for other fields.
                            QuoteID = new Guid(objNode.InnerText);
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Response carrying the template found for a quote, as escaped XML text in a Template element.
    /// </summary>
    public class GetTemplateByQuoteIDOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetTemplateByQuoteIDOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public clsTemplate Template { get; set; }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GetTemplateByQuoteIDOutputParams()
        {
            Template = new clsTemplate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template"></param>
        public GetTemplateByQuoteIDOutputParams(clsTemplate template)
        {
            this.Template = template;
        }
        #endregion Constructor

        #region Serialization
        // ==================================
        // Serialization and Deserialization
        // ==================================

        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetTemplateByQuoteIDOutputParams.SerializationName);
                objXmlWriter.WriteAttributeString("version", SerializationVersion.ToString());

                objXmlWriter.WriteStartElement("Template");
                objXmlWriter.WriteString(Template.GetSerialization());
                objXmlWriter.WriteEndElement();

                objXmlWriter.WriteEndElement();

                objXmlWriter.Flush();
            }

            strReturn = objBuilder.ToString();

            return strReturn;
        }
        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "Template":
                            Template.LoadSerialization(objNode.InnerText);
                            break;
                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Request for installation categories; every field is optional on the wire and written only
    /// when it differs from its default.
    /// </summary>
    public class GetInstallationCategoriesInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallationCategoriesInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;
        public bool LoadCharges { get; set; }
        public int LicenseID {get; set;}
        public Guid? ClientID { get; set; }
        public List<Guid> ClientIDFilters {get; set;}
        public string CategoryName { get; set; }
        public bool UseLicenseFiltering {get; set;}

        /// <summary>
        /// Constructor
        /// </summary>
        public GetInstallationCategoriesInputParams()
        {}

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                // No version attribute is written for this class, unlike the template classes,
                // though SerializationVersion is declared.
                objXmlWriter.WriteStartElement(GetInstallationCategoriesInputParams.SerializationName);

                // False, zero, null and empty values are omitted, so the reader leaves those
                // properties at their defaults.
                if (LoadCharges == true)
                {
                    objXmlWriter.WriteStartElement("LoadCharges");
                    objXmlWriter.WriteString(LoadCharges.ToString());
                    objXmlWriter.WriteEndElement();
                }

                if (LicenseID != 0)
                {
                    objXmlWriter.WriteStartElement("LicenseID");
                    objXmlWriter.WriteString(LicenseID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                if (ClientID.HasValue == true)
                {
                    objXmlWriter.WriteStartElement("ClientID");
                    // ToString on the nullable gives the Guid text because HasValue was checked
                    // first.
                    objXmlWriter.WriteString(ClientID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                // An empty list is not written, so after loading ClientIDFilters is null rather
                // than empty.
                if (ClientIDFilters != null && ClientIDFilters.Count > 0)
                {
                    objXmlWriter.WriteStartElement("ClientIDFilters"); //open parent node
                    foreach (Guid g in ClientIDFilters)
                    {
                        // The child elements reuse the name ClientID; they sit under
                        // ClientIDFilters, so the top-level ClientID case never sees them.
                        objXmlWriter.WriteStartElement("ClientID"); //open child node
                        objXmlWriter.WriteString(g.ToString());
                        objXmlWriter.WriteEndElement(); // close child node
                    }
                    objXmlWriter.WriteEndElement(); // close parent node
                }

                //Category
                if (CategoryName != null)
                {
                    objXmlWriter.WriteStartElement("CategoryName");
                    objXmlWriter.WriteString(CategoryName);
                    objXmlWriter.WriteEndElement();
                }

                if (UseLicenseFiltering == true)
                {
                    objXmlWriter.WriteStartElement("UseLicenseFiltering");
                    objXmlWriter.WriteString(UseLicenseFiltering.ToString());
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;
            bool tempBool;
            int tempInt;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "LoadCharges":
                            // A value that fails to parse skips to the next node and keeps the
                            // current value; continue and break both lead to the next node here.
                            if (!bool.TryParse(objNode.InnerText, out tempBool))
                                continue;
                            LoadCharges = tempBool;
                            break;

                        case "LicenseID":
                            if (!int.TryParse(objNode.InnerText, out tempInt))
                                continue;
                            LicenseID = tempInt;
                            break;

                        case "UseLicenseFiltering":
                            if (!bool.TryParse(objNode.InnerText, out tempBool))
                                continue;
                            UseLicenseFiltering = tempBool;
                            break;

                        case "ClientID":
                            // An empty ClientID element is ignored; non-empty malformed text
                            // throws FormatException from the Guid constructor.
                            if (string.IsNullOrEmpty(objNode.InnerText))
                                continue;
                            ClientID = new Guid(objNode.InnerText);
                            break;

                        case "ClientIDFilters":
                            // Filters are appended to any existing list, so loading twice into one
                            // object duplicates entries.
                            if (ClientIDFilters == null)
                            {
                                ClientIDFilters = new List<Guid>();
                            }
                            // Every child node is parsed as a Guid, including whitespace text
                            // nodes if the document keeps them, which would throw.
                            foreach (XmlNode node in objNode)
                            {
                                ClientIDFilters.Add(new Guid(node.InnerText));
                            }
                            break;

                        case "CategoryName":
                            CategoryName = objNode.InnerText;
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Response holding installation categories as a single compressed string, passed through
    /// without decoding.
    /// </summary>
    public class GetInstallationCategoriesOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallationCategoriesOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public string CategoriesCompressed {get; set;}

        /// <summary>
        /// Constructor
        /// </summary>
        public GetInstallationCategoriesOutputParams()
        {}

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetInstallationCategoriesOutputParams.SerializationName);

                // A null or empty string writes no element and so loads back as null.
                if (!string.IsNullOrEmpty(CategoriesCompressed))
                {
                    objXmlWriter.WriteStartElement("CategoriesCompressed");
                    objXmlWriter.WriteString(CategoriesCompressed);
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                         case "CategoriesCompressed":
                            CategoriesCompressed = objNode.InnerText;
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Request for all installation charges, optionally filtered by license, client and charge
    /// name; defaults are omitted from the XML.
    /// </summary>
    public class GetInstallationChargesAllInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallationChargesAllInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public int LicenseID { get; set; }
        public bool UseLicenseFiltering { get; set; }
        public Guid? ClientID { get; set; }
        public string ChargeName {get; set;}

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using( XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetInstallationChargesAllInputParams.SerializationName);

                // A LicenseID of zero is not written, so zero and absent mean the same to the
                // reader.
                if( LicenseID != 0)
                {
                    objXmlWriter.WriteStartElement("LicenseID");
                    objXmlWriter.WriteString(LicenseID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                if (UseLicenseFiltering == true)
                {
                    objXmlWriter.WriteStartElement("UseLicenseFiltering");
                    objXmlWriter.WriteString(UseLicenseFiltering.ToString());
                    objXmlWriter.WriteEndElement();
                }

                if (ClientID.HasValue == true)
                {
                    objXmlWriter.WriteStartElement("ClientID");
                    objXmlWriter.WriteString(ClientID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                if (ChargeName != null)
                {
                    objXmlWriter.WriteStartElement("ChargeName");
                    objXmlWriter.WriteString(ChargeName);
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization( string xml )
        {
            if( string.IsNullOrEmpty( xml ) == true )
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml( xml );

            // Load it into memory
            this.LoadSerialization( objXmlDoc.DocumentElement );
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization( XmlNode rootNode )
        {
            if( rootNode == null )
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;
            bool tempBool;
            int tempInt;

            foreach( XmlNode objNode in rootNode.ChildNodes )
            {
                if( objNode.NodeType == XmlNodeType.Element )
                {
                    switch( objNode.Name )
                    {
                        case "LicenseID":
                            if (!int.TryParse(objNode.InnerText, out tempInt))
                                continue;
                            LicenseID = tempInt;
                            break;

                        case "UseLicenseFiltering":
                            if (!bool.TryParse(objNode.InnerText, out tempBool))
                                continue;
                            UseLicenseFiltering = tempBool;
                            break;

                        case "ClientID":
                            // An empty ClientID element leaves ClientID null; malformed non-empty
                            // text throws.
                            if(string.IsNullOrEmpty(objNode.InnerText))
                                continue;
                            ClientID = new Guid(objNode.InnerText);
                            break;

                        case "ChargeName":
                            ChargeName = objNode.InnerText;
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Response holding all installation charges as one compressed string, passed through
    /// unchanged.
    /// </summary>
    public class GetInstallationChargesAllOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallationChargesAllOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;
        public string InstallChargesCompressed {get; set;}

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using( XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetInstallationChargesAllOutputParams.SerializationName);

                if(!string.IsNullOrEmpty(InstallChargesCompressed))
                {
                    objXmlWriter.WriteStartElement("InstallChargesCompressed");
                    objXmlWriter.WriteString(InstallChargesCompressed);
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization( string xml )
        {
            if( string.IsNullOrEmpty( xml ) == true )
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml( xml );

            // Load it into memory
            this.LoadSerialization( objXmlDoc.DocumentElement );
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization( XmlNode rootNode )
        {
            if( rootNode == null )
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach( XmlNode objNode in rootNode.ChildNodes )
            {
                if( objNode.NodeType == XmlNodeType.Element )
                {
                    switch( objNode.Name )
                    {
                        case "InstallChargesCompressed":
                            InstallChargesCompressed = objNode.InnerText;
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
    /// <summary>
    /// Request for installation charges of one quote in a given user context.
    /// </summary>
    public class GetInstallChargesForQuoteInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallChargesForQuoteInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public Guid QuoteID { get; set; }
        public UserContexts UserContext {get; set;}

        #region Serialization
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetInstallChargesForQuoteInputParams.SerializationName);

                // An empty QuoteID is omitted, and the reader then leaves QuoteID as Guid.Empty.
                if (QuoteID != Guid.Empty)
                {
                    objXmlWriter.WriteStartElement("QuoteID");
                    objXmlWriter.WriteString(QuoteID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                // The enum travels as its integer value; the zero member is never written and is
                // the value after loading when the element is absent.
                if (Convert.ToInt32(UserContext) != 0)
                {
                    objXmlWriter.WriteStartElement("UserContext");
                    objXmlWriter.WriteString(Convert.ToInt32(UserContext).ToString());
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;
            int tempUserContext;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "QuoteID":
                            QuoteID = new Guid(objNode.InnerText);
                            break;

                        case "UserContext":
                            if (int.TryParse(objNode.InnerText, out tempUserContext))
                            {
                                // Any parsed integer is cast to the enum, including values that
                                // match no defined member.
                                UserContext = (UserContexts)tempUserContext;
                            }
                            break;
                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization

        public GetInstallChargesForQuoteInputParams()
        {}
    }
    /// <summary>
    /// Response holding one quote's installation charges as a compressed string.
    /// </summary>
    public class GetInstallChargesForQuoteOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetInstallChargesForQuoteOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public string InstallChargesCompressed {get; set;}
        #region Serialization
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetInstallChargesForQuoteOutputParams.SerializationName);

                if (!string.IsNullOrEmpty(InstallChargesCompressed))
                {
                    objXmlWriter.WriteStartElement("InstallChargesCompressed");
                    objXmlWriter.WriteString(InstallChargesCompressed);
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                            case "InstallChargesCompressed":
                                InstallChargesCompressed = objNode.InnerText;
                                break;
                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }
        #endregion Serialization
        public GetInstallChargesForQuoteOutputParams()
        { }
    }

    /// <summary>
    /// Request for details of one line item, keyed by its ID; Guid.Empty is not written.
    /// </summary>
    public class GetLineItemInfoInputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetLineItemInfoInputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public Guid LineItemID { get; set; }

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetLineItemInfoInputParams.SerializationName);

                if (LineItemID != Guid.Empty)
                {
                    objXmlWriter.WriteStartElement("LineItemID");
                    objXmlWriter.WriteString(LineItemID.ToString());
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "LineItemID":
                            // Malformed or empty LineItemID text throws FormatException from the
                            // Guid constructor.
                            LineItemID = new Guid(objNode.InnerText);
                            break;

                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }

    /// <summary>
    /// Response with a line item's number, description and whether it is a child line.
    /// </summary>
    public class GetLineItemInfoOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetLineItemInfoOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        #region Properties
        public string LineNumber {get; set; }
        public string LineDescription {get; set; }
        public bool IsChildLine {get; set;}
        #endregion Properties

        #region Serialization
        /// <summary>
        /// Serialize all of the important properties into an XML string, and return that string.
        /// </summary>
        /// <returns></returns>
        public string GetSerialization()
        {
            string strReturn = string.Empty;

            XmlWriterSettings objXmlWriterSettings = XmlSettingHelper.GetSettings();
            StringBuilder objBuilder = new StringBuilder();

            using (XmlWriter objXmlWriter = XmlWriter.Create(objBuilder, objXmlWriterSettings))
            {
                // Get a current culture for serialization
                CultureInfo currentCulture = CultureInfo.InvariantCulture;

                objXmlWriter.WriteStartElement(GetLineItemInfoOutputParams.SerializationName);

                // Null and empty strings are both omitted, so an empty value loads back as null.
                if (!string.IsNullOrEmpty(LineNumber))
                {
                    objXmlWriter.WriteStartElement("LineNumber");
                    objXmlWriter.WriteString(LineNumber);
                    objXmlWriter.WriteEndElement();
                }

                if (!string.IsNullOrEmpty(LineDescription))
                {
                    objXmlWriter.WriteStartElement("LineDescription");
                    objXmlWriter.WriteString(LineDescription);
                    objXmlWriter.WriteEndElement();
                }

                // Only true is written; a missing IsChildLine element leaves the property false.
                if (IsChildLine == true)
                {
                    objXmlWriter.WriteStartElement("IsChildLine");
                    objXmlWriter.WriteString(IsChildLine.ToString());
                    objXmlWriter.WriteEndElement();
                }

                objXmlWriter.WriteEndElement();
            }

            strReturn = objBuilder.ToString();
            return strReturn;
        }

        /// <summary>
        /// Load settings from an xml string.
        /// </summary>
        /// <param name="xml">XML formatted string that contains save data for this object.</param>
        public void LoadSerialization(string xml)
        {
            if (string.IsNullOrEmpty(xml) == true)
            {
                return;
            }

            // Load the XML
            XmlDocument objXmlDoc = new XmlDocument();
            objXmlDoc.LoadXml(xml);

            // Load it into memory
            this.LoadSerialization(objXmlDoc.DocumentElement);
        }

        /// <summary>
        /// Load settings from an xml file.
        /// </summary>
        /// <param name="rootNode">Root XML node. XML node that is the head node for an XML serialized document.</param>
        public void LoadSerialization(XmlNode rootNode)
        {
            if (rootNode == null)
            {
                return;
            }

            // Get a current culture for serialization
            CultureInfo currentCulture = CultureInfo.InvariantCulture;
            bool tempBool;

            foreach (XmlNode objNode in rootNode.ChildNodes)
            {
                if (objNode.NodeType == XmlNodeType.Element)
                {
                    switch (objNode.Name)
                    {
                        case "LineNumber":
                            LineNumber = objNode.InnerText;
                            break;
                        case "LineDescription":
                            LineDescription = objNode.InnerText;
                            break;
                        case "IsChildLine":
                            // Unparseable text leaves IsChildLine unchanged instead of throwing.
                            if (bool.TryParse(objNode.InnerText, out tempBool))
                            {
                                IsChildLine = tempBool;
                            }
                            break;
                        default:
                            // Ignore any nodes we don't understand
                            break;
                    }
                }
            }
        }

        #endregion Serialization
    }
}
