namespace ZALDETIA.ProgrammingPoints
{
    /// <summary>
    /// How an open quote is locked; Opened: it was opened while another user holds its lock.
    /// </summary>
    public enum OpenedLockStatus
    {
        NotLocked,
        Opened
    }
}
