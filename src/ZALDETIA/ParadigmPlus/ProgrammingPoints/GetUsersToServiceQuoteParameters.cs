// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed when the users who may service a quote are chosen from UserIdList.</summary>
    public class GetUsersToServiceQuoteParameters : BaseProgrammingPointParams
    {
        public GetUsersToServiceQuoteParameters(clsApplicationObject appObject, Guid quoteID, List<Guid> userIdList)
            : base(appObject)
        {
            QuoteID = quoteID;
            UserIdList = userIdList;
        }

        public Guid QuoteID { get; private set; }
        public List<Guid> UserIdList { get; private set; }
    }
}
