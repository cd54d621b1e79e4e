using System;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.RemoteDataAccess
{
    /// <summary>
    /// Response for a fetch of one template by its ID; the template travels as its own serialized
    /// XML, escaped as the text of a single Template element.
    /// </summary>
    public class GetTemplateByIDOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "GetTemplateByIDOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public clsTemplate Template { get; set; }

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public GetTemplateByIDOutputParams()
        {
            Template = new clsTemplate();
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="template"></param>
        public GetTemplateByIDOutputParams(clsTemplate template)
        {
            // No null check: GetSerialization and LoadSerialization both dereference Template.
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

                objXmlWriter.WriteStartElement(GetTemplateByIDOutputParams.SerializationName);
                objXmlWriter.WriteAttributeString("version", SerializationVersion.ToString());

                objXmlWriter.WriteStartElement("Template");
                // WriteString escapes the nested XML, so the template arrives as plain text and
                // must be parsed again by its own LoadSerialization.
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

            // Only element children are read, so whitespace, comments and unknown elements are
            // skipped; a repeated element overwrites the earlier value.
            foreach( XmlNode objNode in rootNode.ChildNodes )
            {
                if( objNode.NodeType == XmlNodeType.Element )
                {
                    switch( objNode.Name )
                    {
                        case "Template":
                            // InnerText unescapes the nested template XML; a null Template here,
                            // set through the second constructor, throws.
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
    /// Response for a template save: a success flag and, when one was created, the new template ID.
    /// </summary>
    public class SaveTemplateOutputParams
    {
        /// <summary>
        /// The serialization name for this class.
        /// </summary>
        public const string SerializationName = "SaveTemplateOutputParams";
        /// <summary>
        /// The serialization version of this class.  Increment this number when changing the class.
        /// </summary>
        public const int SerializationVersion = 1;

        public bool Success {get; set;}
        public int? NewTemplateID {get; set;}

        #region Constructor
        /// <summary>
        /// Constructor
        /// </summary>
        public SaveTemplateOutputParams()
        {
            NewTemplateID = null;
            Success = false;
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

                objXmlWriter.WriteStartElement(SaveTemplateOutputParams.SerializationName);
                objXmlWriter.WriteAttributeString("version", SerializationVersion.ToString());

                objXmlWriter.WriteStartElement("Success");
                objXmlWriter.WriteString(Success.ToString());
                objXmlWriter.WriteEndElement();

                // NewTemplateID is written only when set, so a null ID round-trips as a missing
                // element and stays null after loading.
                if (NewTemplateID.HasValue)
                {
                    objXmlWriter.WriteStartElement("NewTemplateID");
                    objXmlWriter.WriteString(NewTemplateID.Value.ToString());
                    objXmlWriter.WriteEndElement();
                }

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
                        case "Success":
                            // Convert.ToBoolean accepts "True" and "False" as written by
                            // bool.ToString, in any case; other text throws FormatException.
                            Success = Convert.ToBoolean(objNode.InnerText);
                            break;
                        case "NewTemplateID":
                            // Convert.ToInt32 parses with the current culture and throws on
                            // non-numeric text or values outside the int range.
                            NewTemplateID = Convert.ToInt32(objNode.InnerText);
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
