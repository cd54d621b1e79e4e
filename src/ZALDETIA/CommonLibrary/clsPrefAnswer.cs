/*
 * Represents one answer: a name, a value, per-client display names, an answer filter and the
 * product groups the answer is tied to. Visibility starts true. RecomputeVisible lowers it when
 * the product groups, client or date setting change through their setters, and again once LoadXML
 * finishes. ToString picks the display name for the current client. WriteXML and LoadXML use an
 * Answer element, and LoadXML matches its children by name in any order.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    public class clsPrefAnswer
    {
        #region Attributes
        private string aName;
        private string aValue;
        private clsAnswerFilter oAnswerFilter;
        private List<ZALDETIA.CommonLibrary.ProductGroups.clsProductGroup> m_AssociatedProductGroups;
        private bool m_UseProductGroupDates;
        private bool m_Visible;
        private Guid m_gClientID;
        /// <summary>
        /// Maps a client ID to a display name. It stays null until the first override is added or
        /// read.
        /// </summary>
        private Dictionary<Guid, string> m_dicOverrideNames;
        #endregion

        public clsPrefAnswer()
        {
            aName = "";
            aValue = "";
            oAnswerFilter = new clsAnswerFilter();
            m_AssociatedProductGroups = new List<ZALDETIA.CommonLibrary.ProductGroups.clsProductGroup>();
            m_UseProductGroupDates = false;
            m_Visible = true;
            m_gClientID = Guid.Empty;
        }

        /// <summary>
        /// Returns the override for the client set through ClientID or LoadXML, and falls back to
        /// Name when there is none. For example, with an override for client A only, client B sees
        /// Name.
        /// </summary>
        public override string ToString()
        {
            string strOverrideName;
            if ((m_dicOverrideNames != null) && (m_dicOverrideNames.TryGetValue(m_gClientID, out strOverrideName)))
            {
                return strOverrideName;
            }

            return aName;
        }

        public string Name
        {
            get
            {
                return aName;
            }
            set
            {
                aName = value;
            }
        }

        public string Value
        {
            get
            {
                return aValue;
            }
            set
            {
                aValue = value;
            }
        }

        /// <summary>
        /// Gets or sets assigned product groups
        /// </summary>
        public List<ZALDETIA.CommonLibrary.ProductGroups.clsProductGroup> ProductGroups
        {
            get
            {
                return m_AssociatedProductGroups;
            }
            set
            {
                m_AssociatedProductGroups = value;
                // Each setter here reruns the visibility check with the new value.
                RecomputeVisible();
            }
        }

        public Guid ClientID
        {
            set
            {
                m_gClientID = value;
                RecomputeVisible();
            }
        }

        public bool UseProductGroupDates
        {
            set
            {
                m_UseProductGroupDates = value;
                RecomputeVisible();
            }
        }

        public bool Visible
        {
            get
            {
                return m_Visible;
            }
            set
            {
                m_Visible = value;
                RecomputeVisible();
            }
        }

        /// <summary>
        /// ANDs the stored flag with the product-group check for today's date, so the flag can only
        /// go from true to false. Once it is false, later calls keep it false. Setting Visible to
        /// true first restores the flag, so it ends true only when the check passes.
        /// </summary>
        void RecomputeVisible()
        {
            m_Visible = m_Visible && (ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper.AmIVisible(m_UseProductGroupDates, m_AssociatedProductGroups, DateTime.Today, m_gClientID, ""));
        }

        public clsAnswerFilter AnswerFilter
        {
            get
            {
                return oAnswerFilter;
            }
            set
            {
                oAnswerFilter = value;
            }
        }

        /// <summary>
        /// Replaces any existing override for the same client. Without the removal, Dictionary.Add
        /// would throw on the duplicate key.
        /// </summary>
        public void AddOverrideName(Guid ClientID, string Name)
        {
            if (m_dicOverrideNames == null)
            {
                m_dicOverrideNames = new Dictionary<Guid, string>();
            }

            if (m_dicOverrideNames.ContainsKey(ClientID))
            {
                m_dicOverrideNames.Remove(ClientID);
            }

            m_dicOverrideNames.Add(ClientID, Name);
        }

        #region Input/Output
        /// <summary>
        /// Elements are written in the order Name, ClientIDs, Value, AnswerFilter, ProductGroups.
        /// ClientIDs appears only when there is at least one override, AnswerFilter only when it
        /// has questions, and ProductGroups only when the list is non-empty. The product-group
        /// helper is built with today's date.
        /// </summary>
        public void WriteXML(XmlTextWriter w)
		{
			w.WriteStartElement("Answer");
			w.WriteElementString("Name", aName);
			if ((m_dicOverrideNames != null) && (m_dicOverrideNames.Keys.Count > 0))
			{
				w.WriteStartElement("ClientIDs");
				foreach (Guid gKey in m_dicOverrideNames.Keys)
				{
					w.WriteStartElement("ClientID");
						w.WriteElementString("ID", gKey.ToString());
						w.WriteElementString("OverrideName", m_dicOverrideNames[gKey]);
					w.WriteEndElement();
				}
				w.WriteEndElement();
			}
            w.WriteElementString("Value", aValue);
            if (oAnswerFilter != null)
            {
                oAnswerFilter.WriteXML(w);
            }

            if (m_AssociatedProductGroups.Count > 0)
            {
                ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper pgh = new ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper(DateTime.Today);
                pgh.WriteProductGroupXML(w, m_AssociatedProductGroups);
            }

			w.WriteEndElement();
		}

        /// <summary>
        /// Stores the client and date settings in the fields directly, so no check runs before the
        /// product groups are read, and the single RecomputeVisible at the end applies it once. The
        /// Visible flag is not reset, so on a reused instance an earlier false stays false.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
        {
            if (Node != null)
            {
                m_gClientID = SetClientID;
                m_UseProductGroupDates = SetUseProductGroupDates;
                // An existing dictionary is replaced with an empty one, dropping the old
                // overrides. A null one stays null until an override is read.
                if (m_dicOverrideNames != null)
                {
                    m_dicOverrideNames = new Dictionary<Guid, string>();
                }

                // The filter is created before the loop, so an answer without an AnswerFilter
                // element loads with an empty filter.
                AnswerFilter = new clsAnswerFilter();

                foreach (XmlNode oNode in Node.ChildNodes)
                {
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        string node = oNode.Name;
                        switch (node)
                        {
                            case "AnswerFilter":
                                AnswerFilter.LoadXML(oNode);
                                break;

                            case "ProductGroups":
                                m_AssociatedProductGroups = ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper.ReadProductGroupXML(oNode, FilterClientID);
                                break;

                            case "ClientIDs":
                                XmlNodeList ndOverrideClientIDs = oNode.SelectNodes("ClientID");
                                foreach (XmlNode ndOverrideClientID in ndOverrideClientIDs)
                                {
                                    XmlNode ndID = ndOverrideClientID.SelectSingleNode("ID");
                                    Guid gClientID;
                                    if ((ndID != null) && XmlUtilities.TryParseGuid(ndID.InnerText, out gClientID))
                                    {
                                        // An empty FilterClientID keeps the overrides of every
                                        // client, and any other value keeps only that client's
                                        // entry. IDs that fail to parse are skipped.
                                        if ((FilterClientID.Equals(Guid.Empty)) || (FilterClientID.Equals(gClientID)))
                                        {
                                            XmlNode ndOverrideName = ndOverrideClientID.SelectSingleNode("OverrideName");
                                            if (ndOverrideName != null)
                                            {
                                                if (m_dicOverrideNames == null)
                                                {
                                                    m_dicOverrideNames = new Dictionary<Guid, string>();
                                                }

                                                // When the same client ID appears twice, the first
                                                // name wins.
                                                if (!m_dicOverrideNames.ContainsKey(gClientID))
                                                {
                                                    m_dicOverrideNames.Add(gClientID, ndOverrideName.InnerText);
                                                }
                                            }
                                        }
                                    }
                                }
                                break;

                            // Name and Value go through their setters, and any other element is
                            // ignored.
                            default:
                                if (node == "Name")
                                {
                                    Name = oNode.InnerText;
                                }
                                else if (node == "Value")
                                {
                                    Value = oNode.InnerText;
                                }
                                break;
                        }
                    }
                }
                RecomputeVisible();
            }
        }
        #endregion
    }
}
