/*
 * Holds a header's questions, writes them as Question elements inside Questions, loads them from
 * Question and Dimension children, and finds a question by name.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    public class clsPrefQuestionList : List<clsPrefQuestion>
    {
        #region Input/Output
        public void WriteXML(XmlTextWriter w)
        {
            w.WriteStartElement("Questions");
            foreach (clsPrefQuestion oPrefQuestion in this)
            {
                oPrefQuestion.WriteXML(w);
            }
            w.WriteEndElement();
        }


        /// <summary>
        /// All Question children are added before any Dimension children, whatever their order in
        /// the document. For example, Dimension, Question, Dimension loads as Question, Dimension,
        /// Dimension. Every question is added whether visible or not, and existing entries are
        /// kept.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
        {
            if (Node != null)
            {
                foreach (XmlNode ndQuestion in Node.SelectNodes("Question"))
                {
                    clsPrefQuestion oPrefQuestion = new clsPrefQuestion();
                    oPrefQuestion.LoadXML(ndQuestion, FilterClientID, SetClientID, SetUseProductGroupDates);
                    Add(oPrefQuestion);
                }

                foreach (XmlNode ndQuestion in Node.SelectNodes("Dimension"))
                {
                    clsPrefQuestion oPrefQuestion = new clsPrefQuestion();
                    oPrefQuestion.LoadXML(ndQuestion, FilterClientID, SetClientID, SetUseProductGroupDates);
                    Add(oPrefQuestion);
                }
            }
        }
        #endregion

        /// <summary>
        /// Matches names using the current culture and ignoring case. The getter returns the first
        /// match or null. The setter replaces the first match and never adds a missing name.
        /// </summary>
        public clsPrefQuestion this[string name]
        {
            get
            {
                foreach (clsPrefQuestion question in this)
                {
                    if (question.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                        return question;
                }
                return null;
            }
            set
            {
                for (int i = 0; i < this.Count; i++)
                {
                    if (this[i].Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
                    {
                        this[i] = value;
                        return;
                    }
                }
            }
        }
    }
}
