using System;
using System.Globalization;
using System.Xml;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Helpers for the "value attribute" XML form, where a field is written as a child element
    /// named after the field that holds its value in a Value attribute: &lt;SKUID Value="12"/&gt;.
    /// </summary>
    public static class XmlUtilities
    {
        private const string VALUE_ATTRIBUTE = "Value";

        /// <summary>
        /// Writes &lt;name Value="value"/&gt;. With skipIfEmpty a null or empty value writes
        /// nothing, so reading it back gives the reader's default.
        /// </summary>
        public static void WriteNodeValueAttr(XmlWriter writer, string name, string value, bool skipIfEmpty)
        {
            if (skipIfEmpty && string.IsNullOrEmpty(value))
                return;

            writer.WriteStartElement(name);
            writer.WriteAttributeString(VALUE_ATTRIBUTE, value ?? string.Empty);
            writer.WriteEndElement();
        }

        public static void WriteNodeValueAttr(XmlWriter writer, string name, int value, bool skipIfEmpty)
        {
            WriteNodeValueAttr(writer, name, value.ToString(CultureInfo.InvariantCulture), skipIfEmpty);
        }

        /// <summary>
        /// The Value attribute of the child element name, or defaultValue when the element or
        /// its attribute is missing.
        /// </summary>
        public static string GetValueAttrValue(XmlNode node, string name, string defaultValue)
        {
            XmlNode child = node.SelectSingleNode(name);
            if (child == null || child.Attributes == null || child.Attributes[VALUE_ATTRIBUTE] == null)
                return defaultValue;
            return child.Attributes[VALUE_ATTRIBUTE].Value;
        }

        public static int GetValueAttrValue(XmlNode node, string name, int defaultValue)
        {
            string value = GetValueAttrValue(node, name, (string)null);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Guid.TryParse: false, and Guid.Empty, for text that is not a Guid.
        /// </summary>
        public static bool TryParseGuid(string value, out Guid result)
        {
            return Guid.TryParse(value, out result);
        }
    }
}
