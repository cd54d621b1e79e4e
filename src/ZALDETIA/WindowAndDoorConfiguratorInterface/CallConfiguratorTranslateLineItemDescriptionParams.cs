// Missing type of the configurator engine (part 011), written from its callers: the line whose description
// the configurator translates (IConfigurator3.TranslateLineItemDescription), handed over as XML. The line
// itself stays in this process; the XML names it by a key, as GlobalChangesSeriesParameters does.
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Xml.Linq;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.WindowAndDoorConfiguratorInterface
{
    public class CallConfiguratorTranslateLineItemDescriptionParams
    {
        private static readonly ConcurrentDictionary<Guid, clsLineItemMaster> s_oLines = new ConcurrentDictionary<Guid, clsLineItemMaster>();

        public clsLineItemMaster LineItemMaster { get; set; }
        /// <summary>The culture the description is translated into.</summary>
        public CultureInfo TranslationCulture { get; set; }
        /// <summary>The error message XML of the translation (empty when it went well).</summary>
        public string ErrorMessage { get; set; }

        public string GetSerialization()
        {
            Guid gLine = Guid.NewGuid();
            if (LineItemMaster != null)
                s_oLines[gLine] = LineItemMaster;
            return new XElement("CallConfiguratorTranslateLineItemDescriptionParams",
                new XAttribute("Line", LineItemMaster != null ? gLine : Guid.Empty),
                new XAttribute("TranslationCulture", TranslationCulture != null ? TranslationCulture.Name : string.Empty),
                new XElement("ErrorMessage", ErrorMessage ?? string.Empty)).ToString();
        }

        public void LoadSerialization(string Serialization)
        {
            XElement oRoot = XElement.Parse(Serialization);
            clsLineItemMaster oLine;
            LineItemMaster = s_oLines.TryRemove((Guid)oRoot.Attribute("Line"), out oLine) ? oLine : null;
            string sCulture = (string)oRoot.Attribute("TranslationCulture");
            TranslationCulture = string.IsNullOrEmpty(sCulture) ? null : CultureInfo.GetCultureInfo(sCulture);
            ErrorMessage = (string)oRoot.Element("ErrorMessage");
        }
    }
}
