namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// What a workflow notification tells about its task.
    /// </summary>
    public enum NotificationActions
    {
        CHANGE_START_DATE,
        CHANGE_DEADLINE_DATE,
        CHANGE_DURATION,
        COMPLETED_EARLY,
        MAKE_LATE,
        UNREACHABLE_TASK
    }
}
