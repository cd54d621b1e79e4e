/*
 * Holds the headers of a group and reads or writes them as Header elements inside a Headers
 * element.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    public class clsPrefHeaderList : List<clsPrefHeader>
    {
        #region Input/Output
        public void WriteXML(XmlTextWriter w)
		{
			w.WriteStartElement("Headers");

			foreach (clsPrefHeader oHeader in this)
			{
				oHeader.WriteXML(w);
			}
			
			w.WriteEndElement();
		}

        /// <summary>
        /// Appends one header per direct Header child without clearing the existing entries. A null
        /// node adds nothing.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, Guid SetClientID, bool SetUseProductGroupDates)
		{
			if (Node != null)
			{
				foreach (XmlNode ndHeader in Node.SelectNodes("Header"))
				{
					clsPrefHeader headerfld = new clsPrefHeader();
					headerfld.LoadXML(ndHeader, FilterClientID, SetClientID, SetUseProductGroupDates);
					Add(headerfld);
				}
			}
		}

        #endregion

    }

}
