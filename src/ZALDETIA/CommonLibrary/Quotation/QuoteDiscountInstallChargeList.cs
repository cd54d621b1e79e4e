using System;
using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The installation charges that received a quote discount share, each with the line item
    /// it belongs to.
    /// </summary>
    public class QuoteDiscountInstallChargeList : List<KeyValuePair<Guid, Charge>>
    {
        public void AddRecord(Charge charge, Guid lineItemID)
        {
            Add(new KeyValuePair<Guid, Charge>(lineItemID, charge));
        }
    }
}
