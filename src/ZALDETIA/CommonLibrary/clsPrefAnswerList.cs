/*
 * Holds a question's answers, reads and writes them as an Answers element, and finds an answer by
 * name.
 */
using System;
using System.Collections.Generic;

using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    public class clsPrefAnswerList : List<clsPrefAnswer>
    {
        #region Input/Output
        public void WriteXML(XmlTextWriter w)
		{
			w.WriteStartElement("Answers");
			foreach (clsPrefAnswer oAnswer in this)
			{
				oAnswer.WriteXML(w);
			}
			w.WriteEndElement();
		}

        /// <summary>
        /// Appends one answer per direct Answer child, whether visible or not, without clearing the
        /// list first.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
		{
			if (Node != null)
			{
				XmlNodeList ndAnswers = Node.SelectNodes("Answer");
				if (ndAnswers != null)
				{
				    foreach (XmlNode ndAnswer in ndAnswers)
				    {
					    clsPrefAnswer oAnswer = new clsPrefAnswer();
					    oAnswer.LoadXML(ndAnswer, FilterClientID, SetClientID, SetUseProductGroupDates);
					    Add(oAnswer);
				    }
				}
			}
		}
		#endregion

		/// <summary>
		/// Matches names using the current culture and ignoring case. The getter returns the first
		/// match or null. The setter replaces the first match and does nothing when no answer has
		/// that name, so it never adds one.
		/// </summary>
		public clsPrefAnswer this[string name]
		{
			get
			{
				foreach(clsPrefAnswer answer in this)
				{
					if(answer.Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
						return answer;
				}
				return null;
			}
			set
			{
				for(int i = 0; i < this.Count; i++)
				{
					if(this[i].Name.Equals(name, StringComparison.CurrentCultureIgnoreCase))
					{
						this[i] = value;
						return;
					}
				}			
			}
		}
	}
}
