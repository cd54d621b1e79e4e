using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The quote discounts of a quote, applied in list order.
    /// </summary>
    public class QuoteDiscountList : List<QuoteDiscount>
    {
    }
}
