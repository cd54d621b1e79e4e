namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// The process-wide performance recorder; null while no recorder is set, and callers then skip
    /// recording.
    /// </summary>
    public static class AddPerformanceDataStatic
    {
        public static IAddPerformanceData AddPerformanceDataObject { get; set; }
    }
}
