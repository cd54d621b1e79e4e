namespace ZALDETIA.CommonLibrary.PerformanceData
{
    /// <summary>
    /// The data of one custom performance report (IAddPerformanceData.UpdatePerformanceData).
    /// No field of it is read or set by the code here.
    /// </summary>
    public struct CustomCodeInfo
    {
    }
}
