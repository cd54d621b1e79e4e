// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using ZALDETIA.CommonLibrary;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the shipping zones of a branch are listed; the hook sets ShippingZoneList.</summary>
    public class CustomFilterShippingZonesParameters
    {
        public CustomFilterShippingZonesParameters(string sqlServerConnectionString, Guid shippingBranchID)
        {
            SQLServerConnectionString = sqlServerConnectionString;
            ShippingBranchID = shippingBranchID;
        }

        public string SQLServerConnectionString { get; private set; }
        public Guid ShippingBranchID { get; private set; }
        public ShippingZoneList ShippingZoneList { get; set; }
    }
}
