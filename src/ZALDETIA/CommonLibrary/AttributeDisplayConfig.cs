// Missing type of the attribute display (read by 034's attribute display form), written from its callers.
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The user's attribute display columns (shown, order, consistency check, width), kept in an
    /// XML file of the user next to the program, or in the terminal-server folder when the
    /// program folder is shared under Terminal Services.
    /// </summary>
    public class AttributeDisplayConfig
    {
        /// <summary>
        /// Only the directory of this path is used: the settings file sits there unless the
        /// terminal-server folder applies.
        /// </summary>
        private readonly string m_sAssemblyLocation;
        /// <summary>
        /// Prefixes the settings file name, so each user keeps a separate file.
        /// </summary>
        private readonly string m_sUserName;

        public AttributeDisplayConfig(string AssemblyLocation, string UserName)
        {
            m_sAssemblyLocation = AssemblyLocation;
            m_sUserName = UserName;
            Settings = new List<AttributeConfigSetting>();
        }

        /// <summary>
        /// Filled by AddSetting or LoadSettingsXML and written out by SaveSettingsXML in list
        /// order.
        /// </summary>
        public List<AttributeConfigSetting> Settings { get; private set; }

        public void ClearSettings()
        {
            Settings.Clear();
        }

        public void AddSetting(AttributeConfigSetting Setting)
        {
            Settings.Add(Setting);
        }

        /// <summary>Reads the user's settings file; without one the settings stay as they are.</summary>
        public void LoadSettingsXML(bool SharedAppFolderForTerminalServices, string TerminalServerDatabaseDirectory)
        {
            string sFile = GetSettingsFileName(SharedAppFolderForTerminalServices, TerminalServerDatabaseDirectory);
            if (!File.Exists(sFile))
            {
                return;
            }
            XmlDocument oDoc = new XmlDocument();
            oDoc.Load(sFile);
            // The list is cleared only after the file has loaded, so a file that Load rejects
            // leaves the current settings in place. A file with no Setting elements leaves the
            // list empty.
            ClearSettings();
            foreach (XmlElement oNode in oDoc.SelectNodes("/AttributeDisplaySettings/Setting"))
            {
                AttributeConfigSetting oSetting = new AttributeConfigSetting();
                oSetting.Name = oNode.GetAttribute("Name");
                // GetAttribute returns an empty string for a missing attribute, and XmlConvert
                // then throws FormatException. It also accepts only XML booleans: true, false, 1
                // or 0.
                oSetting.Enabled = XmlConvert.ToBoolean(oNode.GetAttribute("Enabled"));
                oSetting.Order = XmlConvert.ToInt32(oNode.GetAttribute("Order"));
                oSetting.CheckConsistency = XmlConvert.ToBoolean(oNode.GetAttribute("CheckConsistency"));
                oSetting.ConsistnecyCheckEnabled = XmlConvert.ToBoolean(oNode.GetAttribute("ConsistencyCheckEnabled"));
                oSetting.ColumnWidth = XmlConvert.ToInt32(oNode.GetAttribute("ColumnWidth"));
                AddSetting(oSetting);
            }
        }

        public void SaveSettingsXML(bool SharedAppFolderForTerminalServices, string TerminalServerDatabaseDirectory)
        {
            XmlDocument oDoc = new XmlDocument();
            XmlElement oRoot = oDoc.CreateElement("AttributeDisplaySettings");
            oDoc.AppendChild(oRoot);
            foreach (AttributeConfigSetting oSetting in Settings)
            {
                XmlElement oNode = oDoc.CreateElement("Setting");
                // A null Name is saved as an empty attribute.
                oNode.SetAttribute("Name", oSetting.Name ?? string.Empty);
                oNode.SetAttribute("Enabled", XmlConvert.ToString(oSetting.Enabled));
                oNode.SetAttribute("Order", XmlConvert.ToString(oSetting.Order));
                oNode.SetAttribute("CheckConsistency", XmlConvert.ToString(oSetting.CheckConsistency));
                oNode.SetAttribute("ConsistencyCheckEnabled", XmlConvert.ToString(oSetting.ConsistnecyCheckEnabled));
                oNode.SetAttribute("ColumnWidth", XmlConvert.ToString(oSetting.ColumnWidth));
                oRoot.AppendChild(oNode);
            }
            // Save overwrites this user's earlier file and needs the folder to exist already.
            oDoc.Save(GetSettingsFileName(SharedAppFolderForTerminalServices, TerminalServerDatabaseDirectory));
        }

        private string GetSettingsFileName(bool SharedAppFolderForTerminalServices, string TerminalServerDatabaseDirectory)
        {
            string sFolder;
            // The terminal-server folder is used only when the flag is set and IsTerminalSession
            // reports a terminal session; in every other case the program's own folder is used.
            if (SharedAppFolderForTerminalServices && TerminalServer.TerminalServer.IsTerminalSession())
            {
                sFolder = TerminalServerDatabaseDirectory;
            }
            else
            {
                sFolder = Path.GetDirectoryName(m_sAssemblyLocation);
            }
            // A null folder becomes empty, which makes the path relative to the current directory.
            // For example, UserName "admin" gives "admin_AttributeDisplay.xml".
            return Path.Combine(sFolder ?? string.Empty, m_sUserName + "_AttributeDisplay.xml");
        }
    }
}
