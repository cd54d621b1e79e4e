namespace ZALDETIA.ParadigmPlus.ClientApplication.Helpers
{
    /// <summary>
    /// Whether an open quote is locked (by this user, or by another user: read only).
    /// </summary>
    public enum OpenedLockStatus
    {
        NotLocked,
        LockedByMe,
        LockedByOther
    }
}
