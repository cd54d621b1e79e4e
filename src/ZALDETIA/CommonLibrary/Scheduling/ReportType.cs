namespace ZALDETIA.CommonLibrary.Scheduling
{
    /// <summary>
    /// The kind of a scheduler report, stored by number in ReportingAR.ReportType.
    /// </summary>
    public enum ReportType
    {
    }
}
