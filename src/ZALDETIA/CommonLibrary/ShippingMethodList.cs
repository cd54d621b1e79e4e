// Missing type of the server data layer (part 048), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Shipping methods.</summary>
    public class ShippingMethodList : List<ShippingMethod>
    {
    }
}
