/*
 * Keeps the list of question strings an answer depends on, and writes or reads them as
 * FilterQuestion elements under AnswerFilter/FilterQuestions.
 */
using System.Collections;


using System.Xml;

namespace ZALDETIA.CommonLibrary
{
	public class clsAnswerFilter
	{
		private ArrayList alQuestions;

		public clsAnswerFilter()
		{
			alQuestions = new ArrayList();
		}

		public ArrayList Questions
		{
			get
			{
				return alQuestions;
			}
			set
			{
				alQuestions = value;
			}
		}

		/// <summary>
		/// Writes nothing when the list is empty, so the AnswerFilter element is then absent. Each
		/// item is cast to string, and a non-string entry throws InvalidCastException.
		/// </summary>
		public void WriteXML(XmlTextWriter w) 
		{
			if (alQuestions.Count > 0)
			{
				w.WriteStartElement("AnswerFilter");
				w.WriteStartElement("FilterQuestions");
				foreach (string sQuestionDepIdx in alQuestions)
				{
					w.WriteStartElement("FilterQuestion");
					w.WriteString(sQuestionDepIdx);
					w.WriteEndElement();
				}
				w.WriteEndElement();
				w.WriteEndElement();	
			}
		}
        
        /// <summary>
        /// A null node leaves the current list untouched. Otherwise the list is replaced with one
        /// entry per FilterQuestion, taken from its text.
        /// </summary>
        public void LoadXML(XmlNode Node)
        {
            if (Node == null)
                return;

			Questions = new ArrayList();
			XmlNodeList ndFilterQuestions = Node.SelectNodes("FilterQuestions/FilterQuestion");
			foreach (XmlNode ndFilterQuestion in ndFilterQuestions)
			{
				Questions.Add(ndFilterQuestion.InnerText);
			}
        }
    }
}
