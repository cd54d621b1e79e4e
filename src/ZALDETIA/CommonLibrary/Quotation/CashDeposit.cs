namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// A payment taken on a quote.
    /// </summary>
    public class CashDeposit
    {
        public double Amount { get; set; }
        public bool Completed { get; set; }
    }
}
