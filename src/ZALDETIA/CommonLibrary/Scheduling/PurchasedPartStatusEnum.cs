namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// The purchasing state of a purchased part; stored by number in purchase order history.
    /// </summary>
    public enum PurchasedPartStatusEnum
    {
    }
}
