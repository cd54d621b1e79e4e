namespace ZALDETIA.CommonLibrary.Quotation
{
    /// <summary>
    /// Whether a line item is canceled.
    /// </summary>
    public enum CanceledStatus
    {
        False = 0,
        True = 1
    }
}
