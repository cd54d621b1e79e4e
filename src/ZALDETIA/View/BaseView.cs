/*
 * Reads and writes a view's definition XML. SetDefinition takes the name, description and fields
 * from a View root with Field children and their Filter children. GetDefinition writes the same
 * shape back, so SetDefinition can read its output. ID is not part of the document.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.View
{
    /// <summary>
    /// A view read from its definition document:
    /// &lt;View Name=".." Description=".."&gt;&lt;Field BackendName=".." DBColumnName=".." DBTable=".."&gt;
    /// &lt;Filter Operator="=" Value=".."/&gt;&lt;/Field&gt;&lt;/View&gt;
    /// </summary>
    public class BaseView : IView
    {
        /// <summary>
        /// Starts with empty strings and an empty list, so GetDefinition works before any
        /// definition is loaded.
        /// </summary>
        public BaseView()
        {
            Name = "";
            Description = "";
            Fields = new List<ViewField>();
        }

        public int ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public List<ViewField> Fields { get; private set; }

        public void SetDefinition(string DefinitionXml)
        {
            XmlDocument oDoc = new XmlDocument();
            // With no resolver, external entities and DTD references in the document are not
            // fetched.
            oDoc.XmlResolver = null;
            // Malformed XML throws here, before any property changes, so a failed load leaves the
            // view as it was.
            oDoc.LoadXml(DefinitionXml);
            XmlElement oRoot = oDoc.DocumentElement;
            Name = oRoot.GetAttribute("Name");
            Description = oRoot.GetAttribute("Description");
            // A new list rather than a cleared one, so a list that a caller took from Fields
            // earlier keeps the old fields.
            Fields = new List<ViewField>();
            foreach (XmlElement oFieldNode in oRoot.SelectNodes("Field"))
            {
                ViewField oField = new ViewField();
                oField.BackendName = oFieldNode.GetAttribute("BackendName");
                oField.DBColumnName = oFieldNode.GetAttribute("DBColumnName");
                // Enum.Parse throws on a missing or unknown table name. Name and Description are
                // already replaced by then, and Fields holds only the fields read so far.
                oField.DBTable = (ViewFieldDBTable)Enum.Parse(typeof(ViewFieldDBTable), oFieldNode.GetAttribute("DBTable"));
                foreach (XmlElement oFilterNode in oFieldNode.SelectNodes("Filter"))
                {
                    ViewFieldFilter oFilter = new ViewFieldFilter();
                    // Without an Operator attribute the filter keeps the constructor's "=". A
                    // missing Value reads as empty.
                    if (oFilterNode.HasAttribute("Operator"))
                        oFilter.Operator = oFilterNode.GetAttribute("Operator");
                    oFilter.Value = oFilterNode.GetAttribute("Value");
                    oField.Filters.Add(oFilter);
                }
                Fields.Add(oField);
            }
        }

        public string GetDefinition()
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oRoot = oDoc.CreateElement("View");
            oRoot.SetAttribute("Name", Name ?? "");
            oRoot.SetAttribute("Description", Description ?? "");
            oDoc.AppendChild(oRoot);
            foreach (ViewField oField in Fields)
            {
                XmlElement oFieldNode = oDoc.CreateElement("Field");
                oFieldNode.SetAttribute("BackendName", oField.BackendName ?? "");
                oFieldNode.SetAttribute("DBColumnName", oField.DBColumnName ?? "");
                oFieldNode.SetAttribute("DBTable", oField.DBTable.ToString());
                foreach (ViewFieldFilter oFilter in oField.Filters)
                {
                    XmlElement oFilterNode = oDoc.CreateElement("Filter");
                    // A null operator is written as "=", the default SetDefinition assumes, so a
                    // round trip keeps the filter's meaning.
                    oFilterNode.SetAttribute("Operator", oFilter.Operator ?? "=");
                    oFilterNode.SetAttribute("Value", oFilter.Value ?? "");
                    oFieldNode.AppendChild(oFilterNode);
                }
                oRoot.AppendChild(oFieldNode);
            }
            return oDoc.OuterXml;
        }
    }
}
