// Missing type written from its callers (the customer programming points PeldaRo, part 041).
using System;
using System.Collections.Generic;
using ZALDETIA.ApplicationObject;

namespace ZALDETIA.ParadigmPlus.ProgrammingPoints
{
    /// <summary>Handed after a custom menu option ran; the hook adds the quotes it created.</summary>
    public class AfterCustomMenuOptionClickEventInfo : BaseProgrammingPointParams
    {
        public AfterCustomMenuOptionClickEventInfo(clsApplicationObject appObject)
            : base(appObject)
        {
        }

        public List<Guid> IDsOfQuotesCreated { get; private set; } = new List<Guid>();
    }
}
