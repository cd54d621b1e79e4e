/*
 * Converts named extra fields to XML and back. An AdditionalField writes a Field element holding
 * FieldName and then either a plain Value or, when IsXML is set, an IsXML flag plus a Value
 * element that wraps the XMLValue node; reading reverses this. AdditionalFieldList wraps its
 * entries in an element named after the AdditionalFieldType it is given, and it rebuilds one entry
 * per child of a node. The string overloads parse the text into an XmlDocument and pass its root
 * element to the node overloads.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.DealerIntegration.Framework
{
    public class AdditionalField
    {
        public string FieldName { get; set; }
        public string Value { get; set; }
        public bool IsXML { get; set; }
        public XmlNode XMLValue { get; set; }

        public void GetSerialization(XmlWriter oWriter)
        {
            bool suppressCData = false;

            oWriter.WriteStartElement("Field");
            CommonFunctions.WriteElement(oWriter,"FieldName", this.FieldName, suppressCData);

            // IsXML is written only when true, so a plain field has no IsXML element and reads
            // back as false. XMLValue must be non-null whenever IsXML is set, because it is
            // written without a check.
            if (this.IsXML)
            {
                CommonFunctions.WriteElement(oWriter,"IsXML", this.IsXML.ToString(),suppressCData);
                oWriter.WriteStartElement("Value");
                XMLValue.WriteTo(oWriter);
                oWriter.WriteEndElement();
            }
            else
            {
                CommonFunctions.WriteElement(oWriter,"Value", this.Value,suppressCData);
            }

            oWriter.WriteEndElement();
        }

        public void LoadSerialization(string serialization)
        {
            XmlDocument oDoc = new XmlDocument();
            // Clearing XmlResolver stops LoadXml from resolving external resources such as DTDs
            // while it parses.
            oDoc.XmlResolver = null;
            oDoc.LoadXml(serialization);
            LoadSerialization(oDoc.DocumentElement);
        }

        public void LoadSerialization(XmlNode node)
        {
            XmlNode oNode;

            oNode = node.SelectSingleNode("FieldName");
            if (oNode != null)
            {
                this.FieldName = oNode.InnerText;
            }

            bool bInternalIsXML = false;
            oNode = node.SelectSingleNode("IsXML");
            if (oNode != null)
            {
                // Boolean.Parse accepts only True or False, in any case, and throws
                // FormatException for other text.
                bInternalIsXML = Boolean.Parse(oNode.InnerText);
            }

            oNode = node.SelectSingleNode("Value");
            if (oNode != null)
            {
                if (bInternalIsXML)
                {
                    foreach (XmlNode oChildNode in oNode.ChildNodes)
                    {
                        if (oChildNode.NodeType == XmlNodeType.Element)
                        {
                            this.XMLValue = oChildNode;
                            break;
                        }
                    }
                }
                else
                {
                    this.Value = oNode.InnerText;
                }
            }

            // IsXML ends true only if the flag was True and an element child was found. For
            // example, IsXML True with a Value holding only text leaves XMLValue null, so IsXML
            // becomes false and Value is not set either.
            this.IsXML = bInternalIsXML && this.XMLValue != null;


        }

    }

    public class AdditionalFieldList : List<AdditionalField>
    {
        public void GetSerialization(XmlWriter oWriter, AdditionalFieldType FieldType)
        {
            oWriter.WriteStartElement(FieldType.ToString());

            foreach (AdditionalField oItem in this)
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
                foreach (XmlNode oNode in node.ChildNodes)
                {
                    AdditionalField oField = new AdditionalField();
                    oField.LoadSerialization(oNode);
                    this.Add(oField);
                }
            }
        }

    }
}
