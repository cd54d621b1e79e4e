// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Free-on-board point of a shipment; stored as numbers.</summary>
    public enum FOB
    {
    }
}
