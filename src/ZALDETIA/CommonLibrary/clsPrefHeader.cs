/*
 * Represents one header: a name, per-client display names and the questions under it. WriteXML
 * writes a Header element with Name, optional ClientIDs and Questions. LoadXML reads these back,
 * keeping only the overrides that match the client filter, and gathers questions from both the
 * Questions and Dimensions children into one list. ToString picks the name for the current client.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
	public class clsPrefHeader
	{
		#region Attributes
		private string name;
		private clsPrefQuestionList alPrefQuestions;
        private Dictionary<Guid, string> m_dicOverrideNames;
        /// <summary>
        /// The client that ToString uses to pick an override. LoadXML sets it from SetClientID.
        /// </summary>
        private Guid m_gClientID;
		#endregion

		public clsPrefHeader()
		{
			name = "";
			alPrefQuestions = new clsPrefQuestionList();
            m_gClientID = Guid.Empty;
		}

        /// <summary>
        /// Gets or sets the questions of this header
        /// </summary>
		public clsPrefQuestionList Questions
		{
			get
			{
				return alPrefQuestions;
			}

			set
			{
				alPrefQuestions = value;
			}
		}

        /// <summary>
        /// Current ClientID for ClientID overrides
        /// </summary>
        public Guid ClientID
        {
            get
            {
                return m_gClientID;
            }

            set
            {
                m_gClientID = value;
            }
        }

        /// <summary>
        /// Only add visible questions
        /// </summary>
		public void AddQuestion(clsPrefQuestion newQuestion)
		{
			// Reads clsPrefQuestion.Visible, which applies the product-group check at call time,
			// and drops a hidden question silently. LoadXML does not go through this method.
			if (newQuestion.Visible)
			{
				alPrefQuestions.Add(newQuestion);
			}
        }

		/// <summary>
		/// Removes the first matching entry, and does nothing if the question is not in the list.
		/// </summary>
		public void RemoveQuestion(clsPrefQuestion rmQuestion)
		{
			alPrefQuestions.Remove(rmQuestion);
        }

        public override string ToString()
        {
            string strOverrideName;
            // Falls back to Name when there is no override for the current ClientID.
            if ((m_dicOverrideNames == null) || (!m_dicOverrideNames.TryGetValue(m_gClientID, out strOverrideName)))
            {
                strOverrideName = Name;
            }

            return strOverrideName;
        }

        public string Name
        {
            get
            {
                return name;
            }

            set
            {
                name = value;
            }
        }

        /// <summary>
        /// Adding a second name for the same client replaces the first.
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
		/// The Questions element is left out when the list is empty. Items loaded from Dimensions
		/// are written back as Question elements inside Questions.
		/// </summary>
		public void WriteXML(XmlTextWriter w)
		{
			w.WriteStartElement("Header");
				w.WriteElementString("Name", name);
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

				if (alPrefQuestions.Count > 0)
				{
					alPrefQuestions.WriteXML(w);
				}
			w.WriteEndElement();
		}


        /// <summary>
        /// A null node leaves the header unchanged. The Name element is optional, and without it
        /// the old name stays.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
		{
            if (Node == null)
                return;

			ClientID = SetClientID;
			XmlNode elName = Node.SelectSingleNode("Name");
			if (elName != null)
			{
				Name = elName.InnerText;
			}

			// Old overrides are cleared only if a dictionary already exists. A null one is created
			// only when the first matching override is read.
			if (m_dicOverrideNames != null)
			{
				m_dicOverrideNames = new Dictionary<Guid, string>();
			}

			XmlNodeList ndOverrideClientIDs = Node.SelectNodes("ClientIDs/ClientID");
			foreach (XmlNode ndOverrideClientID in ndOverrideClientIDs)
			{
				XmlNode ndID = ndOverrideClientID.SelectSingleNode("ID");
				Guid gClientID;
				if ((ndID != null) && XmlUtilities.TryParseGuid(ndID.InnerText, out gClientID))
				{
					// An empty FilterClientID keeps every client's override, and any other value
					// keeps only the matching one. For a repeated ID the first name wins.
					if ((FilterClientID.Equals(Guid.Empty)) || (FilterClientID.Equals(gClientID)))
					{
						XmlNode ndOverrideName = ndOverrideClientID.SelectSingleNode("OverrideName");
						if (ndOverrideName != null)
						{
							if (m_dicOverrideNames == null)
							{
								m_dicOverrideNames = new Dictionary<Guid, string>();
							}

							if (!m_dicOverrideNames.ContainsKey(gClientID))
							{
								m_dicOverrideNames.Add(gClientID, ndOverrideName.InnerText);
							}
						}
					}
				}
			}

			// Both child elements load into the same new list, Questions first and Dimensions
			// second. For example, a Questions element with two Question children and a Dimensions
			// element with one Dimension child give three entries in that order.
			Questions = new clsPrefQuestionList();
			elName = Node.SelectSingleNode("Questions");
			if (elName != null)
			{
				Questions.LoadXML(elName, FilterClientID, SetClientID, SetUseProductGroupDates);
			}
			elName = Node.SelectSingleNode("Dimensions");
			if (elName != null)
			{
				Questions.LoadXML(elName, FilterClientID, SetClientID, SetUseProductGroupDates);
			}
		}
		#endregion
	}
}
