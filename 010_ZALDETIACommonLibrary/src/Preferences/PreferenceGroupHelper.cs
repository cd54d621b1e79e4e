using System.Xml;

namespace ZALDETIA.CommonLibrary.Preferences
{
    /// <summary>
    /// Reads the preference groups of a catalogue's preferences XML.
    /// </summary>
    public static class PreferenceGroupHelper
    {
        /// <summary>
        /// The groups of the preferences XML (a "Groups" element of "Group" elements) with their own
        /// attributes only (name, security, brand, backend, nomenclature): their headers are not read.
        /// Empty when there is no XML.
        /// </summary>
        public static PreferenceGroupList LoadGroupLevelDataFromXml(string PreferencesXml)
        {
            PreferenceGroupList oList = new PreferenceGroupList();
            if (string.IsNullOrEmpty(PreferencesXml))
                return oList;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(PreferencesXml);
            foreach (XmlNode ndGroup in doc.DocumentElement.SelectNodes("Group"))
            {
                // A shallow copy keeps the group's attributes and drops its headers.
                PreferenceGroup oGroup = PreferenceGroup.LoadXML(ndGroup.CloneNode(false), System.Guid.Empty, null, null, System.Guid.Empty, false);
                if (oGroup != null)
                    oList.Add(oGroup);
            }
            return oList;
        }
    }
}
