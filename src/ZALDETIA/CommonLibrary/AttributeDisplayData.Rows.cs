// Missing type of the attribute display, written from its callers: the server data layer (048) stores
// a line's attributes as its history XML; the attribute display form (034) shows a quote's attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary.Preferences;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The attributes (answered questions) of a quote's units, one row a line: read from each line
    /// item master's unit configuration, whose windows give, in order, the attributes of the
    /// master's unit lines.
    /// </summary>
    public partial class AttributeDisplayData
    {
        private const string WINDOWS_XPATH = "/windowgroup/windowsets/windowset/windows/window";
        private const string QUESTIONS_XPATH = "questiongroups/questiongroup/questions/question";

        private bool m_bGetAll;
        private bool m_bShowNonVisible;
        private bool m_bIncludeAllConfigurators;
        private bool m_bHideAdditionalLines;
        private bool m_bHideParentAttributes;
        private bool m_bHideAccessoryAttributes;
        private Guid m_gConfiguratorID;

        /// <summary>The attributes of every line of the quote.</summary>
        /// <param name="GetAll">Also the questions not marked for the attribute display.</param>
        /// <param name="IncludeAllConfigurators">Attributes of the masters of every configurator, not only of ConfiguratorID's.</param>
        /// <param name="ShowNonVisible">Also the questions that are not visible.</param>
        /// <param name="HideLinesForInaccessibleBrands">Leave out the masters locked for a brand the user may not quote.</param>
        /// <param name="ProcessPreferences">Mark each answer as matching the quote's preferences or not.</param>
        /// <param name="HideAdditionalLines">Leave out the value-add lines.</param>
        public AttributeDisplayData(clsQuotation Quote, Guid ConfiguratorID, bool GetAll, bool IncludeAllConfigurators, bool ShowNonVisible,
            bool HideLinesForInaccessibleBrands, bool ProcessPreferences, bool HideAdditionalLines, bool HideParentAttributes, bool HideAccessoryAttributes)
            : this(ConfiguratorID, GetAll, ShowNonVisible)
        {
            m_bIncludeAllConfigurators = IncludeAllConfigurators;
            m_bHideAdditionalLines = HideAdditionalLines;
            m_bHideParentAttributes = HideParentAttributes;
            m_bHideAccessoryAttributes = HideAccessoryAttributes;
            foreach (clsLineItemMaster oMaster in Quote.LineItemMasters)
            {
                if (oMaster.Deleted || (HideLinesForInaccessibleBrands && oMaster.LineItems.Count > 0 && oMaster.LineItems.TrueForAll(li => li.IsLocked)))
                {
                    continue;
                }
                IDictionary<string, clsPreferences> dicPreferences = null;
                if (ProcessPreferences && Quote.ConfiguratorPreferences != null)
                {
                    IDictionary<string, clsPreferences> dicDimensions;
                    GetPreferenceLookupDictionary(Quote.ConfiguratorPreferences.GetByBrandID(new[] { oMaster.BrandID }, true), out dicDimensions, out dicPreferences, null);
                    foreach (KeyValuePair<string, clsPreferences> oPair in dicDimensions)
                    {
                        dicPreferences[oPair.Key] = oPair.Value;
                    }
                }
                AddLineItemMaster(oMaster, dicPreferences);
            }
        }

        /// <summary>The attributes of one line item master (its attribute history).</summary>
        public AttributeDisplayData(clsLineItemMaster LineItemMaster, Guid ConfiguratorID, bool GetAll, bool ShowNonVisible)
            : this(ConfiguratorID, GetAll, ShowNonVisible)
        {
            AddLineItemMaster(LineItemMaster, null);
        }

        private AttributeDisplayData(Guid ConfiguratorID, bool GetAll, bool ShowNonVisible)
        {
            m_gConfiguratorID = ConfiguratorID;
            m_bGetAll = GetAll;
            m_bShowNonVisible = ShowNonVisible;
            AttributeDisplayRows = new List<AttributeDisplayRow>();
            ConsistencyColumns = new List<string>();
            LockedConsistencyColumns = new List<string>();
        }

        /// <summary>The rows, in quote order; the rows of one line number follow each other.</summary>
        public List<AttributeDisplayRow> AttributeDisplayRows { get; private set; }

        /// <summary>The columns whose questions ask for a consistency check.</summary>
        public List<string> ConsistencyColumns { get; private set; }

        /// <summary>The columns whose questions lock their consistency check.</summary>
        public List<string> LockedConsistencyColumns { get; private set; }

        /// <summary>The attribute columns, each once, in the order first met.</summary>
        public List<string> GetUnquieColumnNames()
        {
            List<string> alNames = new List<string>();
            foreach (AttributeDisplayRow oRow in AttributeDisplayRows)
            {
                foreach (AttributeDisplayRecord oRecord in oRow.AttributeDisplay)
                {
                    if (!alNames.Contains(oRecord.ColumnName))
                    {
                        alNames.Add(oRecord.ColumnName);
                    }
                }
            }
            return alNames;
        }

        /// <summary>Whether the rows answer the column in more than one way.</summary>
        public bool CheckColumnInconsistent(string ColumnName)
        {
            string sFirst = null;
            foreach (AttributeDisplayRow oRow in AttributeDisplayRows)
            {
                foreach (AttributeDisplayRecord oRecord in oRow.AttributeDisplay)
                {
                    if (oRecord.ColumnName == ColumnName)
                    {
                        if (sFirst == null)
                        {
                            sFirst = oRecord.AnswerName ?? string.Empty;
                        }
                        else if (sFirst != (oRecord.AnswerName ?? string.Empty))
                        {
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The columns checked for consistency that are inconsistent. A column is checked when its
        /// setting says so; a column without a setting when its questions ask for it.
        /// </summary>
        public List<string> GetInconsistentCols(List<AttributeConfigSetting> Settings)
        {
            List<string> alInconsistent = new List<string>();
            foreach (string sName in GetUnquieColumnNames())
            {
                AttributeConfigSetting oSetting = Settings == null ? null : Settings.Find(s => s.Name == sName);
                bool bCheck = oSetting != null ? oSetting.CheckConsistency : ConsistencyColumns.Contains(sName);
                if (bCheck && CheckColumnInconsistent(sName))
                {
                    alInconsistent.Add(sName);
                }
            }
            return alInconsistent;
        }

        /// <summary>The rows and their attributes as XML.</summary>
        public string GetSerialization(bool OmitXmlDeclaration)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter oWriter = XmlWriter.Create(sb, new XmlWriterSettings { OmitXmlDeclaration = OmitXmlDeclaration }))
            {
                oWriter.WriteStartElement("AttributeDisplayData");
                foreach (AttributeDisplayRow oRow in AttributeDisplayRows)
                {
                    oWriter.WriteStartElement("Row");
                    oWriter.WriteAttributeString("LineNumber", oRow.LineNumber ?? string.Empty);
                    oWriter.WriteAttributeString("Level", XmlConvert.ToString(oRow.Level));
                    oWriter.WriteAttributeString("UnitType", oRow.UnitType ?? string.Empty);
                    oWriter.WriteAttributeString("Description", oRow.Description ?? string.Empty);
                    oWriter.WriteAttributeString("RoomLocation", oRow.RoomLocation ?? string.Empty);
                    oWriter.WriteAttributeString("Quantity", XmlConvert.ToString(oRow.Quantity));
                    foreach (AttributeDisplayRecord oRecord in oRow.AttributeDisplay)
                    {
                        oWriter.WriteStartElement("Attribute");
                        oWriter.WriteAttributeString("DisplayName", oRecord.DisplayName ?? string.Empty);
                        oWriter.WriteAttributeString("AnswerName", oRecord.AnswerName ?? string.Empty);
                        if (!string.IsNullOrEmpty(oRecord.ColumnHeaderName))
                        {
                            oWriter.WriteAttributeString("ColumnHeaderName", oRecord.ColumnHeaderName);
                        }
                        if (oRecord.MatchesPreference.HasValue)
                        {
                            oWriter.WriteAttributeString("MatchesPreference", XmlConvert.ToString(oRecord.MatchesPreference.Value));
                        }
                        oWriter.WriteEndElement();
                    }
                    oWriter.WriteEndElement();
                }
                foreach (string sName in ConsistencyColumns)
                {
                    oWriter.WriteStartElement("ConsistencyColumn");
                    oWriter.WriteAttributeString("Name", sName);
                    oWriter.WriteAttributeString("Locked", XmlConvert.ToString(LockedConsistencyColumns.Contains(sName)));
                    oWriter.WriteEndElement();
                }
                oWriter.WriteEndElement();
            }
            return sb.ToString();
        }

        /// <summary>
        /// The master's rows. A unit master of the configurator whose first line is numbered 0 gets
        /// a parent row (level 0, the master's number) and the units under that line numbered
        /// "007"; other masters get a row per line numbered "master-item".
        /// </summary>
        private void AddLineItemMaster(clsLineItemMaster Master, IDictionary<string, clsPreferences> Preferences)
        {
            Queue<XmlElement> qWindows = new Queue<XmlElement>();
            if ((m_bIncludeAllConfigurators || Master.ConfiguratorID == m_gConfiguratorID) && !string.IsNullOrEmpty(Master.UnitConfiguration))
            {
                XmlDocument oDoc = new XmlDocument();
                oDoc.LoadXml(Master.UnitConfiguration);
                foreach (XmlElement oWindow in oDoc.SelectNodes(WINDOWS_XPATH))
                {
                    qWindows.Enqueue(oWindow);
                }
            }
            string sMaster = Master.NumberForDisplay.ToString();
            if (Master.ConfiguratorID == m_gConfiguratorID && Master.LineItems.Count > 0 && Master.LineItems[0].Number == 0)
            {
                clsLineItem oUnit = Master.LineItems[0];
                AttributeDisplayRow oParent = AddRow(oUnit, sMaster, 0, qWindows, Preferences, oUnit.LineItems.Count == 0 && !m_bHideParentAttributes);
                oParent.Description = string.IsNullOrEmpty(Master.Description) ? oUnit.Description : Master.Description;
                AddSubLines(oUnit, sMaster, 1, qWindows, Preferences, true);
                for (int i = 1; i < Master.LineItems.Count; i++)
                {
                    AddLine(Master.LineItems[i], sMaster + "-" + Master.LineItems[i].Number, 1, qWindows, Preferences, sMaster, false);
                }
            }
            else
            {
                foreach (clsLineItem oLine in Master.LineItems)
                {
                    AddLine(oLine, sMaster + "-" + oLine.Number, 1, qWindows, Preferences, sMaster, false);
                }
            }
        }

        private void AddLine(clsLineItem Line, string LineNumber, int Level, Queue<XmlElement> Windows, IDictionary<string, clsPreferences> Preferences, string MasterNumber, bool Padded)
        {
            if (Line.Deleted || (m_bHideAdditionalLines && Line.ConfiguratorType == ConfiguratorTypes.ValueAdd))
            {
                return;
            }
            AddRow(Line, LineNumber, Level, Windows, Preferences, Line.ConfiguratorType != ConfiguratorTypes.ValueAdd);
            AddSubLines(Line, MasterNumber, Level + 1, Windows, Preferences, Padded);
        }

        /// <summary>Sub lines of a unit are numbered "007"; value-add lines keep "master-item".</summary>
        private void AddSubLines(clsLineItem Line, string MasterNumber, int Level, Queue<XmlElement> Windows, IDictionary<string, clsPreferences> Preferences, bool Padded)
        {
            foreach (clsLineItem oSub in Line.LineItems)
            {
                string sNumber = Padded && oSub.ConfiguratorType != ConfiguratorTypes.ValueAdd ? oSub.Number.ToString().PadLeft(3, '0') : MasterNumber + "-" + oSub.Number;
                AddLine(oSub, sNumber, Level, Windows, Preferences, MasterNumber, Padded);
            }
        }

        /// <summary>A row for the line; a unit row takes the attributes of the next window.</summary>
        private AttributeDisplayRow AddRow(clsLineItem Line, string LineNumber, int Level, Queue<XmlElement> Windows, IDictionary<string, clsPreferences> Preferences, bool TakesWindow)
        {
            AttributeDisplayRow oRow = new AttributeDisplayRow
            {
                LineNumber = LineNumber,
                Level = Level,
                UnitType = Line.ConfiguratorType.ToString(),
                Description = Line.Description,
                RoomLocation = Line.Room,
                Quantity = Line.Quantity
            };
            if (TakesWindow && Windows.Count > 0)
            {
                XmlElement oWindow = Windows.Dequeue();
                if (!(m_bHideAccessoryAttributes && Line.ConfiguratorType == ConfiguratorTypes.Accessory))
                {
                    ReadAttributes(oRow, oWindow, Preferences);
                }
            }
            AttributeDisplayRows.Add(oRow);
            return oRow;
        }

        private void ReadAttributes(AttributeDisplayRow Row, XmlElement Window, IDictionary<string, clsPreferences> Preferences)
        {
            foreach (XmlElement oQuestion in Window.SelectNodes(QUESTIONS_XPATH))
            {
                string sName = GetValue(oQuestion, "displayname");
                if (string.IsNullOrEmpty(sName)
                    || (!m_bShowNonVisible && !GetFlag(oQuestion, "visible", true))
                    || (!m_bGetAll && !GetFlag(oQuestion, "includeinattributedisplay", true)))
                {
                    continue;
                }
                AttributeDisplayRecord oRecord = new AttributeDisplayRecord
                {
                    DisplayName = sName,
                    AnswerName = GetValue(oQuestion, "answername") ?? string.Empty,
                    ColumnHeaderName = GetValue(oQuestion, "columnheadername")
                };
                clsPreferences oPreference;
                if (Preferences != null && Preferences.TryGetValue(sName, out oPreference))
                {
                    string sPreferred = string.IsNullOrEmpty(oPreference.OverrideQuestionAnswerName) ? oPreference.AnswerName : oPreference.OverrideQuestionAnswerName;
                    oRecord.MatchesPreference = string.Equals(sPreferred, oRecord.AnswerName, StringComparison.OrdinalIgnoreCase);
                }
                if (GetFlag(oQuestion, "checkconsistency", false) && !ConsistencyColumns.Contains(oRecord.ColumnName))
                {
                    ConsistencyColumns.Add(oRecord.ColumnName);
                }
                if (GetFlag(oQuestion, "inconsistencychecklocked", false) && !LockedConsistencyColumns.Contains(oRecord.ColumnName))
                {
                    LockedConsistencyColumns.Add(oRecord.ColumnName);
                }
                Row.AttributeDisplay.Add(oRecord);
            }
        }

        /// <summary>The Value of the question's child element of that name; null when it has none.</summary>
        private static string GetValue(XmlElement Question, string Name)
        {
            XmlElement oNode = Question[Name];
            return oNode == null || !oNode.HasAttribute("Value") ? null : oNode.GetAttribute("Value");
        }

        private static bool GetFlag(XmlElement Question, string Name, bool Default)
        {
            string sValue = GetValue(Question, Name);
            bool bValue;
            return sValue != null && bool.TryParse(sValue, out bValue) ? bValue : Default;
        }
    }
}
