/*
 * Builds the setup charge rules from their XML settings element and finds rules by name. Load
 * reads each Rule child and its Range children, turning attributes into values through Number and
 * Enum. When an attribute is absent or cannot be parsed, these fall back to 0 and to the enum's
 * default value.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The setup charge rules of the configuration, found by name (case and surrounding spaces
    /// ignored).
    /// </summary>
    public class SetupChargeRuleList : List<SetupChargeRule>
    {
        public SetupChargeRule this[string Name]
        {
            // Find returns the first match, so of two rules whose trimmed names differ only in
            // case, the earlier one wins; no match gives null.
            get { return Find(r => string.Equals(r.Name.Trim(), Name.Trim(), StringComparison.OrdinalIgnoreCase)); }
        }

        /// <summary>
        /// Reads the rules from their settings element:
        /// &lt;SetupChargeRules&gt;&lt;Rule Name="" Description="" Type="Quantity" Discount="true" MinimumOrderQty="" MinimumOrderErrorMessage=""&gt;
        /// &lt;Range Minimum="" Maximum="" Price="" PriceType="GrossPrice" DiscountType="GlobalDiscount" DiscountID="" DiscountName=""/&gt;&lt;/Rule&gt;...
        /// An absent element gives no rules.
        /// </summary>
        public static SetupChargeRuleList Load(XmlElement Rules)
        {
            SetupChargeRuleList oList = new SetupChargeRuleList();
            if (Rules == null)
                return oList;
            foreach (XmlElement oRule in Rules.SelectNodes("Rule"))
            {
                SetupChargeRule rule = new SetupChargeRule
                {
                    Name = oRule.GetAttribute("Name"),
                    Description = oRule.GetAttribute("Description"),
                    SetupChargeRuleType = Enum<SetupChargeRuleTypes>(oRule, "Type"),
                    Discount = oRule.GetAttribute("Discount") == "true",
                    MinimumOrderQty = Number(oRule, "MinimumOrderQty"),
                    MinimumOrderErrorMessage = oRule.GetAttribute("MinimumOrderErrorMessage")
                };
                foreach (XmlElement oRange in oRule.SelectNodes("Range"))
                {
                    rule.SetupChargeRuleRangeList.Add(new SetupChargeRuleRange
                    {
                        Minimum = (int)Number(oRange, "Minimum"),
                        Maximum = oRange.HasAttribute("Maximum") ? (int)Number(oRange, "Maximum") : int.MaxValue,
                        Price = Number(oRange, "Price"),
                        SetupChargePriceType = Enum<SetupChargePriceTypes>(oRange, "PriceType"),
                        setupChargeDiscount = new SetupChargeDiscount
                        {
                            DiscountType = Enum<SetupChargeDiscountTypes>(oRange, "DiscountType"),
                            DiscountID = (int)Number(oRange, "DiscountID"),
                            DiscountName = oRange.GetAttribute("DiscountName")
                        }
                    });
                }
                oList.Add(rule);
            }
            return oList;
        }

        private static float Number(XmlElement Element, string Name)
        {
            float f;
            // The invariant culture parses "1.5" the same on any machine; empty or unparsable text
            // gives 0.
            return float.TryParse(Element.GetAttribute(Name), NumberStyles.Float, CultureInfo.InvariantCulture, out f) ? f : 0;
        }

        private static T Enum<T>(XmlElement Element, string Name) where T : struct
        {
            T value;
            // Without the ignoreCase flag, names must match case exactly; an absent attribute
            // gives default(T), which is Quantity, GrossPrice or None here.
            return System.Enum.TryParse(Element.GetAttribute(Name), out value) ? value : default(T);
        }
    }
}
