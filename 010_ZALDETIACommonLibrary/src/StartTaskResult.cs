namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// Whether a task could be completed, and the message for the user.
    /// </summary>
    public class StartTaskResult
    {
    }
}
