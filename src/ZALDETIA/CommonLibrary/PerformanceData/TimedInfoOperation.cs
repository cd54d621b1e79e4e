namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// The operation a timed performance record measures (IAddPerformanceData.InsertPerformanceRecordTimed).
    /// </summary>
    public enum TimedInfoOperation
    {
        None = 0,
        Login,
        Synchronization,
        GetData,
        InitialProductSelection,
        ProductSelectionNextBelowQst,
        ProductSelectionSwitchOver,
        AddWallUnit,
        BuildMoreNewQuickProject
    }
}
