// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a shipping branch was deleted.</summary>
    public class AfterDeleteShippingBranchParam : BaseProgrammingPointParams
    {
        public AfterDeleteShippingBranchParam(clsApplicationObject appObject, Guid shippingBranchID)
            : base(appObject)
        {
            ShippingBranchID = shippingBranchID;
        }

        public Guid ShippingBranchID { get; private set; }
    }
}
