namespace ZALDETIA.SchedulerNET.Data
{
    /// <summary>
    /// The tables whose rows can be locked for editing, stored by number with the lock.
    /// </summary>
    public enum MasterTables
    {
        PurchasedPart,
    }
}
