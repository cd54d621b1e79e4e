namespace ZALDETIA.ProgrammingPoints
{
    /// <summary>
    /// Whether an open quote is locked (by this user, or by another user: read only).
    /// The main window (008) and the quote helpers (022) both use this one.
    /// </summary>
    public enum OpenedLockStatus
    {
        NotLocked,
        LockedByMe,
        LockedByOther
    }
}
