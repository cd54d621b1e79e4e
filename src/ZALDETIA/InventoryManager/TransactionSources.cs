namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// Where an inventory transaction came from, stored by number.
    /// </summary>
    public enum TransactionSources
    {
        Quote,
    }
}
