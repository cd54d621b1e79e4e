/*
 * Holds one SQL parameter's name, SQL type and text value, and writes it either as an XML element
 * or into a binary stream. In XML the name and the numeric type are attributes and the value is
 * the element text. The binary form writes a version, the name, the numeric type and the value,
 * and loading reads them back in that same order.
 */
using System;
using System.Data;
using System.Xml;
using ZALDETIA.ParadigmPlus.WebCommon;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
    /// <summary>
    /// One SQL parameter an advanced search's where clauses refer to: its name, SQL type and
    /// value (as text), so the search can be rebuilt as a parameterised command on the server.
    /// </summary>
    public class SqlParameterInfo : AWTSBinarySerialization
    {
        private const short m_iBinarySerializeVersion = 1;

        public SqlParameterInfo()
        {
            ParameterName = string.Empty;
            SqlDbType = SqlDbType.NVarChar;
        }

        public string ParameterName { get; set; }
        public SqlDbType SqlDbType { get; set; }
        public string Value { get; set; }

        public void GetSerialization(XmlWriter writer)
        {
            writer.WriteStartElement("SqlParameterInfo");
            writer.WriteAttributeString("Name", ParameterName);
            // The type is stored as its enum number; SqlDbType.NVarChar, for example, is written
            // as 12.
            writer.WriteAttributeString("Type", Convert.ToInt32(SqlDbType).ToString());
            // A null Value writes an empty element, which LoadSerialization reads back as an empty
            // string, not as null.
            if (Value != null)
                writer.WriteString(Value);
            writer.WriteEndElement();
        }

        public void LoadSerialization(XmlNode node)
        {
            ParameterName = node.Attributes["Name"].Value;
            SqlDbType = (SqlDbType)Convert.ToInt32(node.Attributes["Type"].Value);
            Value = node.InnerText;
        }

        protected override byte[] GetBinarySerialization(SerializationWriter writer, bool CalledFromParent)
        {
            writer.WriteOptimized(m_iBinarySerializeVersion);
            writer.WriteOptimized(ParameterName);
            writer.WriteOptimized(Convert.ToInt32(SqlDbType));
            writer.WriteOptimized(Value);
            return SerializationWriter.ReturnData(writer, CalledFromParent);
        }

        protected override void LoadBinarySerialization(SerializationReader reader, bool CalledFromParent)
        {
            // A mismatched version throws before any property is changed.
            if (reader.ReadOptimizedInt16() != m_iBinarySerializeVersion)
                throw new Exception(SerializationReader.GetVersionMismatchMessage());

            ParameterName = reader.ReadOptimizedString();
            SqlDbType = (SqlDbType)reader.ReadOptimizedInt32();
            Value = reader.ReadOptimizedString();

            if (!CalledFromParent)
                reader.Close();
        }
    }
}
