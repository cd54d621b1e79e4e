namespace ZALDETIA.SchedulerNET.Data
{
    /// <summary>
    /// A lock held on a row; LockID 0 means the lock was not granted.
    /// </summary>
    public class LockInfo
    {
        public int LockID { get; set; }
    }
}
