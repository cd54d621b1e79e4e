using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The writer settings shared by the XML serializers. Their output is embedded in other
    /// documents (often with WriteRaw), so it has no declaration and may hold several top-level
    /// elements.
    /// </summary>
    public static class XmlSettingHelper
    {
        public static XmlWriterSettings GetSettings()
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            settings.OmitXmlDeclaration = true;
            settings.ConformanceLevel = ConformanceLevel.Fragment;
            return settings;
        }
    }
}
