/*
 * Keeps an ordered list of WorkflowStep items and writes it as one WorkflowStepList element that
 * holds each step's own XML. It reads such text back into fresh steps. Binary form is left to the
 * base list, which this class only tells its version and element type.
 */
using System;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    // use this item to hold a list of workflow steps
    public class WorkflowStepList : AWTSBinarySerializationList<WorkflowStep>
    {
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            xml.WriteStartElement("WorkflowStepList");

            foreach (WorkflowStep item in this)
            {
                // WriteRaw can embed the step's text because the shared settings give it no XML
                // declaration.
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
            // LoadXml runs before Clear, so empty or malformed text throws and leaves the current
            // steps untouched.
            doc.LoadXml(sXML);

            this.Clear();
            // Each child of the root becomes a step, whatever its name, and the steps keep the
            // document's order.
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                WorkflowStep item = new WorkflowStep();
                item.LoadSerialization(n);
                this.Add(item);
            }
        }

        #region Binary Serialization
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!
        protected override Int16 BinarySerializeVersion
        {
            get { return WorkflowStepList.m_iBinarySerializeVersion; }
        }
        protected override Type ChildObjectType
        {
            // This is the element type the base list deals with; it matches the generic argument.
            get { return typeof(WorkflowStep); }
        }
        #endregion
    }
}
