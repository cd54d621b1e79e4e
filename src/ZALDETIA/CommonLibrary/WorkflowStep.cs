/*
 * Holds one workflow step and converts it to XML and to bytes and back. GetSerialization writes a
 * WorkflowStep element that WorkflowStepList embeds in its own XML, and LoadSerialization reads
 * such an element back. The binary pair writes and reads the same fields behind a version number.
 * Only StepID, Name and Order are carried, so StartDay and NumDays are 0 after a load.
 */
using System;
using System.Globalization;
using System.Text;
using System.Xml;

using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A numbered stage of a workflow; Order is its place in the workflow's step list.
    /// </summary>
    public class WorkflowStep : AWTSBinarySerialization
    {
        /// <summary>
        /// LoadBinarySerialization throws when the stored version differs from this value, so older
        /// bytes are refused instead of being misread.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1; // If you change the serialization methods, INCREMENT THIS!

        public WorkflowStep()
        {
            // Name starts empty rather than null, so ToString and the XML writer get text even for
            // a step that was never loaded.
            Name = string.Empty;
        }

        public Int32 StepID { get; set; }
        public string Name { get; set; }
        public Int32 Order { get; set; }

        public override string ToString()
        {
            return Name;
        }

        /// <summary>
        /// The copy gets only StepID, Name and Order; its StartDay and NumDays are 0.
        /// </summary>
        public WorkflowStep Clone()
        {
            return new WorkflowStep
            {
                StepID = this.StepID,
                Name = this.Name,
                Order = this.Order
            };
        }

        #region XML Serialization
        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings());
            // Writing with the invariant culture lets LoadSerialization parse the numbers the same
            // way whatever the machine's locale.
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            xml.WriteStartElement("WorkflowStep");
            xml.WriteElementString("StepID", this.StepID.ToString(ifp));
            xml.WriteElementString("Name", this.Name);
            xml.WriteElementString("Order", this.Order.ToString(ifp));
            xml.WriteEndElement();
            xml.Flush();
            xml.Close();
            return sb.ToString();
        }

        /// <summary>
        /// A missing element, or text that is not an integer, leaves that property as it was; for
        /// example &lt;Order&gt;x&lt;/Order&gt; keeps the current Order. Name is trimmed, so spaces
        /// around it are lost on a round trip.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            IFormatProvider ifp = CultureInfo.InvariantCulture;
            XmlNode n = node.SelectSingleNode("StepID");
            Int32 value;
            if ((n != null) && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out value))
                this.StepID = value;
            n = node.SelectSingleNode("Name");
            if (n != null)
                this.Name = n.InnerText.Trim();
            n = node.SelectSingleNode("Order");
            if ((n != null) && Int32.TryParse(n.InnerText, NumberStyles.Integer, ifp, out value))
                this.Order = value;
        }
        #endregion

        #region Binary Serialization
        protected override Byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // The version goes first, and the fields follow in the exact order
            // LoadBinarySerialization reads them back.
            writer.WriteOptimized(WorkflowStep.m_iBinarySerializeVersion);
            writer.WriteOptimized(this.StepID);
            writer.WriteOptimized(this.Name);
            writer.WriteOptimized(this.Order);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            if (reader.ReadOptimizedInt16() != WorkflowStep.m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());
            this.StepID = reader.ReadOptimizedInt32();
            this.Name = reader.ReadOptimizedString();
            this.Order = reader.ReadOptimizedInt32();
            // A reader shared with a parent list stays open for the next item; only a standalone
            // load closes it.
            if (!CalledFromParent)
                reader.Close();
        }
        #endregion
    

        #region Used by the workflow engine (part 022): the step's days in a quote's workflow
        /// <summary>The day of the workflow the step starts on (0: the workflow's first day).</summary>
        public int StartDay { get; set; }

        public int NumDays { get; set; }

        /// <summary>The last day of the step.</summary>
        public int EndDay
        {
            // Both ends count: StartDay 3 with NumDays 2 gives EndDay 4, and NumDays 0 gives
            // StartDay - 1.
            get { return StartDay + NumDays - 1; }
        }
        #endregion
    }
}
