namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// Manufacturing state of a line item, stored by number in LineItems.ManufacturingStatus.
    /// </summary>
    public enum ScheduledStatus
    {
        WaitingOnParts = 0,
        ReadyToSchedule = 1,
    }
}
