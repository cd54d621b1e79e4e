using System;
using System.Collections.Generic;
using System.Xml;

namespace ZALDETIA.ParadigmPlus.WebCommon
{
    /// <summary>
    /// Binary and XML forms of the plain lists (Guid, string) that the serializable classes carry
    /// as fields. Each list is written as its count (-1 for null) then its items.
    /// </summary>
    public static class BaseSerializationHelper
    {
        public static void GetBinarySerialization(SerializationWriter writer, List<Guid> values)
        {
            writer.Write(values);
        }

        public static List<Guid> LoadGuidBinarySerialization(SerializationReader reader)
        {
            return reader.ReadList<Guid>();
        }

        public static void GetBinarySerialization(SerializationWriter writer, List<string> values)
        {
            writer.WriteOptimized(values == null ? -1 : values.Count);
            if (values != null)
                foreach (string value in values)
                    writer.WriteOptimized(value);
        }

        public static List<string> LoadBinarySerialization(SerializationReader reader)
        {
            int count = reader.ReadOptimizedInt32();
            if (count < 0)
                return null;

            List<string> result = new List<string>(count);
            for (int i = 0; i < count; i++)
                result.Add(reader.ReadOptimizedString());
            return result;
        }

        /// <summary>
        /// Writes the list as an element named elementName holding one Value element per item.
        /// </summary>
        public static void GetSerialization(List<string> values, XmlWriter writer, string elementName)
        {
            writer.WriteStartElement(elementName);
            foreach (string value in values)
                writer.WriteElementString("Value", value);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the Value elements under node written by GetSerialization.
        /// </summary>
        public static List<string> LoadListStringSerialization(XmlNode node)
        {
            List<string> result = new List<string>();
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType == XmlNodeType.Element)
                    result.Add(child.InnerText);
            }
            return result;
        }
    }
}
