using System.Xml;

namespace ZALDETIA.CommonLibrary.BPCore
{
    /// <summary>
    /// XML helpers for BOM documents, whose elements carry their value in an attribute.
    /// </summary>
    public static class DorvoRa
    {
        /// <summary>
        /// The value of the node's attribute at Index; throws when the node has no such attribute.
        /// </summary>
        public static string GetAttrValue(XmlNode Node, int Index)
        {
            return Node.Attributes.Item(Index).Value;
        }
    }
}
