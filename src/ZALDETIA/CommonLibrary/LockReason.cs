namespace ZALDETIA.CommonLibrary
{
    /// <summary>Why the server holds a quote locked (the number IsQuoteLocked answers).</summary>
    public enum LockReason
    {
        NotLocked,
        LockedByUser,
        LockedForOrder,
        LockedForEngineering
    }
}
