/*
 * Holds a workflow's task links and answers queries over them by task ID: exact lookup and removal
 * of one parent-to-child link, and the incoming or outgoing links of a task. It also deep-clones
 * the list and reads and writes XML in which a WorkflowLinkList element wraps each link's own XML.
 * It supplies the version and child type that its base list uses for binary serialization.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    // use this item to hold a list of workflowLinks
    public class WorkflowLinkList : AWTSBinarySerializationList<WorkflowLink>
    {
        /// <summary>
        /// Removes only the first link that matches both IDs, and leaves the list unchanged when
        /// none matches. Returning straight after the removal means the loop never continues over
        /// the altered list.
        /// </summary>
        public void Remove(int parentID, int childID)
        {
            foreach (WorkflowLink link in this)
            {
                if ((link.ParentID == parentID)
                    && (link.ChildID == childID))
                {
                    base.Remove(link);
                    return;
                }
            }
        }
        /// <summary>
        /// Returns the first link from parentID to childID, or null when none matches.
        /// </summary>
        public WorkflowLink GetLink(int parentID, int childID)
        {
            foreach (WorkflowLink link in this)
            {
                if ((link.ParentID == parentID) && (link.ChildID == childID))
                    return link;
            }
            return null;
        }

        /// <summary>
        /// Builds a new list of the links ending at childID, which is empty rather than null when
        /// there are none; this list itself is not changed.
        /// </summary>
        public WorkflowLinkList GetIncomingLinks(int childID)
        {
            WorkflowLinkList list = new WorkflowLinkList();
            foreach (WorkflowLink link in this)
            {
                if (link.ChildID == childID)
                    list.Add(link);
            }
            return list;
        }
        public WorkflowLinkList GetOutgoingLinks(int parentID)
        {
            WorkflowLinkList list = new WorkflowLinkList();
            foreach (WorkflowLink link in this)
            {
                if (link.ParentID == parentID)
                    list.Add(link);
            }
            return list;
        }
        public WorkflowLinkList Clone()
        {
            WorkflowLinkList oClone = new WorkflowLinkList();
            foreach (WorkflowLink oLink in this)
            {
                oClone.Add(oLink.Clone());
            }
            return oClone;
        }
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            xml.WriteStartElement("WorkflowLinkList");

            foreach (WorkflowLink item in this)
            {
                xml.WriteRaw(item.GetSerialization());
            }

            xml.WriteEndElement();
            xml.Flush();
            xml.Close();

            return sb.ToString();
        }

        /// <summary>
        /// Clears first, then makes a link from every child node of the root, so the list holds
        /// exactly the document's links in document order.
        /// </summary>
        public void LoadSerialization(string sXML)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(sXML);
            XmlElement root = doc.DocumentElement;

            this.Clear();
            foreach (XmlNode n in root.ChildNodes)
            {
                WorkflowLink item = new WorkflowLink();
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
                return WorkflowLinkList.m_iBinarySerializeVersion;
            }
        }
        protected override Type ChildObjectType
        {
            get
            {
                return typeof(WorkflowLink);
            }
        }
        #endregion
    }
}
