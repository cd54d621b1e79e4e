/*
 * Models a workflow definition made of scalar settings, four key lists (order types, business
 * segments, client GUIDs and group IDs) and nested task, link and step lists. Clone builds a
 * derived copy that points back to its source through ParentID and ParentName. GetAssociations
 * expands the key lists into one association per combination. The object round-trips through XML
 * and through the binary writer and reader of its base class, and both paths hand the nested lists
 * to their own serialization methods. The binary path only works while its write order and read
 * order match field for field.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using System.Globalization;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The instance owns its nested lists. The Tasks, TaskLinks and Steps setters replace those
    /// objects, while the four key lists have only getters and are changed in place.
    /// </summary>
    public class Workflow : AWTSBinarySerialization
    {
        #region Private Declarations
        /// <summary>
        /// Written first in the binary stream and compared first on load; any other value there
        /// makes LoadBinarySerialization throw before a field is read.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!
        #region Private Data Fields
        private int m_iWorkflowID;
        private string m_sName;
        /// <summary>
        /// When the workflow is made by Clone, this holds the WorkflowID of the source workflow;
        /// the constructor sets it to 0.
        /// </summary>
        private int m_iParentID;
        private int m_iNumDays;
        /// <summary>
        /// When the workflow is made by Clone, this holds the source workflow's Name; the
        /// constructor leaves it empty.
        /// </summary>
        private string m_sParentName;
        private bool m_bOrderTypeDefault;
        private bool m_bBusSegDefault;
        private bool m_bClientDefault;
        private bool m_bEmailSubmitter;
        private bool m_bIsCustomProcessWF;
        private List<int> m_alOrderTypes;
        private List<int> m_alBusinessSegments;
        /// <summary>
        /// Client keys. Clone leaves these, and ClientDefault, at the new instance's constructor
        /// values.
        /// </summary>
        private List<Guid> m_alClients;
        private List<int> m_alGroupIDs;
        private WorkflowTaskList m_alTasks;
        private WorkflowLinkList m_alLinks;
        private WorkflowStepList m_alSteps;
        #endregion
        #endregion
        #region Public Methods
        // constructor
        public Workflow()
        {
            // The ID starts at 0 and the name at a placeholder, and the three default flags stay
            // false. Every list starts empty but non-null, which the loaders need because they
            // call Clear and LoadSerialization on these objects.
            m_iWorkflowID = 0;
            m_sName = "New Workflow";
            m_iParentID = 0;
            m_iNumDays = 0;
            m_sParentName = "";
            m_bEmailSubmitter = false;
            m_bIsCustomProcessWF = false;

            m_alOrderTypes = new List<int>();
            m_alBusinessSegments = new List<int>();
            m_alClients = new List<Guid>();
            m_alGroupIDs = new List<int>();
            m_alTasks = new WorkflowTaskList();
            m_alLinks = new WorkflowLinkList();
            m_alSteps = new WorkflowStepList();
        }
        public override string ToString()
        {
            return m_sName;
        }
        /// <summary>
        /// Makes a new, unsaved workflow derived from this one. It keeps ID 0 and the name "New
        /// Workflow", copies the two non-client defaults, the order-type, segment and group keys,
        /// and clones of every step, task and link, then records this workflow as its parent.
        /// NumberOfDays, EmailSubmitter, IsCustomProcessWF, ClientDefault and Clients stay at
        /// constructor values.
        /// </summary>
        public Workflow Clone()
        {
            Workflow oClone = new Workflow();

            oClone.OrderTypeDefault = this.OrderTypeDefault;
            oClone.BusinessSegmentDefault = this.BusinessSegmentDefault;

            // the client default and clients are not cloned.  The workflow uses its own.

            oClone.OrderTypes.AddRange(this.OrderTypes);
            oClone.BusinessSegments.AddRange(this.BusinessSegments);

            // The parent is this workflow, so a clone of a clone points at its immediate source,
            // not at the first workflow in the chain.
            oClone.ParentID = this.WorkflowID;
            oClone.ParentName = this.Name;

            // Steps go through AddStep, so the cloned steps get Order 1, 2, 3 in this list's
            // iteration order, replacing any Order the step clones carry.
            foreach (WorkflowStep oStep in m_alSteps)
            {
                oClone.AddStep(oStep.Clone());
            }

            oClone.GroupIDs.AddRange(m_alGroupIDs);

            foreach (WorkflowTask oTask in m_alTasks)
            {
                oClone.AddTask(oTask.Clone());
            }
            foreach (WorkflowLink oLink in m_alLinks)
            {
                oClone.AddLink(oLink.Clone());
            }
            return oClone;
        }
        /// <summary>
        /// Only the group's ID is stored, and duplicates are not checked, so adding the same group
        /// twice records its ID twice.
        /// </summary>
        public virtual void AddGroup(WorkflowGroup oGroup)
        {
            this.m_alGroupIDs.Add(oGroup.GroupID);
        }
        /// <summary>
        /// Order is set to the count after the append, which gives 1-based positions: with two
        /// steps already present, the third gets Order 3.
        /// </summary>
        public virtual void AddStep(WorkflowStep oStep)
        {
            this.Steps.Add(oStep);
            oStep.Order = this.Steps.Count;
        }

        /// <summary>
        /// Plain appends with no ordering or duplicate check, unlike AddStep, which also numbers
        /// the step.
        /// </summary>
        public void AddTask(WorkflowTask oTask)
        {
            this.Tasks.Add(oTask);
        }
        public void AddLink(WorkflowLink oLink)
        {
            this.TaskLinks.Add(oLink);
        }

        /// <summary>
        /// Builds the cross product of order types, business segments and clients, one association
        /// per triple, each tagged with this workflow's name. With 2 order types, 3 segments and 1
        /// client it returns 2 × 3 × 1 = 6 associations, and if any of the three lists is empty it
        /// returns none. Client varies fastest and order type slowest, and duplicate keys yield
        /// duplicate associations. The default flags are not read here.
        /// </summary>
        public List<WorkflowAssociation> GetAssociations()
        {
            List<WorkflowAssociation> oReturn = new List<WorkflowAssociation>();
            foreach (int okey in this.m_alOrderTypes)
            {
                foreach (int bkey in this.m_alBusinessSegments)
                {
                    foreach (Guid clientkey in this.m_alClients)
                    {
                        WorkflowAssociation oAssoc = new WorkflowAssociation();
                        oAssoc.OrderType = okey;
                        oAssoc.BusinessSegment = bkey;
                        oAssoc.ClientID = clientkey;
                        oAssoc.WorkflowName = this.Name;
                        oReturn.Add(oAssoc);
                    }
                }
            }
            return oReturn;
        }
        #endregion
        #region Public Properties
        public Int32 NumberOfDays
        {
            get
            {
                return this.m_iNumDays;
            }
            set
            {
                this.m_iNumDays = value;
            }
        }
        /// <summary>
        /// The setter swaps the list object that both serialization paths write from and load into.
        /// </summary>
        public WorkflowLinkList TaskLinks
        {
            get
            {
                return this.m_alLinks;
            }
            set
            {
                this.m_alLinks = value;
            }
        }
        public WorkflowTaskList Tasks
        {
            get
            {
                return this.m_alTasks;
            }
            set
            {
                this.m_alTasks = value;
            }
        }
        /// <summary>
        /// Returns the live list, so callers change group membership by editing it in place.
        /// </summary>
        public List<Int32> GroupIDs
        {
            get
            {
                return this.m_alGroupIDs;
            }
        }
        public WorkflowStepList Steps
        {
            get
            {
                return this.m_alSteps;
            }
            set
            {
                this.m_alSteps = value;
            }
        }
        public string Name
        {
            get
            {
                return this.m_sName;
            }
            set
            {
                this.m_sName = value;
            }
        }
        public Int32 WorkflowID
        {
            get
            {
                return this.m_iWorkflowID;
            }
            set
            {
                this.m_iWorkflowID = value;
            }
        }
        public Int32 ParentID
        {
            get
            {
                return this.m_iParentID;
            }
            set
            {
                this.m_iParentID = value;
            }
        }
        public string ParentName
        {
            get
            {
                return this.m_sParentName;
            }
            set
            {
                m_sParentName = value;
            }
        }
        public bool OrderTypeDefault
        {
            get
            {
                return this.m_bOrderTypeDefault;
            }
            set
            {
                this.m_bOrderTypeDefault = value;
            }
        }
        public bool BusinessSegmentDefault
        {
            get
            {
                return this.m_bBusSegDefault;
            }
            set
            {
                this.m_bBusSegDefault = value;
            }
        }
        public bool ClientDefault
        {
            get
            {
                return this.m_bClientDefault;
            }
            set
            {
                this.m_bClientDefault = value;
            }
        }
        /// <summary>
        /// Live lists: editing them changes what GetAssociations returns and what gets serialized.
        /// </summary>
        public List<int> OrderTypes
        {
            get
            {
                return m_alOrderTypes;
            }
        }
        public List<int> BusinessSegments
        {
            get
            {
                return m_alBusinessSegments;
            }
        }
        public List<Guid> Clients
        {
            get
            {
                return m_alClients;
            }
        }
        public bool EmailSubmitter
        {
            get
            {
                return this.m_bEmailSubmitter;
            }
            set
            {
                this.m_bEmailSubmitter = value;
            }
        }
        public bool IsCustomProcessWF
        {
            get
            {
                return this.m_bIsCustomProcessWF;
            }
            set
            {
                this.m_bIsCustomProcessWF = value;
            }
        }
        #endregion
        #region XML Serialization
        /// <summary>
        /// Writes a Workflow element with one child per scalar, then a wrapper element for each key
        /// list, then the nested lists' own XML. Numbers use the invariant culture so they parse
        /// back the same on any machine. Booleans come out as "True" or "False", which
        /// Boolean.TryParse reads back.
        /// </summary>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            xml.WriteStartElement("Workflow");

            xml.WriteStartElement("WorkflowID");
            xml.WriteString(this.WorkflowID.ToString(ifp));
            xml.WriteEndElement();

            xml.WriteStartElement("Name");
            xml.WriteString(this.Name);
            xml.WriteEndElement();

            xml.WriteStartElement("ParentID");
            xml.WriteString(this.ParentID.ToString(ifp));
            xml.WriteEndElement();

            xml.WriteStartElement("NumberOfDays");
            xml.WriteString(this.NumberOfDays.ToString(ifp));
            xml.WriteEndElement();

            xml.WriteStartElement("ParentName");
            xml.WriteString(this.ParentName);
            xml.WriteEndElement();

            xml.WriteStartElement("OrderTypeDefault");
            xml.WriteString(this.OrderTypeDefault.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("BusinessSegmentDefault");
            xml.WriteString(this.BusinessSegmentDefault.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("ClientDefault");
            xml.WriteString(this.ClientDefault.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("EmailSubmitter");
            xml.WriteString(this.EmailSubmitter.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("IsCustomProcessWF");
            xml.WriteString(this.IsCustomProcessWF.ToString());
            xml.WriteEndElement();

            // Each key list gets its wrapper even when it is empty, so an empty list is written as
            // an empty element rather than left out.
            xml.WriteStartElement("OrderTypes");
            {
                foreach (int okey in m_alOrderTypes)
                {
                    xml.WriteStartElement("OrderType");
                    xml.WriteString(okey.ToString(ifp));
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();

            xml.WriteStartElement("BusinessSegments");
            {
                foreach (int okey in m_alBusinessSegments)
                {
                    xml.WriteStartElement("BusinessSegment");
                    xml.WriteString(okey.ToString(ifp));
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();

            xml.WriteStartElement("Clients");
            {
                foreach (Guid oKey in m_alClients)
                {
                    xml.WriteStartElement("Client");
                    // Guid.ToString gives the hyphenated form that the Guid string constructor in
                    // LoadSerialization accepts.
                    xml.WriteString(oKey.ToString());
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();

            xml.WriteStartElement("GroupIDs");
            {
                foreach (Int32 iKey in m_alGroupIDs)
                {
                    xml.WriteStartElement("GroupID");
                    xml.WriteString(iKey.ToString(ifp));
                    xml.WriteEndElement();
                }
            }
            xml.WriteEndElement();

            // write the tasks/links/steps
            xml.WriteRaw(this.Tasks.GetSerialization());
            xml.WriteRaw(this.TaskLinks.GetSerialization());
            xml.WriteRaw(this.Steps.GetSerialization());

            xml.WriteEndElement();
            // Flush and Close push buffered output into the StringBuilder; reading sb before this
            // could return incomplete XML.
            xml.Flush();
            xml.Close();

            return sb.ToString();
        }
        /// <summary>
        /// Malformed XML throws from LoadXml before any field of this workflow changes.
        /// </summary>
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }
        /// <summary>
        /// Reads child elements by name. For each scalar, a missing element or text that fails to
        /// parse leaves the current value untouched, so a partial document loaded over an existing
        /// workflow keeps its other settings. The four key lists are always cleared first, so they
        /// end up holding only what the document lists.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode n;
            IFormatProvider ifp = CultureInfo.InvariantCulture;

            n = node.SelectSingleNode("WorkflowID");
            Int32 iID;
            // NumberStyles.Integer allows surrounding whitespace and a leading sign. " 12 " sets
            // 12, while "12.0" or an empty element leaves WorkflowID as it was.
            if ((n != null)
                && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out iID))
            {
                this.WorkflowID = iID;
            }

            n = node.SelectSingleNode("Name");
            if (n != null)
            {
                // Text is trimmed on load, so leading or trailing spaces in a name do not survive
                // a round trip.
                this.Name = n.InnerText.ToString().Trim();
            }
            n = node.SelectSingleNode("ParentID");
            Int32 iParentID;
            if ((n != null)
                && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out iParentID))
            {
                this.ParentID = iParentID;
            }
            n = node.SelectSingleNode("NumberOfDays");
            Int32 iNumDays;
            if ((n != null)
                && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out iNumDays))
            {
                this.NumberOfDays = iNumDays;
            }
            n = node.SelectSingleNode("ParentName");
            if (n != null)
            {
                this.ParentName = n.InnerText.ToString().Trim();
            }
            n = node.SelectSingleNode("OrderTypeDefault");
            bool bDefault;
            // Boolean.TryParse ignores case and surrounding whitespace, so it matches the "True"
            // or "False" written by GetSerialization; any other text leaves the flag unchanged.
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out bDefault))
            {
                this.OrderTypeDefault = bDefault;
            }
            n = node.SelectSingleNode("BusinessSegmentDefault");
            bool bBusSegDefault;
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out bBusSegDefault))
            {
                this.BusinessSegmentDefault = bBusSegDefault;
            }
            n = node.SelectSingleNode("ClientDefault");
            bool bClientDefault;
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out bClientDefault))
            {
                this.ClientDefault = bClientDefault;
            }
            n = node.SelectSingleNode("EmailSubmitter");
            bool bEmailSubmitter;
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out bEmailSubmitter))
            {
                this.EmailSubmitter = bEmailSubmitter;
            }
            n = node.SelectSingleNode("IsCustomProcessWF");
            bool bIsCustomProcessWF;
            if ((n != null) 
                && Boolean.TryParse(n.InnerText, out bIsCustomProcessWF))
            {
                this.IsCustomProcessWF = bIsCustomProcessWF;
            }

            m_alOrderTypes.Clear();
            n = node.SelectSingleNode("OrderTypes");
            if (n != null)
            {
                // Every child node is parsed whatever its element name is, and entries whose text
                // is not an integer are dropped without error.
                foreach (XmlNode bn in n.ChildNodes)
                {
                    Int32 iKey;
                    if (Int32.TryParse(bn.InnerText, NumberStyles.Integer, ifp, out iKey))
                    {
                        m_alOrderTypes.Add(iKey);
                    }
                }
            }
            m_alBusinessSegments.Clear();
            n = node.SelectSingleNode("BusinessSegments");
            if (n != null)
            {
                foreach (XmlNode bn in n.ChildNodes)
                {
                    Int32 iSegment;
                    if (Int32.TryParse(bn.InnerText, NumberStyles.Integer, ifp, out iSegment))
                    {
                        m_alBusinessSegments.Add(iSegment);
                    }
                }
            }
            m_alClients.Clear();
            n = node.SelectSingleNode("Clients");
            if (n != null)
            {
                foreach (XmlNode bn in n.ChildNodes)
                {
                    // There is no TryParse here. Text that is not a valid GUID makes the Guid
                    // constructor throw FormatException, after the scalars and the order-type and
                    // segment lists above have already been changed.
                    m_alClients.Add(new Guid(bn.InnerText.ToString().Trim()));
                }
            }
            m_alGroupIDs.Clear();
            n = node.SelectSingleNode("GroupIDs");
            if (n != null)
            {
                foreach (XmlNode bn in n.ChildNodes)
                {
                    Int32 iGroupID;
                    if (Int32.TryParse(bn.InnerText, NumberStyles.Integer, ifp, out iGroupID))
                    {
                        m_alGroupIDs.Add(iGroupID);
                    }
                }
            }

            // Each nested list loads from the element's OuterXml, so its LoadSerialization sees
            // its own root. When the element is absent the existing list is kept as it is, unlike
            // the four key lists.
            n = node.SelectSingleNode("WorkflowTaskList");
            if (n != null)
            {
                m_alTasks.LoadSerialization(n.OuterXml);
            }

            n = node.SelectSingleNode("WorkflowLinkList");
            if (n != null)
            {
                m_alLinks.LoadSerialization(n.OuterXml);
            }

            n = node.SelectSingleNode("WorkflowStepList");
            if (n != null)
            {
                m_alSteps.LoadSerialization(n.OuterXml);
            }
        }
        #endregion
        #region Binary Serialization
		/// <summary>
		/// Writes the version and then every field in a fixed order that LoadBinarySerialization
		/// reads back one for one. Changing a write without the matching read, and without raising
		/// the version, corrupts every value after it. The nested lists receive the same writer, so
		/// their data continues this stream.
		/// </summary>
		protected override Byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
		{            
            // The version is written as an Int16; read it back as a short.
            writer.WriteOptimized(Workflow.m_iBinarySerializeVersion); 
            writer.WriteOptimized(this.m_iWorkflowID); 
            writer.WriteOptimized(this.m_sName); 
            writer.WriteOptimized(this.ParentID); 
            writer.WriteOptimized(this.m_iNumDays); 
            writer.WriteOptimized(this.ParentName);
            writer.Write(this.m_bOrderTypeDefault);
            writer.Write(this.m_bBusSegDefault);
            writer.Write(this.m_bClientDefault);
            writer.Write(this.m_bEmailSubmitter);
            writer.Write(this.m_bIsCustomProcessWF);

            // Key lists are written whole and read back by ReadList with the same element type.
            writer.Write(this.m_alOrderTypes);
            writer.Write(this.m_alBusinessSegments);
            writer.Write(this.m_alClients);
            writer.Write(this.m_alGroupIDs);

            this.Tasks.GetBinarySerialization(writer);
            this.TaskLinks.GetBinarySerialization(writer);
            this.Steps.GetBinarySerialization(writer);

            return SerializationWriter.ReturnData(writer, CalledFromParent);
		}
		/// <summary>
		/// Checks the version before anything else, then reads in exactly the write order. The
		/// key-list fields are reassigned to what ReadList returns instead of being cleared and
		/// refilled as in the XML loader.
		/// </summary>
		protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
		{
            if (reader.ReadOptimizedInt16() != Workflow.m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            this.m_iWorkflowID = reader.ReadOptimizedInt32(); 
            this.m_sName = reader.ReadOptimizedString();
            this.m_iParentID = reader.ReadOptimizedInt32(); 
            this.m_iNumDays = reader.ReadOptimizedInt32(); 
            this.m_sParentName = reader.ReadOptimizedString();
            this.m_bOrderTypeDefault = reader.ReadBoolean();
            this.m_bBusSegDefault = reader.ReadBoolean();
            this.m_bClientDefault = reader.ReadBoolean();
            this.m_bEmailSubmitter = reader.ReadBoolean();
            this.m_bIsCustomProcessWF = reader.ReadBoolean();

            this.m_alOrderTypes = reader.ReadList<int>();
            this.m_alBusinessSegments = reader.ReadList<int>();
            this.m_alClients = reader.ReadList<Guid>();
            this.m_alGroupIDs = reader.ReadList<int>();

            // The nested lists load into the existing list objects from the same reader, starting
            // where this object's fields ended.
            this.Tasks.LoadBinarySerialization(reader);
            this.TaskLinks.LoadBinarySerialization(reader);
            this.Steps.LoadBinarySerialization(reader);

            // Only the outermost call closes the reader; a nested call leaves it open because its
            // parent still has data to read.
            if (!CalledFromParent)
                reader.Close();
		}
        #endregion
    }
}
