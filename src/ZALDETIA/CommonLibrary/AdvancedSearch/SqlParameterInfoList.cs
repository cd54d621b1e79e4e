using System;
using System.Xml;

namespace ZALDETIA.CommonLibrary.AdvancedSearch
{
    /// <summary>
    /// The SQL parameters of an advanced search. Its XML element is named SqlParameterInfoList,
    /// the name SqlSearchParameters.LoadSerialization looks for.
    /// </summary>
    public class SqlParameterInfoList : AWTSBinarySerializationList<SqlParameterInfo>
    {
        private const short m_iBinarySerializeVersion = 1;

        public void GetSerialization(XmlWriter writer)
        {
            writer.WriteStartElement("SqlParameterInfoList");
            foreach (SqlParameterInfo parameter in this)
                parameter.GetSerialization(writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Adds the parameters under node to those already held.
        /// </summary>
        public void LoadSerialization(XmlNode node)
        {
            foreach (XmlNode child in node.ChildNodes)
            {
                if (child.NodeType != XmlNodeType.Element)
                    continue;
                SqlParameterInfo parameter = new SqlParameterInfo();
                parameter.LoadSerialization(child);
                Add(parameter);
            }
        }

        protected override short BinarySerializeVersion
        {
            get { return m_iBinarySerializeVersion; }
        }

        protected override Type ChildObjectType
        {
            get { return typeof(SqlParameterInfo); }
        }
    }
}
