/*
 * Represents one product filtering rule: an action applied to a target object, which is identified
 * by up to two GUIDs and two integers. Each rule is valid between two dates and applies either to
 * all clients or to listed clients and client groupings. The private Clear method sets the
 * defaults used by both constructors and by LoadSerialization. The XML pair reads and writes a
 * Rule element whose element names differ from some property names (ObjectGuidID1, LinkType,
 * Action). The binary pair writes every field in a fixed order behind a version number.
 */
namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    using ZALDETIA.CommonLibrary.ProductGroups;
    using ZALDETIA.ParadigmPlus.WebCommon;
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Xml;

    /// <summary>
    /// Contains the info for a single filtering rule
    /// </summary>
    public class CentralizedProductFilterRule : AWTSBinarySerialization
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CentralizedProductFilterRule class.
        /// </summary>
        public CentralizedProductFilterRule()
        {
           // Clear sets RuleID to -1, both dates to today, both client lists to new empty lists
           // and both enums to their none values. Clear does not set RuleOrder, so it starts at 0.
           this.Clear();
        }


        /// <summary>
        /// Initializes a new instance of the CentralizedProductFilterRule class.
        /// </summary>
        /// <param name="copyRule"></param>
        public CentralizedProductFilterRule(CentralizedProductFilterRule copyRule)
            : this()
        {
            // Scalars, nullable IDs and dates are copied directly. The client lists are copied
            // element by element into the fresh lists that this() creates, so the copy and the
            // source never share a list instance.
            this.RuleID = copyRule.RuleID;
            this.RuleOrder = copyRule.RuleOrder;

            this.AllClients = copyRule.AllClients;

            this.ObjectIDGuid1 = copyRule.ObjectIDGuid1;
            this.ObjectIDGuid2 = copyRule.ObjectIDGuid2;
            this.ObjectIDInt1 = copyRule.ObjectIDInt1;
            this.ObjectIDInt2 = copyRule.ObjectIDInt2;

            this.TargetType = copyRule.TargetType;
            this.ActionType = copyRule.ActionType;

            this.EffectiveDate = copyRule.EffectiveDate;
            this.EndDate = copyRule.EndDate;

            this.ClientIds.AddRange(copyRule.ClientIds);
            this.ClientGroupingIds.AddRange(copyRule.ClientGroupingIds);
        }

        #endregion Constructors


        #region FENMERO Serialization

        /// <summary>
        /// Written first in the binary stream; LoadBinarySerialization throws when the stored
        /// version differs.
        /// </summary>
        private const short m_iBinarySerializeVersion = 1;

        #endregion


        #region Properties

        /// <summary>
        /// ID of the rule in the database
        /// </summary>
        public int RuleID { get; set; }


        /// <summary>
        /// Rule Execution Order
        /// </summary>

        public int RuleOrder { get; set; }


        /// <summary>
        /// Is this rule for all clients?
        /// </summary>
        public bool AllClients { get; set; }


        /// <summary>
        /// GUID ID of the Object to get rule for.  Based upon Target, may mean different things.
        /// </summary>
        public Guid? ObjectIDGuid1 { get; set; }


        /// <summary>
        /// GUID ID of the Object to get rule for.  Based upon Target, may mean different things.
        /// </summary>
        public Guid? ObjectIDGuid2 { get; set; }


        /// <summary>
        /// Integer ID of the Object to get rule for.  Based upon Target, may mean different things.
        /// </summary>
        public int? ObjectIDInt1 { get; set; }


        /// <summary>
        /// Integer ID of the Object to get rule for.  Based upon Target, may mean different things.
        /// </summary>
        public int? ObjectIDInt2 { get; set; }


        /// <summary>
        /// Start date of effectiveness of the rule.
        /// </summary>
        public DateTime EffectiveDate { get; set; }


        /// <summary>
        /// End date (exclusive) of effectiveness of the rule.
        /// </summary>
        public DateTime EndDate { get; set; }


        /// <summary>
        /// List of the client IDs for which you want to filter.  Only used if AllClients = False!
        /// </summary>
        public List<Guid> ClientIds { get; set; }


        /// <summary>
        /// List of the client grouping IDs for which you want to filter.  Only used if AllClients = False!
        /// </summary>
        public List<Guid> ClientGroupingIds { get; set; }


        /// <summary>
        /// Target for filtering
        /// </summary>
        public LinkedObjectsForProductGroups TargetType { get; set; }


        /// <summary>
        /// Type of filter action to take.
        /// </summary>
        public CentralizedProductFilteringActions ActionType { get; set; }


        #endregion Properties

        public void LoadSerialization(XmlNode ruleNode)
        {
            // Resets the fields before reading, so omitted elements take the defaults. For
            // example, a rule without AllClients becomes false, and one without EffectiveDate gets
            // today's date. Clear does not touch RuleOrder, so a missing RuleOrder element keeps
            // whatever value the object already had.
            this.Clear();

            foreach (XmlNode childNode in ruleNode.ChildNodes)
            {
                switch (childNode.Name)
                {
                    // RuleID, RuleOrder, LinkType, Action and AllClients use Int32.Parse, so empty
                    // or non-numeric text throws instead of falling back to a default.
                    case "RuleID": this.RuleID = Int32.Parse(childNode.InnerText); break;
                    case "RuleOrder": this.RuleOrder = Int32.Parse(childNode.InnerText); break;
                    // Empty text gives null; any other text must be a valid GUID string, or the
                    // Guid constructor throws.
                    case "ObjectGuidID1": this.ObjectIDGuid1 = (string.IsNullOrEmpty(childNode.InnerText) ? (Guid?)null : new Guid(childNode.InnerText)); break;
                    case "ObjectGuidID2": this.ObjectIDGuid2 = (string.IsNullOrEmpty(childNode.InnerText) ? (Guid?)null : new Guid(childNode.InnerText)); break;
                    case "ObjectIDInt1": this.ObjectIDInt1 = (string.IsNullOrEmpty(childNode.InnerText) ? (int?)null : Convert.ToInt32(childNode.InnerText)); break;
                    case "ObjectIDInt2": this.ObjectIDInt2 = (string.IsNullOrEmpty(childNode.InnerText) ? (int?)null : Convert.ToInt32(childNode.InnerText)); break;
                    // Dates are parsed with the invariant culture to match the format
                    // GetSerialization writes; empty text keeps the date set by Clear.
                    case "EffectiveDate": if (!string.IsNullOrEmpty(childNode.InnerText)) this.EffectiveDate = DateTime.Parse(childNode.InnerText, CultureInfo.InvariantCulture); break;
                    case "EndDate": if (!string.IsNullOrEmpty(childNode.InnerText)) this.EndDate = DateTime.Parse(childNode.InnerText, CultureInfo.InvariantCulture); break;
                    case "LinkType": this.TargetType = (LinkedObjectsForProductGroups)Int32.Parse(childNode.InnerText); break;
                    case "Action": this.ActionType = (CentralizedProductFilteringActions)Int32.Parse(childNode.InnerText); break;
                    // AllClients is stored as an integer, and any non-zero value means true.
                    case "AllClients": this.AllClients = Convert.ToBoolean(Int32.Parse(childNode.InnerText)); break;
                    case "ClientGroupingIDs":
                        // IDs are gathered only while AllClients is still false at this point.
                        // Because elements are read in document order, a list that comes before an
                        // AllClients element of 1 is gathered here and then emptied by the check
                        // after the loop. Every child of the list element is read as a GUID,
                        // whatever its name.
                        if (!this.AllClients)
                        {
                            foreach (XmlNode clientGroupingIdNode in childNode)
                            {
                                Guid cgId = new Guid(clientGroupingIdNode.InnerText);
                                this.ClientGroupingIds.Add(cgId);
                            }
                        }
                        break;
                    case "ClientIDs":
                        if (!this.AllClients)
                        {
                            foreach (XmlNode clientIdNode in childNode)
                            {
                                Guid cId = new Guid(clientIdNode.InnerText);
                                this.ClientIds.Add(cId);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }

            // Ensures the loaded rule holds no client IDs when it applies to all clients. Example:
            // a ClientIDs element with two IDs followed by AllClients 1 adds both IDs during the
            // loop, and they are removed here.
            if (this.AllClients)
            {
                if (this.ClientGroupingIds.Count > 0)
                {
                    this.ClientGroupingIds.Clear();
                }
                if (this.ClientIds.Count > 0)
                {
                    this.ClientIds.Clear();
                }
            }
        }


        public void GetSerialization(XmlWriter writer)
        {
            writer.WriteStartElement("Rule");

            writer.WriteElementString("RuleID", this.RuleID.ToString());
            writer.WriteElementString("RuleOrder", this.RuleOrder.ToString());

            // Null IDs are left out, and the loader reads them back as null because Clear sets
            // them to null.
            if (this.ObjectIDGuid1 != null)
            {
                writer.WriteElementString("ObjectGuidID1", this.ObjectIDGuid1.ToString());
            }

            if (this.ObjectIDGuid2 != null)
            {
                writer.WriteElementString("ObjectGuidID2", this.ObjectIDGuid2.ToString());
            }

            if (this.ObjectIDInt1 != null)
            {
                writer.WriteElementString("ObjectIDInt1", this.ObjectIDInt1.ToString());
            }

            if (this.ObjectIDInt2 != null)
            {
                writer.WriteElementString("ObjectIDInt2", this.ObjectIDInt2.ToString());
            }

            // AllClients is written only when true, as 1 from Convert.ToInt16. When it is false
            // the element is absent, and the loader's default of false applies.
            if (this.AllClients)
            {
                writer.WriteElementString("AllClients", Convert.ToInt16(this.AllClients).ToString());
            }

            // Dates use the invariant culture's general format, which keeps only whole seconds, so
            // fractional seconds and DateTimeKind do not survive an XML round trip.
            writer.WriteElementString("EffectiveDate", this.EffectiveDate.ToString(CultureInfo.InvariantCulture));
            writer.WriteElementString("EndDate", this.EndDate.ToString(CultureInfo.InvariantCulture));
            // Both enums are stored as integers, so changing the numbering of
            // LinkedObjectsForProductGroups or CentralizedProductFilteringActions changes the
            // meaning of stored rules.
            writer.WriteElementString("LinkType", ((int)this.TargetType).ToString());
            writer.WriteElementString("Action", ((int)this.ActionType).ToString());

            // Both client lists are written, possibly empty, whenever the rule is not for all
            // clients; each ID becomes an ID child element.
            if (!this.AllClients)
            {
                writer.WriteStartElement("ClientGroupingIDs");
                foreach (Guid iClientGroupingID in this.ClientGroupingIds)
                {
                    writer.WriteElementString("ID", iClientGroupingID.ToString());
                }
                writer.WriteEndElement();
            }

            if (!this.AllClients)
            {
                writer.WriteStartElement("ClientIDs");
                foreach (Guid iClientID in this.ClientIds)
                {
                    writer.WriteElementString("ID", iClientID.ToString());
                }
                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }



        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            // Field order must match LoadBinarySerialization one for one: version, ActionType,
            // AllClients, the two GUID lists, both dates, the four nullable IDs, RuleID,
            // RuleOrder, then TargetType. Unlike the XML path, this path writes the client lists
            // even when AllClients is true.
            writer.WriteOptimized(m_iBinarySerializeVersion);

            writer.WriteOptimized(Convert.ToInt32(this.ActionType));
            writer.Write(this.AllClients);
            BaseSerializationHelper.GetBinarySerialization(writer, this.ClientGroupingIds);
            BaseSerializationHelper.GetBinarySerialization(writer, this.ClientIds);
            writer.Write(this.EffectiveDate);
            writer.Write(this.EndDate);
            writer.WriteNullable(this.ObjectIDGuid1);
            writer.WriteNullable(this.ObjectIDGuid2);
            writer.WriteNullable(this.ObjectIDInt1);
            writer.WriteNullable(this.ObjectIDInt2);
            writer.Write(this.RuleID);
            writer.Write(this.RuleOrder);
            writer.WriteOptimized(Convert.ToInt32(this.TargetType));

            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }


        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            Int16 version = reader.ReadOptimizedInt16();
            if (version != m_iBinarySerializeVersion)
            {
                throw (new Exception(SerializationReader.GetVersionMismatchMessage()));
            }

            this.ActionType = (CentralizedProductFilteringActions)reader.ReadOptimizedInt32();
            this.AllClients = reader.ReadBoolean();
            // The loaded lists replace the existing list objects rather than being merged into
            // them.
            this.ClientGroupingIds = BaseSerializationHelper.LoadGuidBinarySerialization(reader);
            this.ClientIds = BaseSerializationHelper.LoadGuidBinarySerialization(reader);
            this.EffectiveDate = reader.ReadDateTime();
            this.EndDate = reader.ReadDateTime();
            this.ObjectIDGuid1 = reader.ReadNullableGuid();
            this.ObjectIDGuid2 = reader.ReadNullableGuid();
            this.ObjectIDInt1 = reader.ReadNullableInt32();
            this.ObjectIDInt2 = reader.ReadNullableInt32();
            this.RuleID = reader.ReadInt32();
            this.RuleOrder = reader.ReadInt32();
            this.TargetType = (LinkedObjectsForProductGroups)reader.ReadOptimizedInt32();

            // Closes the reader only for a top-level load, leaving it open when a parent is
            // reading this rule out of a larger stream.
            if (!CalledFromParent)
            {
                reader.Close();
            }
        }


        /// <summary>
        /// Assigns new list objects instead of emptying the old ones, so a list reference taken
        /// before the call no longer belongs to this rule afterwards.
        /// </summary>
        private void Clear()
        {
            this.RuleID = -1;
            this.AllClients = false;
            this.ObjectIDGuid1 = null;
            this.ObjectIDGuid2 = null;
            this.ObjectIDInt1 = null;
            this.ObjectIDInt2 = null;
            this.EffectiveDate = DateTime.Today;
            this.EndDate = DateTime.Today;
            this.ClientIds = new List<Guid>();
            this.ClientGroupingIds = new List<Guid>();
            this.TargetType = LinkedObjectsForProductGroups.None;
            this.ActionType = CentralizedProductFilteringActions.none;
        }
    }
}
