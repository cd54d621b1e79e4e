namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// The operation an operation-totals performance record counts
    /// (IAddPerformanceData.InsertPerformanceRecordOperationTotals).
    /// </summary>
    public enum OperationType
    {
        NewQuote,
        GlobalChange,
        GlobalFriendly,
        DECApplyLineDefaults,
        DECDontApplyLineDefaults,
        OverlayImageInfoLinkButtonClick,
        // the info link dialog opened from a configurator answer (016)
        OpenInfoLinkDlg
    }
}
