namespace ZALDETIA.CommonLibrary
{
    /// <summary>
    /// A task's new status and the message for the user.
    /// </summary>
    public class QuoteTaskStatusResult
    {
    }
}
