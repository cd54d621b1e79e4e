namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// Purchasing state of a line item, stored by number in LineItems.PurchasingStatus.
    /// </summary>
    public enum PurchasedStatus
    {
        NotRequired = 0,
        ReceivedCompletely = 1,
    }
}
