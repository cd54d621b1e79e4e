// Missing type of the configurator engine and business logic (parts 011/012/019), written from its callers.
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary
{
    /// <summary>Customer price items (tiered promotions of a pricing run).</summary>
    public class CustomerPriceItemList : List<ZALDETIA.CommonLibrary.Quotation.CustomerPriceItem>
    {
    }
}
