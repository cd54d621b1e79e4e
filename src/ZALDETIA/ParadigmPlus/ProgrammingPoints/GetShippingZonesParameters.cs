// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the shipping zones of a branch are read for the given users.</summary>
    public class GetShippingZonesParameters : BaseProgrammingPointParams
    {
        public GetShippingZonesParameters(clsApplicationObject appObject, Guid shippingBranchID, List<Guid> userIdList)
            : base(appObject)
        {
            ShippingBranchID = shippingBranchID;
            UserIdList = userIdList;
        }

        public Guid ShippingBranchID { get; private set; }
        public List<Guid> UserIdList { get; private set; }
    }
}
