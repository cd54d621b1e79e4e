/*
 * Holds one brand's filter rules as a list, together with the brand ID and a version number, and
 * reports whether a given target object is shown or hidden by those rules.
 * BuildFilterRulesHashTable groups the rules by ProductGroupKey into FilterRulesHash and records
 * which target types occur. DetermineObjectRuleFilterType reads only that table, so the table must
 * be rebuilt after the list is loaded or changed. The XML methods read and write a Brand header
 * plus a Rules list, and binary serialization is left to the base list.
 */
namespace ZALDETIA.CommonLibrary.CentralizedProductFiltering
{
    using ZALDETIA.CommonLibrary.ProductGroups;
    using ZALDETIA.ParadigmPlus.WebCommon;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;


    /// <summary>
    /// Contains the rules for a brand
    /// </summary>
    public class CentralizedProductFilterRuleSet : AWTSBinarySerializationList<CentralizedProductFilterRule>, IWTSBinarySerializationWithKey
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the CentralizedProductFilterRuleSet class.
        /// </summary>
        public CentralizedProductFilterRuleSet()
        {
            // Both start at -1, the same values LoadSerialization sets before it reads the Brand
            // element.
            this.BrandId = -1;
            this.VersionNumber = -1;
            this.FilterRulesHash = new Hashtable();
        }

        #endregion Constructors


        #region FENMERO Serialization

        private const short m_iBinarySerializeVersion = 1;

        #endregion


        #region Properties


        /// <summary>
        /// ID of the brand
        /// </summary>
        public int BrandId { get; set; }


        /// <summary>
        /// Version Number of Brand Locking Filter Rules
        /// </summary>
        public int VersionNumber { get; set; }


        /// <summary>
        /// Hash Table of all rules using the same filter
        /// </summary>
        public Hashtable FilterRulesHash { get; set; }


        /// <summary>
        /// Which types of filters does the brand use?  This is used to improve performance
        /// so that we don't check for filters that aren't used.
        /// </summary>
        public LinkedObjectsForProductGroupsFlags UsedFilterTypes { get; set; }


        #endregion Properties

        #region IWTSBinarySerializationWithKey Members

        /// <summary>
        /// The brand ID serves as the key, matching the int key under which
        /// CentralizedProductFilterRuleSets stores each set.
        /// </summary>
        public object Key
        {
            get { return this.BrandId; }
        }

        #endregion

        #region AWTSBinarySerializationList Overrides

        protected override short BinarySerializeVersion
        {
            get { return m_iBinarySerializeVersion; }
        }

        protected override Type ChildObjectType
        {
            get { return typeof(CentralizedProductFilterRule); }
        }

        #endregion


        /// <summary>
        /// A linear scan that stops at the first rule with a matching RuleID.
        /// </summary>
        public bool RuleExists(int ruleID)
        {
            bool found = false;

            foreach (CentralizedProductFilterRule rule in this)
            {
                if (rule.RuleID == ruleID)
                {
                    found = true;
                    break;
                }
            }

            return found;
        }


        public bool RuleExists(CentralizedProductFilterRule rule)
        {
            // A null rule counts as absent; otherwise only RuleID is compared, not the other
            // fields.
            if (rule == null) return false;

            return this.RuleExists(rule.RuleID);
        }


        /// <summary>
        /// Pre-computes the Filter Rules Hash Table to improve performance when using
        /// filtering rules.
        /// </summary>
        public void BuildFilterRulesHashTable()
        {
            // Clears both the table and the flags first, so each call reflects only the current
            // list contents.
            this.FilterRulesHash.Clear();
            this.UsedFilterTypes = LinkedObjectsForProductGroupsFlags.None;

            foreach (CentralizedProductFilterRule iRule in this)
            {
                // Rules whose target type and four object IDs give equal keys share one bucket, so
                // lookups depend on how ProductGroupKey implements equality and hashing.
                ProductGroupKey filterKey = new ProductGroupKey();
                filterKey.SetData(iRule.TargetType, iRule.ObjectIDGuid1, iRule.ObjectIDGuid2, iRule.ObjectIDInt1, iRule.ObjectIDInt2);

                List<CentralizedProductFilterRule> filterRulesList = this.FilterRulesHash[filterKey] as List<CentralizedProductFilterRule>;

                if (filterRulesList == null)
                {
                    filterRulesList = new List<CentralizedProductFilterRule>();
                    this.FilterRulesHash[filterKey] = filterRulesList;
                }

                // Rules are appended in list order, so the first rule in each bucket is whichever
                // came first in the list when the table was built.
                filterRulesList.Add(iRule);

                // Brand uses this type, so add it to the "in use" flags.
                this.UsedFilterTypes |= LinkedObjectsForProductGroupStatic.ConvertToFlags(iRule.TargetType);
            }
        }

