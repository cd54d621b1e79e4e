// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A shipping zone.</summary>
    public class ShippingZone
    {
        public Guid ShippingZoneID { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
    }
}
