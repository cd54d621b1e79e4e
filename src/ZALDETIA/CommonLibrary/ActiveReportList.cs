/*
 * Keeps a list of ActiveReport items and turns it into XML and back. GetSerialization nests each
 * report's own XML under one activereports root; LoadSerialization parses such text and appends
 * one ActiveReport per child of the root.
 */
using ZALDETIA.CommonLibrary;
using System;
using System.Xml;
using System.Collections.Generic;
using System.Text;

namespace ZALDETIA.CommonLibrary
{
    public class ActiveReportList : List<ActiveReport>
    {
        public ActiveReportList()
        { }

        public ActiveReportList(IEnumerable<ActiveReport> data)
        {
            AddRange(data);
        }

        public ActiveReportList(ActiveReport[] data)
        {
            AddRange(data);
        }

        public ActiveReportList(System.Array data)
        {
            // An element that is not an ActiveReport throws InvalidCastException, leaving the
            // elements before it already added.
            foreach (ActiveReport information in data) Add(information);
        }

        public string GetSerialization()
        {
            var builder = new StringBuilder();
            var writer = XmlWriter.Create(builder, XmlSettingHelper.GetSettings());
            writer.WriteStartElement("activereports");
            foreach (ActiveReport report in this)
            {
                // WriteRaw inserts the report's text unescaped, making it a child of the root.
                writer.WriteRaw(report.GetSerialization());
            }
            writer.WriteEndElement();
            writer.Flush();
            writer.Close();
            return builder.ToString();
        }

        public void LoadSerialization(string sXML)
        {
            var document = new XmlDocument();
            document.LoadXml(sXML);
            // Existing items stay; loaded ones are appended after them.
            foreach (XmlNode reportNode in document.DocumentElement.ChildNodes)
            {
                var node = new ActiveReport();
                node.LoadSerialization(reportNode.OuterXml);
                Add(node);
            }
        }
    }
}
