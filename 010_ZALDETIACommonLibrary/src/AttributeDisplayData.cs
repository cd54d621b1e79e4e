// Missing type of the server data layer (part 048), written from its callers: the attribute
// history stored beside a unit configuration hash. Only what the server layer calls is here.
using System;
using System.Text;
using System.Xml;
using ZALDETIA.CommonLibrary.Quotation;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The attributes of a line item master as one configurator answered them. They are read from
    /// the master's unit configuration.
    /// </summary>
    public class AttributeDisplayData
    {
        private readonly clsLineItemMaster m_oLineItemMaster;
        private readonly Guid m_gConfiguratorID;
        private readonly bool m_bGetAllAttributes;
        private readonly bool m_bIncludeAllConfigurators;

        public AttributeDisplayData(clsLineItemMaster LineItemMaster, Guid ConfiguratorID, bool GetAllAttributes, bool IncludeAllConfigurators)
        {
            m_oLineItemMaster = LineItemMaster;
            m_gConfiguratorID = ConfiguratorID;
            m_bGetAllAttributes = GetAllAttributes;
            m_bIncludeAllConfigurators = IncludeAllConfigurators;
        }

        /// <summary>
        /// The attribute history as XML: the master, the configurator and (with IncludeConfiguration)
        /// the unit configuration the attributes come from.
        /// </summary>
        public string GetSerialization(bool IncludeConfiguration)
        {
            StringBuilder sb = new StringBuilder();
            using (XmlWriter xml = XmlWriter.Create(sb, XmlSettingHelper.GetSettings()))
            {
                xml.WriteStartElement("AttributeDisplayData");
                xml.WriteAttributeString("LineItemMasterID", m_oLineItemMaster.LineItemMasterID.ToString());
                xml.WriteAttributeString("ConfiguratorID", m_gConfiguratorID.ToString());
                xml.WriteAttributeString("GetAllAttributes", m_bGetAllAttributes.ToString());
                xml.WriteAttributeString("IncludeAllConfigurators", m_bIncludeAllConfigurators.ToString());
                if (IncludeConfiguration && !string.IsNullOrEmpty(m_oLineItemMaster.UnitConfiguration))
                {
                    xml.WriteElementString("UnitConfiguration", m_oLineItemMaster.UnitConfiguration);
                }
                xml.WriteEndElement();
            }
            return sb.ToString();
        }
    }
}
