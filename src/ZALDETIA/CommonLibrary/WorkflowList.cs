/*
 * Keeps a collection of workflows with lookup by WorkflowID or by name, plus XML and binary
 * serialization of the whole set. In XML a WorkflowList element wraps each workflow's own XML.
 * Loading replaces the contents with one Workflow per child node of that root.
 */
using System;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    public class WorkflowList : AWTSBinarySerializationList<Workflow>
    {
        /// <summary>
        /// Looks up by WorkflowID, not by position, using a linear scan that returns the first
        /// match or null. Unsaved workflows all have ID 0, so 0 finds only the first of them.
        /// </summary>
        public Workflow this[int id]
        {
            get
            {
                foreach (Workflow item in this)
                {
                    if (item.WorkflowID == id)
                        return item;
                }
                return null;
            }
        }
        /// <summary>
        /// The name match is exact and case-sensitive, and returns the first match or null.
        /// </summary>
        public Workflow this[string name]
        {
            get
            {
                foreach (Workflow item in this)
                {
                    if (item.Name == name)
                        return item;
                }
                return null;
            }
        }
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            xml.WriteStartElement("WorkflowList");

            foreach (Workflow item in this)
            {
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
            doc.LoadXml(sXML);
            XmlElement root = doc.DocumentElement;

            this.Clear();
            foreach (XmlNode n in root.ChildNodes)
            {
                Workflow item = new Workflow();
                item.LoadSerialization(n);
                this.Add(item);
            }
        }

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!
        protected override Int16 BinarySerializeVersion
        {
            get
            {
                return WorkflowList.m_iBinarySerializeVersion;
            }
        }
        protected override Type ChildObjectType
        {
            get
            {
                return typeof(Workflow);
            }
        }
        #endregion
    }
}
