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
            oDoc.XmlResolver = null;
            oDoc.LoadXml(DefinitionXml);
            XmlElement oRoot = oDoc.DocumentElement;
            Name = oRoot.GetAttribute("Name");
            Description = oRoot.GetAttribute("Description");
            Fields = new List<ViewField>();
            foreach (XmlElement oFieldNode in oRoot.SelectNodes("Field"))
            {
                ViewField oField = new ViewField();
                oField.BackendName = oFieldNode.GetAttribute("BackendName");
                oField.DBColumnName = oFieldNode.GetAttribute("DBColumnName");
                oField.DBTable = (ViewFieldDBTable)Enum.Parse(typeof(ViewFieldDBTable), oFieldNode.GetAttribute("DBTable"));
                foreach (XmlElement oFilterNode in oFieldNode.SelectNodes("Filter"))
                {
                    ViewFieldFilter oFilter = new ViewFieldFilter();
                    if (oFilterNode.HasAttribute("Operator"))
                        oFilter.Operator = oFilterNode.GetAttribute("Operator");
                    oFilter.Value = oFilterNode.GetAttribute("Value");
                    oField.Filters.Add(oFilter);
                }
                Fields.Add(oField);
            }
        }
    }
}
