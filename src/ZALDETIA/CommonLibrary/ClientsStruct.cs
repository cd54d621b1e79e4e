/*
 * A value-type contact record that holds the client's own address, a separate shipping address and
 * the preferences applied to its new quotes. Because it is a struct, assignment and parameter
 * passing copy every field, but the reference-typed members (the preferences list, the discount
 * code lists and the pricing profile) stay shared between copies. The copy constructor starts from
 * Source and can give the copy a fresh ID. ShippingToContact copies the shipping fields over the
 * contact's own. Equality is field by field through ValueType, and both operators route through
 * Equals.
 */
using System;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A contact (client): its own address and its shipping address.
    /// </summary>
    public struct ClientsStruct
    {
        /// <summary>A copy of Source; CopyID false gives the copy a new ID.</summary>
        public ClientsStruct(ClientsStruct Source, bool CopyID)
        {
            // Assigning this copies every field of Source at once, including the references to its
            // lists and profile, so the copy shares those objects with Source; only ClientID may
            // be replaced afterwards.
            this = Source;
            if (!CopyID)
            {
                // A fresh Guid keeps the copy from comparing equal to Source; with CopyID true,
                // the two carry the same ClientID and, until either changes, are equal under ==.
                this.ClientID = Guid.NewGuid();
            }
        }

        public Guid ClientID { get; set; }
        public string IntegrationID { get; set; }
        public DateTime LastServerUpdate { get; set; }

        public string Name { get; set; }
        public string Addr1 { get; set; }
        public string Addr2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string County { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string CustomerInfo { get; set; }
        /// <summary>The client's extra data field 9 (the quote header's lockout status).</summary>
        public string ExtraDataField9 { get; set; }

        /// <summary>
        /// ShipAddr is a field apart from ShipAddr1 and ShipAddr2, and ShippingToContact never
        /// reads it.
        /// </summary>
        public string ShipName { get; set; }
        public string ShipAddr { get; set; }
        public string ShipAddr1 { get; set; }
        public string ShipAddr2 { get; set; }
        public string ShipCity { get; set; }
        public string ShipState { get; set; }
        public string ShipZip { get; set; }
        public string ShipCounty { get; set; }
        public string ShipCountry { get; set; }
        public string ShipPhone { get; set; }
        public string ShipMobilePhone { get; set; }
        public string ShipFax { get; set; }
        public string ShipEmail { get; set; }
        public string ShipCustomerInfo { get; set; }
        public string Lot { get; set; }

        #region Preferences applied to the contact's new quotes
        /// <summary>True when the contact has stored preferences.</summary>
        public bool HavePreferences { get; set; }
        /// <summary>
        /// These members are references, so every copy of a contact points at the same list and
        /// profile objects; changing a list through one copy shows through all of them.
        /// </summary>
        public ZALDETIA.CommonLibrary.Preferences.clsPreferencesList ConfiguratorPreferences { get; set; }
        public float MarginAmtPreference { get; set; }
        public float MarginPctPreference { get; set; }
        public double Tax1Preference { get; set; }
        public double Tax2Preference { get; set; }
        public float FreightPctPreference { get; set; }
        public float FreightAmtPreference { get; set; }
        public float LaborAmtPreference { get; set; }
        public float LaborPctPreference { get; set; }
        public bool FreightTaxablePreference { get; set; }
        public bool LaborTaxablePreference { get; set; }
        public string DisclaimerPreference { get; set; }
        public ZALDETIA.CommonLibrary.NameValue.DiscountCodeList DiscountCodes { get; set; }
        public ZALDETIA.CommonLibrary.NameValue.DiscountCodeList CustomerListPriceCodes { get; set; }
        public ZALDETIA.CommonLibrary.Quotation.MarkupTypes MarkupType { get; set; }
        public PricingProfile PricingProfile { get; set; }
        #endregion

        /// <summary>True when this contact is the quote's shipping contact.</summary>
        public bool UsedAsShipping { get; set; }

        /// <summary>Makes the shipping address the contact's own address.</summary>
        public void ShippingToContact()
        {
            // Only the thirteen own-address fields are overwritten: the shipping fields keep their
            // values, and ShipAddr, Lot, ClientID, IntegrationID, ExtraDataField9 and the
            // preferences are untouched. As the struct is a value, calling this on a copy, such as
            // one returned by a property getter, changes only that copy.
            Name = ShipName;
            Addr1 = ShipAddr1;
            Addr2 = ShipAddr2;
            City = ShipCity;
            State = ShipState;
            Zip = ShipZip;
            County = ShipCounty;
            Country = ShipCountry;
            Phone = ShipPhone;
            MobilePhone = ShipMobilePhone;
            Fax = ShipFax;
            Email = ShipEmail;
            CustomerInfo = ShipCustomerInfo;
        }

        /// <summary>
        /// Two contacts are equal when all their values are; callers also test a quote's contact
        /// against null, which a contact never is.
        /// </summary>
        public static bool operator ==(ClientsStruct Left, ClientsStruct Right)
        {
            // Both operators defer to Equals, so == and != always give opposite answers for the
            // same pair.
            return Left.Equals(Right);
        }

        public static bool operator !=(ClientsStruct Left, ClientsStruct Right)
        {
            return !Left.Equals(Right);
        }

        public override bool Equals(object obj)
        {
            // ValueType.Equals gives false for null or for an object that is not a ClientsStruct,
            // and otherwise compares every backing field: strings by content, and the list and
            // profile members by their own Equals.
            return base.Equals(obj);
        }

        public override int GetHashCode()
        {
            // The hash comes from ValueType and follows the field values.
            return base.GetHashCode();
        }
    }
}
