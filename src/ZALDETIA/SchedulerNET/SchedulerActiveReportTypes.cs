namespace ZALDETIA.SchedulerNET
{
    /// <summary>
    /// The scheduler screen a report is printed from, stored by number with the report.
    /// </summary>
    public enum SchedulerActiveReportTypes
    {
        Backlog,
    }
}
