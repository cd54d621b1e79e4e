// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>What a shipping method asks for (tracking number, trucking method); stored as numbers.</summary>
    public enum ShippingInfoTypes
    {
    }
}
