// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A ship-to address of a client with its contacts. -1 marks a tax that is not set.</summary>
    public class ClientShipData
    {
        /// <summary>
        /// The constructor sets neither ID nor ClientID, so a new address holds Guid.Empty in both
        /// until a caller assigns them.
        /// </summary>
        public Guid ID { get; set; }
        public Guid ClientID { get; set; }
        public string Name { get; set; }
        public string County { get; set; }
        public string Address1 { get; set; }
        public string Address2 { get; set; }
        public string Address3 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Country { get; set; }
        public string Phone { get; set; }
        public string MobilePhone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public string IntegrationID { get; set; }
        /// <summary>
        /// Tax1 and Tax2 start at -1 rather than 0, so a real zero rate can be told apart from one
        /// never set; test for a negative value, not for zero.
        /// </summary>
        public double Tax1 { get; set; }
        public double Tax2 { get; set; }
        public string ExtraData { get; set; }
        public string Comment { get; set; }
        public string ShipZone { get; set; }
        public int ShipLeadTime { get; set; }
        public string RouteCode { get; set; }
        public string DropNumber { get; set; }
        public Guid ShippingBranchID { get; set; }
        public Guid ShippingMethodID { get; set; }
        public int ClientTaxCodeID { get; set; }
        public double PriceAdjustmentFactor { get; set; }
        public bool TwoStep { get; set; }
        public string[] ExtraFields { get; set; }
        public ClientContactList ClientContacts { get; set; }

        public ClientShipData()
        {
            Tax1 = -1;
            Tax2 = -1;
            // The array has 25 slots, indexed 0 to 24, each null until filled; any index past 24
            // throws IndexOutOfRangeException.
            ExtraFields = new string[25];
            // Contacts start as an empty list, not null, so a caller can add to it or search it at
            // once.
            ClientContacts = new ClientContactList();
        }
    }
}
