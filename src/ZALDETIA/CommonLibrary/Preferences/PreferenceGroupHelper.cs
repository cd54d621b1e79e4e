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
    
        /// <summary>
        /// The preference groups of the newest configurator's preferences XML for the client (its
        /// parent's when it has none of its own); groups whose security the user lacks are left out
        /// unless Filter decides. Empty when the configurator has no preferences.
        /// </summary>
        public static PreferenceGroupList LoadGroups(ZALDETIA.ApplicationObject.clsApplicationObject AppObject, PreferenceTypes PreferenceType, System.Guid ClientID, System.Guid ParentClientID,
            ZALDETIA.User.clsUser User, PreferenceGroup.FilterPreferenceGroup Filter, bool UseProductGroupDates)
        {
            PreferenceGroupList oList = new PreferenceGroupList();
            ConfiguratorStruct oConfigurator = AppObject.DataAccess.GetNewestVersion(AppObject.DataAccess.GetConfiguratorID(ConfiguratorTypes.Configurator));
            if (oConfigurator == null || string.IsNullOrEmpty(oConfigurator.Preferences))
                return oList;

            XmlDocument doc = new XmlDocument();
            doc.XmlResolver = null;
            doc.LoadXml(oConfigurator.Preferences);
            System.Guid gClientID = ClientID != System.Guid.Empty ? ClientID : ParentClientID;
            PreferenceGroup.FilterPreferenceGroup oFilter = Filter ?? ((sSecurity, iBrandID, oState) =>
                !string.IsNullOrEmpty(sSecurity) && (User == null || !User.ValidateSecurity(sSecurity)));
            oList.LoadXML(doc.DocumentElement, gClientID, User, oFilter, gClientID, UseProductGroupDates);
            return oList;
        }
}
}
