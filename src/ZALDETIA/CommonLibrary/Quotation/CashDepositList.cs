using System.Collections.Generic;

using ZALDETIA.CommonLibrary;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The payments taken on a quote.
    /// </summary>
    public class CashDepositList : List<QuotePayment>
    {
    }
}
