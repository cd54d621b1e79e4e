// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>The users who may service a quote.</summary>
    public class GetUsersToServiceQuoteResultsParameters
    {
        public List<Guid> UserIdList { get; set; }
    }
}
