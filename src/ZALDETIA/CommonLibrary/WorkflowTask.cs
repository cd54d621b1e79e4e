/*
 * Holds one workflow task and converts it to XML and to bytes and back, the same way WorkflowStep
 * does. GetSerialization writes a WorkflowTask element for WorkflowTaskList to embed,
 * LoadSerialization reads one back, and the binary pair writes and reads the fields behind a
 * version number. Only TaskID, Name and StepID are carried. StartDay, Row, ParentTasks and Size
 * return to their defaults after a load.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A task of a workflow, placed in one of its steps; workflow links join tasks by TaskID.
    /// </summary>
    public class WorkflowTask : AWTSBinarySerialization
    {
        /// <summary>
        /// A version read back that differs from this value makes LoadBinarySerialization throw, so
        /// bytes in another layout are refused.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        public WorkflowTask()
        {
            // An empty Name keeps ToString and the XML writer from getting null on a task that was
            // never loaded.
            Name = string.Empty;
        }

        /// <summary>
        /// This is the number that other tasks store in their ParentTasks lists to point at this
        /// task.
        /// </summary>
        public Int32 TaskID { get; set; }
        public string Name { get; set; }
        public Int32 StepID { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The copy gets a new empty ParentTasks list, Size 1 and zero StartDay and Row; only the
        /// three serialized fields come from this task.
        /// </summary>
        public WorkflowTask Clone()
        {
            return new WorkflowTask
            {
                TaskID = this.TaskID,
                Name = this.Name,
                StepID = this.StepID
            };
        }

        #region XML Serialization
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            // Numbers are formatted with the invariant culture, the same culture LoadSerialization
            // parses with.
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            xml.WriteStartElement("WorkflowTask");
            xml.WriteElementString("TaskID", this.TaskID.ToString(ifp));
            xml.WriteElementString("Name", this.Name);
            xml.WriteElementString("StepID", this.StepID.ToString(ifp));
            xml.WriteEndElement();
            xml.Flush();
            xml.Close();
            return sb.ToString();
        }

        /// <summary>
        /// Each element is optional: when it is absent, or its text is not an integer (for example
        /// &lt;StepID&gt;abc&lt;/StepID&gt;), that property keeps its value. Name is trimmed as it
        /// is read.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            XmlNode n = node.SelectSingleNode("TaskID");
            Int32 value;
            if ((n != null) && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out value))
                this.TaskID = value;
            n = node.SelectSingleNode("Name");
            if (n != null)
                this.Name = n.InnerText.Trim();
            n = node.SelectSingleNode("StepID");
            if ((n != null) && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out value))
                this.StepID = value;
        }
        #endregion

        #region Binary Serialization
        protected override Byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The fields follow the version in the same order the loader reads them. Moving one
            // breaks reading existing bytes unless the version changes.
            writer.WriteOptimized(WorkflowTask.m_iBinarySerializeVersion);
            writer.WriteOptimized(this.TaskID);
            writer.WriteOptimized(this.Name);
            writer.WriteOptimized(this.StepID);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != WorkflowTask.m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            this.TaskID = reader.ReadOptimizedInt32();
            this.Name = reader.ReadOptimizedString();
            this.StepID = reader.ReadOptimizedInt32();
            // When a parent list shares the reader, it must stay open for the following tasks, so
            // only a standalone load closes it.
            if (!CalledFromParent)
                reader.Close();
        }
        #endregion
    

        #region Used by the workflow engine (part 022)
        /// <summary>The day of the workflow the task starts on (0: the workflow's first day).</summary>
        public int StartDay { get; set; }

        /// <summary>The row the task is drawn in.</summary>
        public int Row { get; set; }

        /// <summary>The IDs of the tasks that lead to this one.</summary>
        public System.Collections.Generic.List<int> ParentTasks { get; set; } = new System.Collections.Generic.List<int>();
        #endregion
    

        #region Used by the workflow engine (part 022), size
        /// <summary>How many days the task takes.</summary>
        public int Size { get; set; } = 1;
        #endregion
    }
}
