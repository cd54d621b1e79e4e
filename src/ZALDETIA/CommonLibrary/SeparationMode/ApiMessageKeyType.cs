// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.SeparationMode
{
    /// <summary>What the key of a queued web-API message names; stored as numbers.</summary>
    public enum ApiMessageKeyType
    {
        ClientID,
        ClientContact,
        ClientShipAddress,
        GroupID,
        GroupSecuritySetting,
        JobNumber,
        ShippingBranch,
        ShippingMethod,
        ShippingZone,
        SalesRep,
        PayTerm,
        SalesTerritory,
        SimpleID,
        BusinessSegment,
        DiscountClient,
        Discounts2Client,
        Discounts2ClientsShipAddress,
        Quote
    }
}
