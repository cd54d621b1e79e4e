/*
 * Keeps an ordered list of WorkflowTask items and writes it as one WorkflowTaskList element around
 * each task's own XML. It rebuilds the list from such text. The base list handles binary form,
 * using the version and element type this class supplies.
 */
using System;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    // use this item to hold a list of workflow tasks
    public class WorkflowTaskList : AWTSBinarySerializationList<WorkflowTask>
    {
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            xml.WriteStartElement("WorkflowTaskList");

            foreach (WorkflowTask item in this)
            {
                // The shared writer settings omit the XML declaration, which is what lets each
                // task's text be inserted raw.
                xml.WriteRaw(item.GetSerialization());
            }

            xml.WriteEndElement();
            xml.Flush();
            xml.Close();

            return sb.ToString();
        }

        public void LoadSerialization(string sXML)
        {
            XmlDocument doc = new XmlDocument();
            // Parsing happens before the list is cleared, so text that fails to parse throws and
            // keeps the existing tasks.
            doc.LoadXml(sXML);

            this.Clear();
            // Each child of the root element is loaded as a task, in document order, whatever its
            // element name.
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                WorkflowTask item = new WorkflowTask();
                item.LoadSerialization(n);
                this.Add(item);
            }
        }

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!
        protected override Int16 BinarySerializeVersion
        {
            get { return WorkflowTaskList.m_iBinarySerializeVersion; }
        }
        protected override Type ChildObjectType
        {
            // The base list is told to deal with WorkflowTask elements, the same type as the
            // generic argument.
            get { return typeof(WorkflowTask); }
        }
        #endregion
    }
}
