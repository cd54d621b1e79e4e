/*
 * Turns the CustomQuoteHeader part of the custom configuration into typed settings: eight header
 * fields, each read by ReadField from the node under Fields named by its internal name, and three
 * combo box option lists. All reading happens once, in the constructor, and the properties only
 * expose the result afterwards. A missing level of the XML, down to a missing attribute, is passed
 * on as null or as default values.
 */
using System.Xml;
using ZALDETIA.ApplicationConfiguration;

namespace ZALDETIA.BaseQuoteHeaderCustomControl
{
    /// <summary>
    /// The custom quote header's settings, from the CustomQuoteHeader node of the program's custom
    /// configuration XML:
    /// Fields/&lt;InternalName Name="" Visible="" VisibleToAllUsers="" ReadOnly="" ReadOnlyExternal=""
    /// RequiredOnSave="" RequiredOnSaveSecurity=""/&gt; and the Option lists LockoutOptions,
    /// RequestedDateTypeOptions and ShipToJobsiteOptions.
    /// </summary>
    public class VALDENORCustomParadigmConfig
    {
        public VALDENORCustomParadigmConfig(XmlElement customXML)
        {
            // A null customXML, or one without a CustomQuoteHeader child, leaves header and fields
            // null. Every field is then read with no node, and all three option lists come out
            // empty.
            XmlNode header = customXML == null ? null : customXML.SelectSingleNode("CustomQuoteHeader");
            XmlNode fields = header == null ? null : header.SelectSingleNode("Fields");

            // Only TaxExemptNumber passes true for alwaysReadOnly. The last argument is the label
            // used when the field has no node, or when its node has no Name attribute.
            RequestedDateTypeField = ReadField(fields, "RequestedDateType", false, "Requested Date Type:");
            TradeDayField = ReadField(fields, "TradeDay", false, "Trade Day:");
            TaxExemptNumberField = ReadField(fields, "TaxExemptNumber", true, "Tax Exempt Number:");
            LockoutField = ReadField(fields, "LockoutStatus", false, "Lockout:");
            ServiceCommunityField = ReadField(fields, "ServiceCommunity", false, "Service Community:");
            ShipToJobsiteField = ReadField(fields, "ShipToJobsite", false, "Ship To Jobsite:");
            // The XML node is looked up by the internal name NonStandardFreightCharge, not by the
            // property's name.
            NonStandardFrightChargeField = ReadField(fields, "NonStandardFreightCharge", false, "Non-Standard Freight Charge:");
            NonStandardShippingZoneField = ReadField(fields, "NonStandardShippingZone", false, "Non-Standard Shipping Zone:");

            // Each list holds the Option children of its node in document order. A missing node
            // gives an empty list, never null.
            LockoutOptions = new ComboBoxOptionList(header == null ? null : header.SelectSingleNode("LockoutOptions"));
            RequestedDateTypeOptions = new ComboBoxOptionList(header == null ? null : header.SelectSingleNode("RequestedDateTypeOptions"));
            ShipToJobsiteOptions = new ComboBoxOptionList(header == null ? null : header.SelectSingleNode("ShipToJobsiteOptions"));
        }

        public VALDENORCustomQuoteHeaderField RequestedDateTypeField { get; private set; }
        public VALDENORCustomQuoteHeaderField TradeDayField { get; private set; }
        public VALDENORCustomQuoteHeaderField TaxExemptNumberField { get; private set; }
        public VALDENORCustomQuoteHeaderField LockoutField { get; private set; }
        public VALDENORCustomQuoteHeaderField ServiceCommunityField { get; private set; }
        public VALDENORCustomQuoteHeaderField ShipToJobsiteField { get; private set; }
        public VALDENORCustomQuoteHeaderField NonStandardFrightChargeField { get; private set; }
        public VALDENORCustomQuoteHeaderField NonStandardShippingZoneField { get; private set; }

        public ComboBoxOptionList LockoutOptions { get; private set; }
        public ComboBoxOptionList RequestedDateTypeOptions { get; private set; }
        public ComboBoxOptionList ShipToJobsiteOptions { get; private set; }

        /// <summary>
        /// A field with no node gets its default name and is shown to all users (see
        /// VALDENORCustomQuoteHeaderField.GetField).
        /// </summary>
        private static VALDENORCustomQuoteHeaderField ReadField(XmlNode fields, string internalName, bool alwaysReadOnly, string defaultName)
        {
            XmlElement node = fields == null ? null : fields.SelectSingleNode(internalName) as XmlElement;
            BaseQuoteHeaderField standard = null;
            VALDENORCustomQuoteHeaderField custom = null;
            // Both objects are built only when the node exists, so GetField receives two nulls for
            // a field absent from the XML.
            if (node != null)
            {
                standard = new BaseQuoteHeaderField(internalName, 0);
                // A Name attribute that is present but empty gives an empty label, not the
                // default: Name="" stays "".
                standard.Name = node.HasAttribute("Name") ? node.GetAttribute("Name") : defaultName;
                standard.Visible = Flag(node, "Visible", true);
                standard.VisibleToAllUsers = Flag(node, "VisibleToAllUsers", true);
                standard.ReadOnly = Flag(node, "ReadOnly", false);
                standard.ReadOnlyExternal = Flag(node, "ReadOnlyExternal", false);
                standard.RequiredOnSave = Flag(node, "RequiredOnSave", false);
                custom = new VALDENORCustomQuoteHeaderField(internalName, 0);
                // GetAttribute returns an empty string for a missing attribute, so
                // RequiredOnSaveSecurity is never null here.
                custom.RequiredOnSaveSecurity = node.GetAttribute("RequiredOnSaveSecurity");
            }
            return VALDENORCustomQuoteHeaderField.GetField(standard, custom, internalName, alwaysReadOnly, defaultName);
        }

        private static bool Flag(XmlElement node, string name, bool defaultValue)
        {
            bool value;
            // The && binds before ?:, so value is used only when the attribute exists and
            // bool.TryParse accepts it. For example, ReadOnly="yes" or ReadOnly="1" fails to parse
            // and gives false, while ReadOnly="TRUE" gives true because TryParse ignores case.
            return node.HasAttribute(name) && bool.TryParse(node.GetAttribute(name), out value) ? value : defaultValue;
        }
    }
}
