// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a shipping zone was deleted.</summary>
    public class AfterDeleteShippingZoneParam : BaseProgrammingPointParams
    {
        public AfterDeleteShippingZoneParam(clsApplicationObject appObject, Guid shippingZoneID)
            : base(appObject)
        {
            ShippingZoneID = shippingZoneID;
        }

        public Guid ShippingZoneID { get; private set; }
    }
}
