// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>A shipping method; ShippingAddressDefaultFOB is the FOB a ship-to address sets for it.</summary>
    public class ShippingMethod
    {
        public Guid ShippingMethodID { get; set; }
        public string Name { get; set; }
        public string Notes { get; set; }
        public bool AlwaysVisible { get; set; }
        public bool VisibleToConsumer { get; set; }
        public bool UseCalender { get; set; }
        public bool NeedTrailer { get; set; }
        public string AccountingNote { get; set; }
        public string FreightCode { get; set; }
        public ShippingInfoTypes TrackingNumberType { get; set; }
        public ShippingInfoTypes TruckingMethodType { get; set; }
        public FOB DefaultFOB { get; set; }
        public FOB ShippingAddressDefaultFOB { get; set; }
    }
}
