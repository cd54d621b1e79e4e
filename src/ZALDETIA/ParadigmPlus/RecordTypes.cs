// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.ParadigmPlus
{
    /// <summary>Record types of the product tree.</summary>
    public enum RecordTypes
    {
        RTTseriesFamily
    }
}
