// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Results of a line item master unit hash check.</summary>
    public class LineItemMasterHashCodeReturnDataList
    {
    }
}
