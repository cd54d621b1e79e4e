namespace ZALDETIA.InventoryManager
{
    /// <summary>
    /// The sub-location an inventory transaction also moves stock in; null when it moves none.
    /// </summary>
    public class UpdateSubLocationInfo
    {
    }
}