        /// <summary>
        /// Checks to see if there are applicable rules for this object in the application,
        /// to show the user why it's applied or not.
        /// </summary>
        public FilteringTypes DetermineObjectRuleFilterType(ProductGroupKey objectFilterKey)
        {
            // If there is no bucket for the key, including when the table has not been built, the
            // result is NotFiltered.
            FilteringTypes currentFilteringType = FilteringTypes.NotFiltered;
            List<CentralizedProductFilterRule> compatibleFilteringRules = this.FilterRulesHash[objectFilterKey] as List<CentralizedProductFilterRule>;
            if (compatibleFilteringRules != null && compatibleFilteringRules.Count > 0)
            {
                // just use the first one that applies, they were sorted by rule order already.
                CentralizedProductFilterRule filteringRule = compatibleFilteringRules[0];

                // Only the first rule in the bucket decides. An action other than hide or show
                // also leaves the result as NotFiltered.
                if (filteringRule.ActionType == CentralizedProductFilteringActions.hide)
                {
                    currentFilteringType = FilteringTypes.RemovedByCentralizedProductRules;
                }
                else if (filteringRule.ActionType == CentralizedProductFilteringActions.show)
                {
                    currentFilteringType = FilteringTypes.ShowedByCentralizedProductRules;
                }
            }

            return currentFilteringType;
        }



        public void LoadSerialization(XmlNode oCurrentNode)
        {
            // BrandId and VersionNumber are reset, but rules already in the list are kept; the
            // string overload clears the list first.
            this.BrandId = -1;
            this.VersionNumber = -1;
            foreach (XmlNode xn in oCurrentNode.ChildNodes)
            {
                switch (xn.Name)
                {
                    case "Brand":
                        // The Brand element needs ID and Version children holding integers; if
                        // either is missing or not numeric, an exception is thrown.
                        this.BrandId = Int32.Parse((xn.SelectSingleNode("ID")).InnerText);
                        this.VersionNumber = Int32.Parse((xn.SelectSingleNode("Version")).InnerText);
                        break;

                    case "Rules":
                        foreach (XmlNode ruleNode in xn.ChildNodes)
                        {
                            CentralizedProductFilterRule OneRule = new CentralizedProductFilterRule();
                            OneRule.LoadSerialization(ruleNode);
                            // A rule whose RuleID is already present is dropped, so the first one
                            // wins. Example: two Rule elements without a RuleID both load with -1,
                            // and only the first is added.
                            if (!this.RuleExists(OneRule))
                            {
                                this.Add(OneRule);
                            }
                        }
                        break;
                    default:
                        break;
                }
            }
        }


        public void GetSerialization(XmlWriter writer)
        {
            // Uses the layout LoadSerialization reads. The loader does not check the wrapper
            // element's name.
            writer.WriteStartElement("CentralizedProductFilterRuleVersion");

                writer.WriteStartElement("Brand");
                writer.WriteElementString("ID", BrandId.ToString());
                writer.WriteElementString("Version", VersionNumber.ToString());
                writer.WriteEndElement();

                writer.WriteStartElement("Rules");
                foreach (CentralizedProductFilterRule iRule in this)
                {
                    iRule.GetSerialization(writer);
                }
                writer.WriteEndElement();

            writer.WriteEndElement();
        }

        public string GetSerialization()
        {
            StringBuilder sb = new StringBuilder();
            XmlWriterSettings oSettings = new XmlWriterSettings();
            // Fragment conformance and no declaration let the output be embedded in another
            // document or passed straight back to LoadSerialization(string).
            oSettings.ConformanceLevel = ConformanceLevel.Fragment;
            oSettings.OmitXmlDeclaration = true;
            XmlWriter writer = XmlWriter.Create(sb, oSettings);
            this.GetSerialization(writer);
            writer.Close();
            return sb.ToString();
        }


        public void LoadSerialization(string xml)
        {
            XmlDocument oDoc = new XmlDocument();
            oDoc.LoadXml(xml);

            // Clearing here makes the string overload replace the list rather than add to it; the
            // hash table is not rebuilt.
            this.Clear();
            this.LoadSerialization(oDoc.DocumentElement);
        }
    }
}
