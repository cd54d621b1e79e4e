using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Promotional customer prices of a quote's lines, by line item master ID.
    /// </summary>
    public class CustomerPriceItemDictionary : Dictionary<Guid, CustomerPriceItem>
    {
    }
}
