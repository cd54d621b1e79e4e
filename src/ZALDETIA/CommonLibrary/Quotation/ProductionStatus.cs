namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Where a line stands in production.
    /// </summary>
    public enum ProductionStatus
    {
        None,
        Canceled
    }
}
