namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// State of a quote payment's transaction (its payment, and separately its void); stored as
    /// numbers. None: no such transaction (a void not asked for).
    /// </summary>
    public enum TransactionStatuses
    {
        None,
        Incomplete,
        Completed,
        Error,
        Voided
    }
}
