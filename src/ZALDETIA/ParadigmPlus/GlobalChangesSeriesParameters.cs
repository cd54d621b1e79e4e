/*
 * Carries one global series change for a line across IConfigurator.ApplyGlobalChangesSeries as an
 * XML string, and back again with its results. The line object itself never goes into the string.
 * GetSerialization parks it in a process-wide map under a fresh Guid and writes only that Guid.
 * LoadSerialization takes it back out by that key, so both sides must run in the same process, and
 * each serialization hands its line to at most one later load.
 */
using System;
using System.Collections.Concurrent;
using System.Xml.Linq;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>
    /// A global series change of one line for a configurator (IConfigurator.ApplyGlobalChangesSeries), passed
    /// as a string and returned the same way with the results. The line itself is handed over inside this
    /// process: the string carries a key to it.
    /// </summary>
    public class GlobalChangesSeriesParameters
    {
        /// <summary>
        /// Shared by every instance and thread, hence the concurrent map; an entry stays here until
        /// a LoadSerialization reads its key.
        /// </summary>
        private static readonly ConcurrentDictionary<Guid, clsLineItemMaster> s_oLines = new ConcurrentDictionary<Guid, clsLineItemMaster>();

        /// <summary>
        /// Leaves KeepPrices, KeepCustomerPrices, UsePreferences and UseLatestPK false; set them
        /// before GetSerialization if needed.
        /// </summary>
        public GlobalChangesSeriesParameters(clsLineItemMaster LIM, string Change, string GlobalChangesSeries, int SpecificWSID, bool DoUpdateLinesLogic, bool ShowAdditionalInfo)
        {
            this.LIM = LIM;
            this.Change = Change;
            this.GlobalChangesSeries = GlobalChangesSeries;
            this.SpecificWSID = SpecificWSID;
            this.DoUpdateLinesLogic = DoUpdateLinesLogic;
            this.ShowAdditionalInfo = ShowAdditionalInfo;
        }

        /// <summary>
        /// Rebuilds from a GetSerialization string, which also removes the line from the shared
        /// map, so a second instance built from the same string gets a null LIM.
        /// </summary>
        public GlobalChangesSeriesParameters(string Serialization)
        {
            LoadSerialization(Serialization);
        }

        public clsLineItemMaster LIM { get; set; }
        /// <summary>The change: the new series.</summary>
        public string Change { get; set; }
        /// <summary>The configurator's global series change definition (ConfiguratorStruct.GlobalChangesSeries).</summary>
        public string GlobalChangesSeries { get; set; }
        /// <summary>Window set to use, -1 for none.</summary>
        public int SpecificWSID { get; set; } = -1;
        public bool DoUpdateLinesLogic { get; set; }
        public bool ShowAdditionalInfo { get; set; }
        public bool KeepPrices { get; set; }
        public bool KeepCustomerPrices { get; set; }
        public bool UsePreferences { get; set; }
        public bool UseLatestPK { get; set; }
        public string ErrorMessage { get; set; } = string.Empty;
        /// <summary>Result of each question of the change (XML), empty when nothing changed.</summary>
        public string ResultXml { get; set; } = string.Empty;
        /// <summary>Messages of the catalogue update (message XML).</summary>
        public string PKUpdateMessages { get; set; } = string.Empty;

        public string GetSerialization()
        {
            Guid gLine = Guid.NewGuid();
            // A null LIM is not stored and is written as Guid.Empty, which no map entry carries,
            // so the load side gets null again.
            if (LIM != null)
                s_oLines[gLine] = LIM;
            // Null strings are written as empty elements and come back as empty strings, so a null
            // Change reads back as "".
            return new XElement("GlobalChangesSeriesParameters",
                new XAttribute("Line", LIM != null ? gLine : Guid.Empty),
                new XAttribute("SpecificWSID", SpecificWSID),
                new XAttribute("DoUpdateLinesLogic", DoUpdateLinesLogic),
                new XAttribute("ShowAdditionalInfo", ShowAdditionalInfo),
                new XAttribute("KeepPrices", KeepPrices),
                new XAttribute("KeepCustomerPrices", KeepCustomerPrices),
                new XAttribute("UsePreferences", UsePreferences),
                new XAttribute("UseLatestPK", UseLatestPK),
                new XElement("Change", Change ?? string.Empty),
                new XElement("GlobalChangesSeries", GlobalChangesSeries ?? string.Empty),
                new XElement("ErrorMessage", ErrorMessage ?? string.Empty),
                new XElement("ResultXml", ResultXml ?? string.Empty),
                new XElement("PKUpdateMessages", PKUpdateMessages ?? string.Empty)).ToString();
        }

        public void LoadSerialization(string Serialization)
        {
            XElement oRoot = XElement.Parse(Serialization);
            clsLineItemMaster oLine;
            // The explicit casts throw if an attribute is missing, so the string must come from
            // GetSerialization; missing elements read as null instead.
            Guid gLine = (Guid)oRoot.Attribute("Line");
            // TryRemove makes the handover one-shot: the first load gets the line, and any later
            // load of the same string gets null.
            LIM = s_oLines.TryRemove(gLine, out oLine) ? oLine : null;
            SpecificWSID = (int)oRoot.Attribute("SpecificWSID");
            DoUpdateLinesLogic = (bool)oRoot.Attribute("DoUpdateLinesLogic");
            ShowAdditionalInfo = (bool)oRoot.Attribute("ShowAdditionalInfo");
            KeepPrices = (bool)oRoot.Attribute("KeepPrices");
            KeepCustomerPrices = (bool)oRoot.Attribute("KeepCustomerPrices");
            UsePreferences = (bool)oRoot.Attribute("UsePreferences");
            UseLatestPK = (bool)oRoot.Attribute("UseLatestPK");
            Change = (string)oRoot.Element("Change");
            GlobalChangesSeries = (string)oRoot.Element("GlobalChangesSeries");
            ErrorMessage = (string)oRoot.Element("ErrorMessage");
            ResultXml = (string)oRoot.Element("ResultXml");
            PKUpdateMessages = (string)oRoot.Element("PKUpdateMessages");
        }
    }
}
