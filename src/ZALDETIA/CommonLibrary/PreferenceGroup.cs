/*
 * Holds one named preference group: a name, a backend, a security string, a brand number, an
 * optional nomenclature pair and a list of headers. It moves the group to and from XML. WriteXML
 * emits a Group element with these values as attributes and hands the Headers child to
 * clsPrefHeaderList, and GetSerialization wraps that output in a string. LoadXML reads the
 * attributes and asks an optional filter delegate whether to drop the group. When the group is
 * kept, LoadXML loads its headers and passes the client and date settings down, so the questions
 * and answers below can work out their visibility. LoadSerialization parses a whole string and
 * starts that path from the root element.
 */
using System;

using System.IO;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    public class PreferenceGroup
    {
        #region Attributes
        private string m_sGroupName;
        private string m_sBackendName;
		private string m_sSecurity;
        private int m_iBrandID;
        private clsPrefHeaderList m_lHeaders;
		#endregion

		#region Constructors
		public PreferenceGroup()
		{
            m_sGroupName = string.Empty;
            m_sBackendName = string.Empty;
			m_sSecurity = string.Empty;
			m_iBrandID = 0;
            m_lHeaders = new clsPrefHeaderList();
            // -1 means no nomenclature. WriteXML and LoadXML both test for a value above -1, so
            // the nomenclature pair is written and read only when it has been set.
            NomenclatureID = -1;
            NomenclatureBackendName = "";
		}
		#endregion

		#region Properties

		public string GroupName
		{
			get { return m_sGroupName; }
			set { m_sGroupName = value; }
		}

        public string BackendName
        {
            get { return m_sBackendName; }
            set { m_sBackendName = value; }
        }

		public string Security
		{
			get { return m_sSecurity; }
			set { m_sSecurity = value; }
		}

        public int BrandID
        {
            get { return m_iBrandID; }
            set { m_iBrandID = value; }
        }

        public clsPrefHeaderList Headers
        {
            get { return m_lHeaders; }
            set { m_lHeaders = value; }
        }

        public int NomenclatureID { get; set; }
        public string NomenclatureBackendName { get; set; }


		#endregion

		#region Input/Output
		/// <summary>
		/// All attributes must be written before m_lHeaders.WriteXML adds child content, because an
		/// XmlWriter cannot add attributes once a child has started. The nomenclature attributes
		/// appear only when NomenclatureID is 0 or more. For example, ID 7 writes
		/// nomenclatureID="7" with the backend name, while the default -1 writes neither attribute.
		/// </summary>
		public void WriteXML(XmlTextWriter w)
		{
			w.WriteStartElement("Group");
			w.WriteAttributeString("name", m_sGroupName);
            w.WriteAttributeString("brandid", m_iBrandID.ToString());
            w.WriteAttributeString("backend", m_sBackendName);
            w.WriteAttributeString("security", m_sSecurity);
            if (NomenclatureID > -1)
            {
                w.WriteAttributeString("nomenclatureID", NomenclatureID.ToString());
                w.WriteAttributeString("nomenclatureBackendName", NomenclatureBackendName);
            }
            
			// m_lHeaders must not be null here. A Headers element is always written, and it is
			// empty when the list has no items.
			m_lHeaders.WriteXML(w);
			w.WriteEndElement();
		}

		/// <summary>
		/// Returns the Group element as a string with no XML declaration, because
		/// WriteStartDocument is never called. Close flushes the writer into the StringWriter
		/// before the string is read.
		/// </summary>
		public string GetSerialization()
		{
			StringWriter sw = new StringWriter();
			XmlTextWriter w = new XmlTextWriter(sw);
			WriteXML(w);
			w.Close();

			return sw.ToString();
        }

        /// <summary>
        /// Returning true rejects the group. The delegate receives the security string and brand
        /// number as read from the attributes, plus the caller's State object, before any header is
        /// loaded.
        /// </summary>
        public delegate bool FilterPreferenceGroup(string SecurityPermission, int BrandID, object State);

        /// <summary>
        /// Returns null when Node is null or the filter rejects the group, so callers must check
        /// the result. Missing or unparsable attributes keep their defaults: empty strings, brand 0
        /// and nomenclature -1. FilterClientID and the two Set values are passed unchanged to the
        /// header list.
        /// </summary>
        public static PreferenceGroup LoadXML(XmlNode Node, Guid FilterClientID, object State, FilterPreferenceGroup FilterPreferenceGroup, Guid SetClientID, bool SetUseProductGroupDates)
		{
            PreferenceGroup oPrefGroup = null;

			if (Node != null)
			{
                string strSecurityPermission = string.Empty;
                string strGroupName = string.Empty;
                string strBackendName = string.Empty;
                int iBrandID = 0;
                int iNomenclature = -1;
                string sNomenclatureBackendName = string.Empty;

				XmlAttributeCollection nodeAttributes = Node.Attributes;
				if (nodeAttributes != null)
				{
                    // Attribute names are matched exactly and case-sensitively, and any other
                    // attribute is ignored.
                    foreach(XmlAttribute ndAttribute in nodeAttributes)
                    {
                        string sValue = ndAttribute.Value;
                        string sName = ndAttribute.Name;
                        switch (sName)
                        {
                            case "security":
                                strSecurityPermission = sValue;
                                break;

                            case "name":
                                strGroupName = sValue;
                                break;

                            case "backend":
                                strBackendName = sValue;
                                break;

                            case "brandid":
                                int i;
                                if (int.TryParse(sValue, out i))
                                {
                                    iBrandID = i;
                                }
                                break;

                            case "nomenclatureID":
                                // A failed parse sets the out value to 0, so it is reset to -1
                                // here. A parsed negative number such as -5 is kept, but it then
                                // fails the above -1 test, so the group gets no nomenclature.
                                if (!int.TryParse(sValue, out iNomenclature))
                                {
                                    iNomenclature = -1;
                                }
                                break;

                            case "nomenclatureBackendName":
                                sNomenclatureBackendName = sValue;
                                break;
                        }
                    }
                }

				// If the filter rejects this group, it is skipped
                if ((FilterPreferenceGroup == null) || (!FilterPreferenceGroup(strSecurityPermission, iBrandID, State)))
                {
                    oPrefGroup = new PreferenceGroup();
                    oPrefGroup.Security = strSecurityPermission;
                    oPrefGroup.GroupName = strGroupName;
                    oPrefGroup.BackendName = strBackendName;
                    oPrefGroup.BrandID = iBrandID;

                    if (iNomenclature > -1)
                    {
                        oPrefGroup.NomenclatureID = iNomenclature;
                        oPrefGroup.NomenclatureBackendName = sNomenclatureBackendName;
                    }
                    // The constructor's list is replaced with a fresh empty one, so a group with
                    // no Headers child loads with zero headers.
                    oPrefGroup.Headers = new clsPrefHeaderList();
                    // Only the first direct Headers child is read.
                    XmlNode ndHeaders = Node.SelectSingleNode("Headers");
                    if (ndHeaders != null)
                    {
                        oPrefGroup.Headers.LoadXML(ndHeaders, FilterClientID, SetClientID, SetUseProductGroupDates);
                    }
                }
			}
            return oPrefGroup;
		}

        /// <summary>
        /// Loads with an empty client ID and product-group dates turned off.
        /// </summary>
        public static PreferenceGroup LoadSerialization(string PreferencesXml)
        {
            return LoadSerialization(PreferencesXml, Guid.Empty, false);
        }

        /// <summary>
        /// A null or empty string yields a new default group rather than null, and malformed XML
        /// makes LoadXml throw. No filter delegate is passed, so a group is always built. ClientID
        /// serves both as the filter for overrides and as the client stored on every loaded item.
        /// </summary>
        public static PreferenceGroup LoadSerialization(string PreferencesXml, Guid ClientID, bool UseProductGroupDates)
        {
            if (string.IsNullOrEmpty(PreferencesXml))
                return new PreferenceGroup();

            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs or entities that the text refers to are not fetched.
            doc.XmlResolver = null;
            doc.LoadXml(PreferencesXml);

            XmlNode ndPG = doc.DocumentElement;
            return LoadXML(ndPG, ClientID, null, null, ClientID, UseProductGroupDates);
        }
        #endregion
    }
}
