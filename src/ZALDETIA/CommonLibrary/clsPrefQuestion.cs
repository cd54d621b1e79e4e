/*
 * Represents one question: a name, per-client names, a numeric type, a list of answers, product
 * groups, a default answer, a highlight color, a nomenclature-brand flag and an ID. Visibility
 * combines a stored flag with a product-group check for today's date. The check runs on every read
 * of Visible, and the setters for product groups, client and dates also fold it into the flag.
 * WriteXML and LoadXML use a Question element whose children are matched by name, and the loader
 * passes the client and date settings on to each answer.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using System.Xml.Serialization;
using System.Drawing;

namespace ZALDETIA.CommonLibrary
{
    public class clsPrefQuestion
    {
        #region Attributes
        private string qName;
        /// <summary>
        /// The stored visibility flag. The Visible getter still ANDs it with the product-group
        /// check, and WriteXML saves this flag rather than the computed value.
        /// </summary>
        private bool bVisible;
        private clsPrefAnswerList m_lPrefAnswers;
        private QuestionTypes oQT;
        private string sDefaultAnswer;
        /// <summary>
        /// Kept in memory only; neither WriteXML nor LoadXML reads or writes it.
        /// </summary>
        private Color cColor;
        private List<ZALDETIA.CommonLibrary.ProductGroups.clsProductGroup> m_AssociatedProductGroups;
        private bool m_UseProductGroupDates;
        private Guid m_gClientID;
        private Dictionary<Guid, string> m_dicOverrideNames;
        #endregion

        public bool IsNomenclatureBrandQuestion { get; set; }

        #region Constructors
        public clsPrefQuestion()
        {
            qName = "";
            sDefaultAnswer = "";
            bVisible = true;
            m_lPrefAnswers = new clsPrefAnswerList();
            cColor = Color.White;
            m_AssociatedProductGroups = new List<ZALDETIA.CommonLibrary.ProductGroups.clsProductGroup>();
            m_UseProductGroupDates = false;
            m_gClientID = Guid.Empty;
            IsNomenclatureBrandQuestion = false;
            QuestionID = Guid.Empty;
        }
        #endregion

        public override string ToString()
        {
            string strOverrideName = string.Empty;
            // Returns the override for the current client, otherwise Name.
            if ((m_dicOverrideNames == null) || (!m_dicOverrideNames.TryGetValue(m_gClientID, out strOverrideName)))
            {
                strOverrideName = qName;
            }

            return strOverrideName;
        }

        /// <summary>
        /// Get the Answer list for this Question
        /// </summary>
        public clsPrefAnswerList Answers
        {
            get
            {
                return m_lPrefAnswers;
            }
            set
            {
                m_lPrefAnswers = value;
            }
        }

        public string Name
        {
            get
            {
                return qName;
            }
            set
            {
                qName = value;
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
                // Changing the groups, client or date setting folds the current check into
                // bVisible. A question hidden by one setting therefore stays hidden in bVisible
                // after another setting changes, and only setting Visible to true restores the
                // flag.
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

        public Guid ClientID
        {
            set
            {
                m_gClientID = value;
                RecomputeVisible();
            }
        }

        public QuestionTypes QuestionType
        {
            get
            {
                return oQT;
            }
            set
            {
                oQT = value;
            }
        }

        public bool Visible
        {
            get
            {
                // The getter reevaluates the check on every read, so the result can change from
                // one day to the next. The setter stores the flag without any check, unlike
                // clsPrefAnswer.Visible.
                return (bVisible && ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper.AmIVisible(m_UseProductGroupDates, m_AssociatedProductGroups, DateTime.Today, m_gClientID, ""));
            }
            set { bVisible = value; }
        }

        void RecomputeVisible()
        {
            // Applies the same one-way AND as the getter, but stores the result in bVisible.
            bVisible = bVisible && (ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper.AmIVisible(m_UseProductGroupDates, m_AssociatedProductGroups, DateTime.Today, m_gClientID, ""));
        }


        public string DefaultAnswer
        {
            get
            {
                return sDefaultAnswer;
            }
            set
            {
                sDefaultAnswer = value;
            }
        }

        /// <summary>
        /// Only add visible answers
        /// </summary>
        public void AddAnswer(clsPrefAnswer newAnswer)
        {
            // clsPrefAnswer.Visible returns its stored flag, which already includes the
            // product-group check from its last recompute.
            if (newAnswer.Visible)
            {
                m_lPrefAnswers.Add(newAnswer);
            }
        }

        /// <summary>
        /// A color to be used to highlight this question and its answers
        /// </summary>
        public Color Color
        {
            get
            {
                return cColor;
            }
            set
            {
                cColor = value;
            }
        }

        /// <summary>
        /// Returns true when no answer has filter questions, including when there are no answers at
        /// all. It stops at the first answer that has one.
        /// </summary>
        public bool HasNoFilters()
        {
            bool bNoFilters = true;
            foreach (clsPrefAnswer oAnswer in Answers)
            {
                if (oAnswer.AnswerFilter.Questions.Count > 0)
                {
                    bNoFilters = false;
                    break;
                }
            }
            return bNoFilters;
        }

        public Guid QuestionID
        {
            get;
            set;
        }


        /// <summary>
        /// Replaces any name already set for that client.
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
        /// Elements are written in the order Name, ClientIDs, QuestionType, ProductGroups, Answers,
        /// Visible, DefaultAnswer, IsNomenclatureBrandQuestion, QuestionID. Visible is written as
        /// True or False. DefaultAnswer appears only when non-empty and the nomenclature flag only
        /// when set. QuestionID is always written, as Guid.Empty when unset.
        /// </summary>
        public void WriteXML(XmlTextWriter w)
        {
            w.WriteStartElement("Question");

            w.WriteElementString("Name", qName);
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
            // The cast writes the enum's underlying number, so renumbering QuestionTypes changes
            // the meaning of existing XML.
            w.WriteElementString("QuestionType", System.Convert.ToString((int)oQT));

            if (m_AssociatedProductGroups.Count > 0)
            {
                ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper pgh = new ZALDETIA.CommonLibrary.ProductGroups.clsProductGroupsHelper(DateTime.Today);
                pgh.WriteProductGroupXML(w, m_AssociatedProductGroups);
            }

            if (m_lPrefAnswers.Count > 0)
            {
                m_lPrefAnswers.WriteXML(w);
            }

            w.WriteElementString("Visible", System.Convert.ToString(bVisible));

            if (!string.IsNullOrEmpty(sDefaultAnswer))
            {
                w.WriteElementString("DefaultAnswer", sDefaultAnswer);
            }

            if (IsNomenclatureBrandQuestion)
            {
                w.WriteElementString("IsNomenclatureBrandQuestion", "True");
            }

            w.WriteElementString("QuestionID", QuestionID.ToString());
            w.WriteEndElement();
        }


        /// <summary>
        /// A null node leaves the question as it is. The answer list is always replaced before the
        /// loop, so a question without an Answers element ends with no answers. Elements not named
        /// in the switch are ignored.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
        {
            if (Node != null)
            {
                // The client and date settings are assigned to the fields directly, not through
                // the setters, so the saved Visible flag is kept and the getter applies the
                // product-group check.
                m_gClientID = SetClientID;
                m_UseProductGroupDates = SetUseProductGroupDates;
                // Existing overrides are dropped. A null dictionary is created only when an
                // override is read.
                if (m_dicOverrideNames != null)
                {
                    m_dicOverrideNames = new Dictionary<Guid, string>();
                }

                m_lPrefAnswers = new clsPrefAnswerList();

                foreach (XmlNode oNode in Node.ChildNodes)
                {
                    if (oNode.NodeType == XmlNodeType.Element)
                    {
                        string node = oNode.Name;
                        switch (node)
                        {
                            case "Name":
                                Name = oNode.InnerText;
                                break;

                            case "Answers":
                                // Every answer receives the same filter and settings, so its
                                // visibility is computed against the same client and date rule.
                                m_lPrefAnswers.LoadXML(oNode, FilterClientID, SetClientID, SetUseProductGroupDates);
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
                                        // An empty filter keeps the overrides of all clients, and
                                        // any other value keeps only the matching client's. IDs
                                        // that do not parse are skipped, and for a repeated ID the
                                        // first name wins.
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
                                break;


                            case "QuestionType":
                                int iQ;
                                // Any integer is accepted, even one that matches no QuestionTypes
                                // member. Text that does not parse leaves the type unchanged.
                                if (int.TryParse(oNode.InnerText, out iQ))
                                {
                                    QuestionType = (QuestionTypes)iQ;
                                }
                                break;
                            case "Visible":
                                // bool.TryParse accepts True or False in any case. On any other
                                // text it sets bVisible to false, so a malformed Visible element
                                // hides the question.
                                bool.TryParse(oNode.InnerText, out bVisible);
                                break;
                            case "DefaultAnswer":
                                sDefaultAnswer = oNode.InnerText;
                                break;
                            case "IsNomenclatureBrandQuestion":
                                bool bIsNomenclatureBrandQuestion = false;
                                // Only a parsable value changes the flag. WriteXML omits this
                                // element when the flag is false.
                                if (bool.TryParse(oNode.InnerText, out bIsNomenclatureBrandQuestion))
                                {
                                    IsNomenclatureBrandQuestion = bIsNomenclatureBrandQuestion;
                                }
                                break;
                            case "QuestionID":
                                Guid g = Guid.Empty;
                                // An unparsable ID leaves QuestionID as it was, which is
                                // Guid.Empty on a new question.
                                if (Guid.TryParse(oNode.InnerText, out g))
                                {
                                    QuestionID = g;
                                }
                                break;

                        }
                    }
                }
            }
        }
        #endregion
    }
}
