namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// The state of a quote task.
    /// </summary>
    public enum QuoteTaskStatuses
    {
        NOT_READY,
        READY,
        LATE,
        DONE,
        UNTOUCHED,
        UNREACHABLE
    }
}
