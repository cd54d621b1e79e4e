// Missing type of the catalogue data layer (part 014), written from its callers.
using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A deferred conversion of the server database; its value is the ID of its row in the
    /// deferred conversion data (callers compare ID == (int)conversion).
    /// </summary>
    public enum DeferredConversion
    {
        LineItem = 1,
        LineItemPriceMod = 2,
        LineItemCustomerPriceMod = 3
    }
}
