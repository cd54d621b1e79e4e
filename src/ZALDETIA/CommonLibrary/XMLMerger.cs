// Missing type of the server data layer (part 048), written from its callers.
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Lays one rights document over another: a right the overlay names replaces the base's value,
    /// a right only one of them names is kept (&lt;Security&gt;&lt;Right&gt;True&lt;/Right&gt;&lt;/Security&gt;).
    /// </summary>
    public class XMLMerger
    {
        private readonly string m_sBaseXML;
        private readonly string m_sOverlayXML;

        public XMLMerger(string BaseXML, string OverlayXML)
        {
            m_sBaseXML = BaseXML;
            m_sOverlayXML = OverlayXML;
        }

        public string MergeXML()
        {
            if (string.IsNullOrEmpty(m_sOverlayXML))
            {
                return m_sBaseXML ?? string.Empty;
            }
            if (string.IsNullOrEmpty(m_sBaseXML))
            {
                return m_sOverlayXML;
            }
            XmlDocument baseDoc = new XmlDocument();
            baseDoc.LoadXml(m_sBaseXML);
            XmlDocument overlayDoc = new XmlDocument();
            overlayDoc.LoadXml(m_sOverlayXML);
            foreach (XmlNode overlayNode in overlayDoc.DocumentElement.ChildNodes)
            {
                if (overlayNode.NodeType != XmlNodeType.Element)
                {
                    continue;
                }
                XmlNode imported = baseDoc.ImportNode(overlayNode, true);
                XmlNode existing = baseDoc.DocumentElement[overlayNode.Name];
                if (existing != null)
                {
                    baseDoc.DocumentElement.ReplaceChild(imported, existing);
                }
                else
                {
                    baseDoc.DocumentElement.AppendChild(imported);
                }
            }
            return baseDoc.OuterXml;
        }
    }
}
