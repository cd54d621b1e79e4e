namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// Which users a scheduler report is offered to, stored by number in ReportingAR.ManufacturerOnly.
    /// </summary>
    public enum UserTypeForReports
    {
    }
}
