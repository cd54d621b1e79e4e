/*
 * Keeps an ordered list of preference groups and moves it to and from a Groups XML element, with
 * each item read and written by PreferenceGroup. Loading appends whatever groups the filter keeps,
 * and the string entry point clears the list first.
 */
using System;
using System.Collections.Generic;

using System.IO;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Container for PreferenceGroups
    /// </summary>
    public class PreferenceGroupList : List<PreferenceGroup>
    {
        #region Input/Output
        public void WriteXML(XmlTextWriter w)
        {
            w.WriteStartElement("Groups");
            foreach (PreferenceGroup oPG in this)
            {
                oPG.WriteXML(w);
            }
            w.WriteEndElement();
        }

        /// <summary>
        /// Appends to the existing items without clearing them. Only direct Group children are
        /// read. A group the filter rejects comes back null and is left out.
        /// </summary>
        public void LoadXML(XmlNode Node, Guid FilterClientID, object State, PreferenceGroup.FilterPreferenceGroup FilterPreferenceGroup, Guid SetClientID, bool SetUseProductGroupDates)
        {
            if (Node != null)
            {
                foreach (XmlNode ndPG in Node.SelectNodes("Group"))
                {
                    PreferenceGroup oPG = PreferenceGroup.LoadXML(ndPG, FilterClientID, State, FilterPreferenceGroup, SetClientID, SetUseProductGroupDates);
                    if (oPG != null)
                    {
                        Add(oPG);
                    }
                }
            }
        }

        public string GetSerialization()
        {
            StringWriter sw = new StringWriter();
            XmlTextWriter w = new XmlTextWriter(sw);
            WriteXML(w);
            w.Close();

            return sw.ToString();
        }

        public void LoadSerialization(string PreferencesXml)
        {
            LoadSerialization(PreferencesXml, Guid.Empty, false);
        }

        /// <summary>
        /// A null or empty string returns at once and leaves the current items in place. Otherwise
        /// the list is cleared before parsing, so a parse exception from LoadXml leaves it empty.
        /// </summary>
        public void LoadSerialization(string PreferencesXml, Guid ClientID, bool UseProductGroupDates)
        {
            if (string.IsNullOrEmpty(PreferencesXml))
                return;
            
            this.Clear();

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(PreferencesXml);
            XmlNode ndPGL = doc.DocumentElement;
            LoadXML(ndPGL, ClientID, null, null, ClientID, UseProductGroupDates);
        }
        #endregion
    }

}
