namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A progress display a long task reports to; the task stops when the user cancels.
    /// </summary>
    public interface IASIProgressCallback2
    {
        bool Canceled { get; }
    }
}
