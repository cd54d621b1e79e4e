/*
 * Maps brand IDs to their CentralizedProductFilterRuleSet and converts the whole map to and from
 * one XML document whose root holds one rule-set element per brand. Loading does not rebuild each
 * set's lookup table, so BuildFilterRulesHashTable has to run after a load before filter lookups
 * give results. Binary serialization is left to the base dictionary.
 */
namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    using ZALDETIA.ParadigmPlus.WebCommon;
    using System;
    using System.Text;
    using System.Xml;

    /// <summary>
    /// Holds a list of CentralizedProductFilterRuleSets, one for each Brand
    /// </summary>
    public class CentralizedProductFilterRuleSets : AWTSBinarySerializationDictionary<int, CentralizedProductFilterRuleSet>
    {
        /// <summary>
        /// Declared as int but returned as short by BinarySerializeVersion; the constant fits, so
        /// the conversion is implicit.
        /// </summary>
        private const int m_iBinarySerializeVersion = 1;


        /// <summary>
        /// Initializes a new instance of the CentralizedProductFilterRuleSets class
        /// </summary>
        public CentralizedProductFilterRuleSets() : base() {}


        public void BuildFilterRulesHashTable()
        {
            foreach(CentralizedProductFilterRuleSet oRuleSet in this.Values)
            {
                oRuleSet.BuildFilterRulesHashTable();
            }
        }


        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings oSettings = new XmlWriterSettings();
            oSettings.ConformanceLevel = ConformanceLevel.Fragment;
            oSettings.OmitXmlDeclaration = true;

            XmlWriter oWriter = XmlWriter.Create(sb, oSettings);

            oWriter.WriteStartElement("CentralizedProductFilterRuleSets");

            foreach (CentralizedProductFilterRuleSet iRuleSet in this.Values)
            {
                iRuleSet.GetSerialization(oWriter);
            }

            oWriter.WriteEndElement();

            oWriter.Close();

            return sb.ToString();
        }


        public void LoadSerialization(string xml)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(xml);

            // The dictionary is emptied first, so a load replaces the contents rather than merging
            // into them.
            this.Clear();

            foreach (XmlNode childNode in oDoc.DocumentElement.ChildNodes)
            {
                var iRuleSet = new CentralizedProductFilterRuleSet();

                iRuleSet.LoadSerialization(childNode);

                // Each set is keyed by its BrandId. When two sets share a brand, the first is kept
                // and later ones are discarded, and a set without a Brand element keeps BrandId
                // -1.
                if (!this.ContainsKey(iRuleSet.BrandId))
                {
                    this.Add(iRuleSet.BrandId, iRuleSet);
                }
            }
        }


        #region FENMERO Serialization Methods

        protected override short BinarySerializeVersion
        {
            get { return m_iBinarySerializeVersion; }
        }


        protected override Type ChildObjectType
        {
            get { return typeof(CentralizedProductFilterRuleSet); }
        }

        #endregion
    }
}
