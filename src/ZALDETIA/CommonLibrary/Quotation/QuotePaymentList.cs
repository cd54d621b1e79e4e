namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// The payments (cash deposits) of a quote; the quote keeps them as its CashDeposits.
    /// </summary>
    public class QuotePaymentList : CashDepositList
    {
        /// <summary>A new list holding the same payments.</summary>
        public QuotePaymentList Clone()
        {
            QuotePaymentList copy = new QuotePaymentList();
            copy.AddRange(this);
            return copy;
        }
    }
}
