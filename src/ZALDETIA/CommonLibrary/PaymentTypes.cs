namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// How a quote payment (cash deposit) is paid; stored as numbers.
    /// </summary>
    public enum PaymentTypes
    {
        Cash,
        Check,
        CreditCard
    }
}
