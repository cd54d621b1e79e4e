using System;
using System.Text;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// One report definition of the scheduler's report list (a row of ReportingAR): its id, name,
    /// description, XML definition and record set pattern, and whether it is a sub report.
    /// Serialized as one activereport element, as ActiveReportList embeds it.
    /// </summary>
    public class ActiveReport
    {
        public ActiveReport()
        {
            ID = string.Empty;
            Name = string.Empty;
            Description = string.Empty;
            Definition = string.Empty;
            RecordSetPattern = string.Empty;
        }

        public string ID { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Definition { get; set; }
        public string RecordSetPattern { get; set; }
        public bool SubReport { get; set; }
        public Scheduling.UserTypeForReports ManufacturerOnly { get; set; }
        public Scheduling.ReportType ReportType { get; set; }

        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(sb, XmlSettingHelper.GetSettings()))
            {
                writer.WriteStartElement("activereport");
                writer.WriteElementString("ID", ID);
                writer.WriteElementString("Name", Name);
                writer.WriteElementString("Description", Description);
                writer.WriteElementString("Definition", Definition);
                writer.WriteElementString("RecordSetPattern", RecordSetPattern);
                writer.WriteElementString("SubReport", SubReport.ToString());
                writer.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// Loads the element GetSerialization wrote; a missing element leaves its field as it was.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument document = new XmlDocument();
            document.LoadXml(sXML);
            foreach (XmlNode node in document.DocumentElement.ChildNodes)
            {
                switch (node.Name)
                {
                    case "ID": ID = node.InnerText; break;
                    case "Name": Name = node.InnerText; break;
                    case "Description": Description = node.InnerText; break;
                    case "Definition": Definition = node.InnerText; break;
                    case "RecordSetPattern": RecordSetPattern = node.InnerText; break;
                    case "SubReport": SubReport = Convert.ToBoolean(node.InnerText); break;
                }
            }
        }
    }
}
