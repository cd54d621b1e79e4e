/*
 * Represents a directed edge between two workflow tasks, identified by parent and child task IDs,
 * with a link type and two flags. Clone and the copy constructor copy the same five values. The
 * link round-trips through XML, which stores the type by enum name, and through the base class's
 * binary writer and reader, which store it as an integer.
 */
using System;
using System.Text;
using System.Xml;
using System.Globalization;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    public class WorkflowLink : AWTSBinarySerialization
    {
        #region Private Declarations
        /// <summary>
        /// Written before the fields and checked first on binary load; a different value there
        /// throws.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!
        #region Private Data Fields

        private int m_iParentTaskID;
        private int m_iChildTaskID;
        private WorkflowLinkTypes m_eType;
        private bool m_bIsAdHoc;
        private bool m_bSameDayAllowed;

        #endregion
        #endregion
        #region Public Methods
        // constructor
        public WorkflowLink()
        {
            // Both task IDs end at 0 and the type at Always, and the two flags stay false.
            m_iParentTaskID = 0;
            m_iParentTaskID = 0;
            m_eType = WorkflowLinkTypes.Always;
        }
        /// <summary>
        /// Copies the same five values as Clone, so either one duplicates a link.
        /// </summary>
        public WorkflowLink(WorkflowLink oSrcLink)
        {
            this.ParentID = oSrcLink.ParentID;
            this.ChildID = oSrcLink.ChildID;
            this.Type = oSrcLink.Type;
            this.IsAdHoc = oSrcLink.IsAdHoc;
            this.SameDayAllowed = oSrcLink.SameDayAllowed;
        }

        /// <summary>
        /// Shows the edge as parent and child IDs, for example "3 -&gt; 7" for parent task 3 and
        /// child task 7.
        /// </summary>
        public override string ToString()
        {
            return ParentID.ToString() + " -> " + ChildID.ToString();
        }
        public WorkflowLink Clone()
        {
            return new WorkflowLink
            {
                ParentID = this.ParentID,
                ChildID = this.ChildID,
                Type = this.Type,
                IsAdHoc = this.IsAdHoc,
                SameDayAllowed = this.SameDayAllowed
            };
        }
        #endregion
        #region Public Properties
        public Int32 ParentID
        {
            get
            {
                return m_iParentTaskID;
            }
            set
            {
                m_iParentTaskID = value;
            }
        }
        public Int32 ChildID
        {
            get
            {
                return m_iChildTaskID;
            }
            set
            {
                m_iChildTaskID = value;
            }
        }
        public WorkflowLinkTypes Type
        {
            get
            {
                return m_eType;
            }
            set
            {
                m_eType = value;
            }
        }
        public bool IsAdHoc
        {
            get
            {
                return this.m_bIsAdHoc;
            }
            set
            {
                this.m_bIsAdHoc = value;
            }
        }
        public bool SameDayAllowed
        {
            get
            {
                return m_bSameDayAllowed;
            }
            set
            {
                m_bSameDayAllowed = value;
            }
        }
        
        #endregion
        #region XML Serialization
        /// <summary>
        /// Writes the IDs in the invariant culture, Type as its enum name (for example "Always")
        /// and the flags as "True" or "False". These element names are the ones LoadSerialization
        /// looks up.
        /// </summary>
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            xml.WriteStartElement("WorkflowLink");

            xml.WriteStartElement("ParentTaskID");
            xml.WriteString(this.ParentID.ToString(ifp));
            xml.WriteEndElement();

            xml.WriteStartElement("ChildTaskID");
            xml.WriteString(this.ChildID.ToString(ifp));
            xml.WriteEndElement();

            xml.WriteStartElement("Type");
            xml.WriteString(this.Type.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("IsAdHoc");
            xml.WriteString(this.IsAdHoc.ToString());
            xml.WriteEndElement();

            xml.WriteStartElement("SameDayAllowed");
            xml.WriteString(this.SameDayAllowed.ToString());
            xml.WriteEndElement();

            xml.WriteEndElement();
            xml.Flush();
            xml.Close();

            return sb.ToString();
        }
        public void LoadSerialization(string serialization)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml(serialization);
            LoadSerialization(doc.DocumentElement);
        }
        /// <summary>
        /// A missing element, or a number or boolean that fails to parse, keeps the current value,
        /// so a link loaded from a sparse element keeps its constructor defaults.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            XmlNode n;
            IFormatProvider ifp = CultureInfo.InvariantCulture;

            n = node.SelectSingleNode("ParentTaskID");
            Int32 parentid;
            if ((n != null) 
                && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out parentid))
            {
                this.ParentID = parentid;
            }
            n = node.SelectSingleNode("ChildTaskID");
            Int32 childid;
            if ((n != null)
                && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out childid))
            {
                this.ChildID = childid;
            }
            n = node.SelectSingleNode("Type");
            if (n != null)
            {
                // Enum.Parse is case-sensitive here and throws ArgumentException for text that is
                // not a member name. Integer text is accepted as the enum value with that number.
                this.Type = (WorkflowLinkTypes)Enum.Parse(typeof(WorkflowLinkTypes), n.InnerText.ToString().Trim());
            }
            n = node.SelectSingleNode("IsAdHoc");
            bool bAdHoc;
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out bAdHoc))
            {
                this.IsAdHoc = bAdHoc;
            }
            n = node.SelectSingleNode("SameDayAllowed");
            bool sameday;
            if ((n != null)
                && Boolean.TryParse(n.InnerText, out sameday))
            {
                this.SameDayAllowed = sameday;
            }
        }
        #endregion
        #region Binary Serialization
		/// <summary>
		/// Type is written as its integer value and cast back on load. Renumbering enum members
		/// therefore changes what stored binary links mean, while renaming them does not; XML
		/// depends on the names instead.
		/// </summary>
		protected override Byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
		{            
            // The version is written as an Int16; read it back as a short.
            writer.WriteOptimized(WorkflowLink.m_iBinarySerializeVersion); 
            writer.WriteOptimized(this.m_iParentTaskID); 
            writer.WriteOptimized(this.m_iChildTaskID); 
            writer.WriteOptimized(Convert.ToInt32(this.m_eType));
            writer.Write(this.m_bIsAdHoc);
            writer.Write(this.m_bSameDayAllowed);

            return SerializationWriter.ReturnData(writer, CalledFromParent);
		}
		/// <summary>
		/// Reads in write order after the version check, and closes the reader only when the call
		/// is not nested inside a parent's load.
		/// </summary>
		protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
		{
            if (reader.ReadOptimizedInt16() != WorkflowLink.m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            this.m_iParentTaskID = reader.ReadOptimizedInt32(); 
            this.m_iChildTaskID = reader.ReadOptimizedInt32(); 
            this.m_eType = (WorkflowLinkTypes)reader.ReadOptimizedInt32();
            this.m_bIsAdHoc = reader.ReadBoolean();
            this.m_bSameDayAllowed = reader.ReadBoolean();

            if (!CalledFromParent)
                reader.Close();
		}
        #endregion
    }
}
