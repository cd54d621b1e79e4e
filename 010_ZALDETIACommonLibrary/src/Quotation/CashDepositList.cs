using System.Collections.Generic;

namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The payments taken on a quote.
    /// </summary>
    public class CashDepositList : List<CashDeposit>
    {
    }
}
