// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the shipping branches of the given users are read.</summary>
    public class GetShippingBranchesParameters : BaseProgrammingPointParams
    {
        public GetShippingBranchesParameters(clsApplicationObject appObject, List<Guid> userIdList)
            : base(appObject)
        {
            UserIdList = userIdList;
        }

        public List<Guid> UserIdList { get; private set; }
    }
}
