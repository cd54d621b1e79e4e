namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// Ordering state of one required part, stored by number in LineItemParts.Status.
    /// </summary>
    public enum OrderItemStatus
    {
    }
}
