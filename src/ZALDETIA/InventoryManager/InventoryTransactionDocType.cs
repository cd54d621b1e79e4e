namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// The kind of document an inventory transaction belongs to, stored by number.
    /// </summary>
    public enum InventoryTransactionDocType
    {
        Quote,
    }
}
